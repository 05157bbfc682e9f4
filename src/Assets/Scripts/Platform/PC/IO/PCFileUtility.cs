/*
 * Serves as the PC file utility: Initialize does nothing, and LoadFile and Save forward unchanged
 * to FileUtilityHelper's callback overloads. As a result, files are read and written as XML under
 * persistentDataPath by default, the callback fires before the call returns, and failures arrive
 * only as a false flag.
 */
using Assets.Scripts.Input;
using Assets.Scripts.Platform.Common.IO;
using Assets.Scripts.UserManagement;

using log4net;

using Newtonsoft.Json;
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.Platform.PC.IO
{
    public class PCFileUtility : AbstractFileUtility
    {
        protected static readonly ILog logger = LogManager.GetLogger(typeof(PCFileUtility));

        public PCFileUtility()
        { }

        public override void Initialize()
        { }

        public override void LoadFile<T>(string path, bool usePersistentDataPath = true, LoadComplete<T> onComplete = null)
        {
            FileUtilityHelper.LoadFile<T>(path, usePersistentDataPath, onComplete);
        }


        public override void Save<T>(string path, T obj, bool usePersistentDataPath = true, SaveComplete onComplete = null)
        {
            FileUtilityHelper.Save(path, obj, usePersistentDataPath, onComplete);
        }
    }
}

/*
 * Serves as the OSX file utility: Initialize does nothing, and LoadFile and Save forward unchanged
 * to FileUtilityHelper's callback overloads. As a result, files are read and written as XML, the
 * callback fires before the call returns, and failures arrive only as a false flag.
 */
using Assets.Scripts.Platform.Common.IO;

using log4net;

namespace Assets.Scripts.Platform.OSX.IO
{
    public class OSXFileUtility : AbstractFileUtility
    {
        protected static readonly ILog logger = LogManager.GetLogger(typeof(OSXFileUtility));

        public OSXFileUtility()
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

using System.Runtime.InteropServices;
using Assets.Scripts.Platform.Linux.IO;
using Assets.Scripts.Platform.OSX.IO;
using Assets.Scripts.Platform.PC.IO;

namespace Assets.Scripts.Platform
{
    /// <summary>
    /// Loads and saves the game's files in the way the platform needs. Results reach the callers
    /// through LoadComplete and SaveComplete.
    /// </summary>
    public abstract class AbstractFileUtility
    {
        protected static AbstractFileUtility instance;

        /// <summary>
        /// The file utility of the desktop system the game runs on.
        /// </summary>
        public static AbstractFileUtility Instance
        {
            get
            {
                if (instance == null)
                {
                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                    {
                        instance = new LinuxFileUtility();
                    }
                    else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                    {
                        instance = new OSXFileUtility();
                    }
                    else
                    {
                        instance = new PCFileUtility();
                    }
                }

                return instance;
            }
        }

        public abstract void Initialize();

        /// <summary>
        /// A file utility that has nothing to set up is ready at once.
        /// </summary>
        public virtual bool IsInitialized()
        {
            return true;
        }

        /// <summary>
        /// Reads path, relative to Application.persistentDataPath when withUserPath is set.
        /// </summary>
        public abstract void LoadFile<T>(string path, bool withUserPath = true, LoadComplete<T> onComplete = null);

        /// <summary>
        /// Writes obj to path, relative to Application.persistentDataPath when saveToUserPath is set.
        /// </summary>
        public abstract void Save<T>(string path, T obj, bool saveToUserPath = true, SaveComplete onComplete = null);
    }
}

/*
 * Lazily creates one shared BuildInfoManager whose constructor loads the build info resource and
 * parses it with Json.NET. If the asset is missing or its text deserializes to null, a warning is
 * logged and an empty BuildInfo is used, so BuildInfo is never null once construction succeeds.
 */
using log4net;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Holds the build's version, read once from the "buildInfo" text asset (JSON of BuildInfo).
    /// Without that asset the version is empty.
    /// </summary>
    public class BuildInfoManager
    {
        public const string BUILD_INFO_RESOURCE = "buildInfo";

        protected static BuildInfoManager instance;
        protected static ILog logger = LogManager.GetLogger(typeof(BuildInfoManager));

        protected BuildInfoManager()
        {
            TextAsset asset = Resources.Load(BUILD_INFO_RESOURCE) as TextAsset;
            if (asset != null)
            {
                BuildInfo = JsonConvert.DeserializeObject<BuildInfo>(asset.text);
            }

            if (BuildInfo == null)
            {
                logger.WarnFormat("No build info found in resource \"{0}\".", BUILD_INFO_RESOURCE);
                BuildInfo = new BuildInfo();
            }
        }

        public static BuildInfoManager Instance
        {
            get
            {
                // Nothing locks this check. The first call builds the instance; if the constructor
                // throws on malformed JSON, instance stays null and the next call tries again.
                if (instance == null)
                {
                    instance = new BuildInfoManager();
                }

                return instance;
            }
        }

        public BuildInfo BuildInfo { get; protected set; }
    }
}

using UnityEngine;

namespace Assets.Scripts.Missions
{
    /// <summary>
    /// A mission of the bomb binder: its texts, the bomb it generates, and whether it is a
    /// tutorial. Its ID is the asset name.
    /// </summary>
    public class Mission : ScriptableObject
    {
        #region Public Fields

        public string DisplayNameTerm;

        public string DescriptionTerm;

        /// <summary>Resource path of the photo shown on a tutorial's page.</summary>
        public string PhotoMaterial;

        public GeneratorSetting GeneratorSetting;

        public bool PacingEventsEnabled;

        public TutorialTypeEnum TutorialType = TutorialTypeEnum.None;

        public bool IsDebugMission;
        #endregion
        #region Public Properties

        public string ID
        {
            get { return name; }
        }

        public bool IsTutorial
        {
            get { return TutorialType != TutorialTypeEnum.None; }
        }
        #endregion
    }
}

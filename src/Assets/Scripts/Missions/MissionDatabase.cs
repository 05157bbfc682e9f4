using System.Collections.Generic;
using Assets.Scripts.BombBinder;
using UnityEngine;

namespace Assets.Scripts.Missions
{
    /// <summary>
    /// Every built-in mission and the base game's table of contents.
    /// </summary>
    public class MissionDatabase : ScriptableObject
    {
        #region Public Fields

        public List<Mission> Missions = new List<Mission>();

        public TableOfContentsMetaData TableOfContents = new TableOfContentsMetaData();
        #endregion
        #region Public Properties

        public int Count
        {
            get { return Missions.Count; }
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// The mission with this ID, or null.
        /// </summary>
        public Mission GetMission(string id)
        {
            foreach (Mission mission in Missions)
            {
                if (mission != null && mission.ID == id)
                {
                    return mission;
                }
            }
            return null;
        }
        #endregion
    }
}

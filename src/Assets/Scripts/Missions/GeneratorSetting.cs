using System;
using System.Collections.Generic;

namespace Assets.Scripts.Missions
{
    /// <summary>
    /// What the bomb generator builds for a mission: time, strikes, widgets and the component pools.
    /// </summary>
    [Serializable]
    public class GeneratorSetting
    {
        #region Public Fields

        /// <summary>Seconds on the timer.</summary>
        public float TimeLimit = 300f;

        /// <summary>The strike that reaches this count explodes the bomb.</summary>
        public int NumStrikes = 3;

        /// <summary>Number of optional widgets placed on the casing.</summary>
        public int OptionalWidgetCount = 5;

        /// <summary>Bomb seconds after which needy modules are forced to activate.</summary>
        public float TimeBeforeNeedyActivation = 90f;

        /// <summary>Modules go on the front face only.</summary>
        public bool FrontFaceOnly;

        public List<ComponentPool> ComponentPools = new List<ComponentPool>();
        #endregion
        #region Public Methods

        /// <summary>
        /// The number of modules the pools ask for.
        /// </summary>
        public int GetComponentCount()
        {
            int count = 0;
            if (ComponentPools != null)
            {
                foreach (ComponentPool pool in ComponentPools)
                {
                    count += pool.Count;
                }
            }
            return count;
        }
        #endregion
    }
}

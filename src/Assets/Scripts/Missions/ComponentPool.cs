using System;
using System.Collections.Generic;

namespace Assets.Scripts.Missions
{
    /// <summary>
    /// A group of module types from which the bomb generator draws Count modules, each picked at
    /// random from the group.
    /// </summary>
    [Serializable]
    public class ComponentPool
    {
        #region Nested Types

        /// <summary>
        /// Where the modules of a special pool may come from; both flags may be set.
        /// </summary>
        [Flags]
        public enum ComponentSource
        {
            Base = 1,
            Mods = 2
        }
        #endregion
        #region Public Fields

        /// <summary>Base game module types of this pool.</summary>
        public List<ComponentTypeEnum> ComponentTypes = new List<ComponentTypeEnum>();

        /// <summary>Mod module type names of this pool.</summary>
        public List<string> ModTypes = new List<string>();

        /// <summary>How many modules to draw from this pool.</summary>
        public int Count = 1;

        /// <summary>Sources allowed for a special pool.</summary>
        public ComponentSource AllowedSources = ComponentSource.Base;

        /// <summary>When not None, the pool is the whole group instead of the lists above.</summary>
        public SpecialComponentTypeEnum SpecialComponentType = SpecialComponentTypeEnum.None;

        /// <summary>Base types left out of an ALL_SOLVABLE pool.</summary>
        public List<ComponentTypeEnum> AllSolvableVetoComponentTypes = new List<ComponentTypeEnum>();
        #endregion
    }
}

/*
 * Maps built-in component types to localization term keys, and builds module lists for the special
 * pool types that stand for every solvable or every needy module. GetSpecialComponentList returns
 * strings that mix mod component type names with base enum names, filtered by the pool's
 * allowed-source flags. When mods are requested but none of that kind are loaded, it falls back to
 * the base modules. GetBaseGameSpecialComponentList returns only the base sets, as enum values,
 * without consulting mods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using log4net;
using Newtonsoft.Json;

namespace Assets.Scripts.Missions
{
    public class MissionUtil
    {
        #region Protected Fields

        protected static ILog logger = LogManager.GetLogger(typeof(MissionUtil));

        #endregion
        #region Public Fields

        /// <summary>
        /// A mapping of the component type to the location of its name in language files.
        /// </summary>
        public static Dictionary<ComponentTypeEnum, string> ModuleTermMapping = new Dictionary<ComponentTypeEnum, string>()
        {
            { ComponentTypeEnum.BigButton, "ModuleName/BigButton" },
            { ComponentTypeEnum.Maze, "ModuleName/Maze" },
            { ComponentTypeEnum.Keypad, "ModuleName/Keypad" },
            { ComponentTypeEnum.Memory, "ModuleName/Memory" },
            { ComponentTypeEnum.Morse, "ModuleName/Morse" },
            { ComponentTypeEnum.NeedyCapacitor, "ModuleName/NeedyCapacitor" },
            { ComponentTypeEnum.NeedyKnob, "ModuleName/NeedyKnob" },
            { ComponentTypeEnum.NeedyVentGas, "ModuleName/NeedyVentGas" },
            { ComponentTypeEnum.Password, "ModuleName/Password" },
            { ComponentTypeEnum.Simon, "ModuleName/Simon" },
            { ComponentTypeEnum.Venn, "ModuleName/Venn" },
            { ComponentTypeEnum.WhosOnFirst, "ModuleName/WhosOnFirst" },
            { ComponentTypeEnum.WireSequence, "ModuleName/WireSequence" },
            { ComponentTypeEnum.Wires, "ModuleName/Wires" },
            { ComponentTypeEnum.Empty, "ModuleName/None" },
            { ComponentTypeEnum.Mod, "ModuleName/Mod" }
        };

        #endregion
        #region Public Methods

        /// <summary>
        /// Gets the localized string for the module name.
        /// </summary>
        /// <param name="componentType">The component type.</param>
        /// <returns>The localized string.</returns>
        public static string GetLocalizedModuleName(ComponentTypeEnum componentType)
        {
            // A type with no mapping returns its enum name unlocalized, so callers always get a
            // non-null string.
            if (!ModuleTermMapping.ContainsKey(componentType))
            {
                return componentType.ToString();
            }
            string languageFileEntry = ModuleTermMapping[componentType];
            // The mapped entry is a term key that Localization resolves into the current
            // language's text.
            return Localization.GetLocalizedString(languageFileEntry);
        }

        /// <summary>
        /// Gets the term for the module name.
        /// </summary>
        /// <remarks>
        /// Duplicate code of above (for speed reasons).
        /// </remarks>
        /// <param name="componentType">The component type.</param>
        /// <returns>The term.</returns>
        public static string GetTermForModuleName(ComponentTypeEnum componentType)
        {
            // Returns the term key itself, not the localized text. For unmapped types the enum
            // name comes back instead, so the result cannot always be told apart from a key.
            if (!ModuleTermMapping.ContainsKey(componentType))
            {
                return componentType.ToString();
            }

            return ModuleTermMapping[componentType];
        }

        /// <summary>
        /// Builds a new list on each call. With neither the Base nor the Mods flag set, the result
        /// is empty.
        /// </summary>
        public static List<string> GetSpecialComponentList(SpecialComponentTypeEnum specialType, ComponentPool.ComponentSource allowedSources)
        {
            // Each source is tested as a separate bit, so a combined Base and Mods value includes
            // both. Example: Base|Mods with two mod solvable modules gives the 2 mod names
            // followed by the 11 base names.
            bool includeBaseGame = (allowedSources & ComponentPool.ComponentSource.Base) == ComponentPool.ComponentSource.Base;
            bool includeMods = (allowedSources & ComponentPool.ComponentSource.Mods) == ComponentPool.ComponentSource.Mods;

            List<string> allModules = new List<string>();

            switch (specialType)
            {
                case SpecialComponentTypeEnum.ALL_SOLVABLE:
                    // Set only when mods were requested and none were found. Example: Mods alone
                    // with no solvable mod modules returns the 11 base solvable names.
                    bool includeBaseSolvable = false;

                    if (includeMods)
                    {
                        foreach(ModBombComponent bombModule in ModManager.Instance.GetSolvableBombModules())
                        {
                            allModules.Add(bombModule.GetModComponentType());
                        }
                        // warn if we found no mods for SPECIAL-ALL SOLVABLE, so we can fill in with base
                        if(allModules.Count == 0)
                        {
                            // The list is still empty here because only this case has added to it,
                            // so a zero count means no mod modules of this kind.
                            logger.WarnFormat("Requested mod solvable modules, but none found. Will include base solvable modules.");
                            includeBaseSolvable = true;
                        }
                    }

                    // Base modules are added when Base is allowed, or as the fallback for an empty
                    // mod result.
                    if(includeBaseGame || includeBaseSolvable)
                    {
                        // Base entries are enum names as strings, matching what the base-game
                        // pools use, while mod entries are the mods' own component type names.
                        allModules.AddRange((new List<ComponentTypeEnum>() { 
                            ComponentTypeEnum.BigButton, ComponentTypeEnum.Keypad, ComponentTypeEnum.Maze, ComponentTypeEnum.Memory,
                            ComponentTypeEnum.Morse, ComponentTypeEnum.Password, ComponentTypeEnum.Simon, ComponentTypeEnum.Venn,
                            ComponentTypeEnum.WhosOnFirst, ComponentTypeEnum.Wires, ComponentTypeEnum.WireSequence
                        }).Select((ComponentTypeEnum t) => { return t.ToString(); }));
                    }
                    break;
                // Follows the same order and fallback as the solvable case, using needy modules
                // and the three base needy types.
                case SpecialComponentTypeEnum.ALL_NEEDY:
                    bool includeBaseNeedy = false;

                    if (includeMods)
                    {
                        foreach (ModNeedyComponent needyModule in ModManager.Instance.GetNeedyModules())
                        {
                            allModules.Add(needyModule.GetModComponentType());
                        }
                        // warn if we found no mods for SPECIAL-ALL NEEDY, so we can fill in with base
                        if (allModules.Count == 0)
                        {
                            logger.WarnFormat("Requested mod needy modules, but none found. Will include base needy modules.");
                            includeBaseNeedy = true;
                        }
                    }

                    if (includeBaseGame || includeBaseNeedy)
                    {
                        allModules.AddRange((new List<ComponentTypeEnum>() { 
                            ComponentTypeEnum.NeedyCapacitor, ComponentTypeEnum.NeedyKnob, ComponentTypeEnum.NeedyVentGas
                        }).Select((ComponentTypeEnum t) => { return t.ToString(); }));
                    }
                    break;
            }

            // Special types other than the two handled ones fall through the switch and return an
            // empty list.
            return allModules;
        }

        /// <summary>
        /// Returns a new list on each call, so callers can change it freely. Unhandled special
        /// types give an empty list.
        /// </summary>
        public static List<ComponentTypeEnum> GetBaseGameSpecialComponentList(SpecialComponentTypeEnum specialType)
        {
            switch (specialType)
            {
                case SpecialComponentTypeEnum.ALL_SOLVABLE:
                    return new List<ComponentTypeEnum>() { 
                        ComponentTypeEnum.BigButton, ComponentTypeEnum.Keypad, ComponentTypeEnum.Maze, ComponentTypeEnum.Memory,
                        ComponentTypeEnum.Morse, ComponentTypeEnum.Password, ComponentTypeEnum.Simon, ComponentTypeEnum.Venn,
                        ComponentTypeEnum.WhosOnFirst, ComponentTypeEnum.Wires, ComponentTypeEnum.WireSequence
                    };
                case SpecialComponentTypeEnum.ALL_NEEDY:
                    return new List<ComponentTypeEnum>() { 
                        ComponentTypeEnum.NeedyCapacitor, ComponentTypeEnum.NeedyKnob, ComponentTypeEnum.NeedyVentGas
                    };
                default:
                    return new List<ComponentTypeEnum>();
            }
        }
        #endregion
    }
}

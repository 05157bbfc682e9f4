/*
 * Converts freeplay settings into a Mission whose GeneratorSetting describes the bomb to build.
 * Generate picks which component sources may be drawn from, splits the module count into a
 * solvable pool and an optional needy pool, and sets time and strikes from the settings. The
 * Mission is created in memory with ScriptableObject.CreateInstance and handed to the caller.
 */
using System.Collections.Generic;
using Assets.Scripts.Settings;
using log4net;
using UnityEngine;

namespace Assets.Scripts.Missions
{
    /// <summary>
    /// Turns the freeplay device's settings into a mission.
    /// </summary>
    public class FreeplayMissionGenerator
    {
        #region Protected Fields

        protected static ILog logger = LogManager.GetLogger(typeof(FreeplayMissionGenerator));
        #endregion
        #region Public Fields

        public static string FREEPLAY_MISSION_ID = "freeplay";

        /// <summary>Strikes allowed on a normal bomb; hardcore allows one.</summary>
        public static int DEFAULT_NUM_STRIKES = 3;
        #endregion
        #region Public Methods

        /// <summary>
        /// Builds a freeplay mission: ModuleCount modules drawn from all solvable modules, one of
        /// them a needy module when HasNeedy is set (keeping at least one solvable module).
        /// </summary>
        public static Mission Generate(FreeplaySettings settings)
        {
            // A null argument is treated as the default freeplay settings rather than as an error.
            if (settings == null)
            {
                settings = FreeplaySettings.CreateDefaultFreeplaySettings();
            }

            // OnlyMods takes precedence over everything else. Otherwise mods are added to the base
            // set only when a ModManager exists and reports that mods are enabled.
            ComponentPool.ComponentSource sources = ComponentPool.ComponentSource.Base;
            if (settings.OnlyMods)
            {
                sources = ComponentPool.ComponentSource.Mods;
            }
            else if (ModManager.Instance != null && ModManager.Instance.AreModsEnabled())
            {
                sources = ComponentPool.ComponentSource.Base | ComponentPool.ComponentSource.Mods;
            }

            // There is at most one needy module, and only when there are at least two modules. For
            // example, ModuleCount 5 with HasNeedy gives 1 needy and 4 solvable, ModuleCount 1
            // with HasNeedy gives 0 needy and 1 solvable, and ModuleCount 0 still yields 1
            // solvable.
            int needyCount = settings.HasNeedy && settings.ModuleCount > 1 ? 1 : 0;
            int solvableCount = Mathf.Max(1, settings.ModuleCount - needyCount);

            GeneratorSetting generatorSetting = new GeneratorSetting();
            generatorSetting.TimeLimit = settings.Time;
            generatorSetting.NumStrikes = settings.IsHardCore ? 1 : DEFAULT_NUM_STRIKES;
            generatorSetting.ComponentPools = new List<ComponentPool>();
            generatorSetting.ComponentPools.Add(new ComponentPool
            {
                Count = solvableCount,
                SpecialComponentType = SpecialComponentTypeEnum.ALL_SOLVABLE,
                AllowedSources = sources
            });
            // The needy pool is added only when it is non-empty, so a mission without needy
            // modules has a single pool.
            if (needyCount > 0)
            {
                generatorSetting.ComponentPools.Add(new ComponentPool
                {
                    Count = needyCount,
                    SpecialComponentType = SpecialComponentTypeEnum.ALL_NEEDY,
                    AllowedSources = sources
                });
            }

            Mission mission = ScriptableObject.CreateInstance<Mission>();
            mission.name = FREEPLAY_MISSION_ID;
            mission.DisplayNameTerm = "Missions/freeplay_DisplayName";
            mission.DescriptionTerm = "Missions/freeplay_Description";
            mission.PacingEventsEnabled = true;
            mission.GeneratorSetting = generatorSetting;

            logger.InfoFormat("Generated freeplay mission: {0}", settings);
            return mission;
        }
        #endregion
    }
}

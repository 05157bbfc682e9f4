/*
 * Keeps one shared MissionManager that loads the mission database asset, works on a copy of it,
 * and decides which table-of-contents sections are unlocked from the player's beaten missions.
 * Initialize must run before the other methods, because they all read MissionDB and only
 * LoadMissionDatabase sets it. Calling Initialize again skips the reload and only recomputes the
 * section unlocks. GetMission falls back to mod-supplied missions when the database has no match
 * and mods are enabled. GetMissingModuleNames checks a mission's mod module names against the
 * modules the mod manager reports.
 */
using Assets.Scripts.BombBinder;
using Assets.Scripts.Platform;
using Assets.Scripts.Progression;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Missions
{
    /// <summary>
    /// Handles the available missions for the game.
    /// </summary>
    public class MissionManager
    {
        #region Protected Fields

        protected static ILog logger = LogManager.GetLogger(typeof(MissionManager));
        #endregion
        #region Public Fields

        public static string GAME_OVERVIEW_MISSION_ID = "gameoverviewtutorial";

        public static string CONTROLS_TUTORIAL_MISSION_ID = "controlstutorial";
        #endregion
        #region Private Fields

        /// <summary>
        /// Created eagerly when the class is first used; the private constructor keeps this the
        /// only instance.
        /// </summary>
        private static MissionManager instance = new MissionManager();
        #endregion
        #region Protected Fields

        /// <summary>
        /// Set only after LoadMissionDatabase returns, so a load that throws leaves it false and
        /// the next Initialize tries the whole load again.
        /// </summary>
        protected bool isInitialized = false;
        #endregion
        #region Public Constructors

        private MissionManager() { }
        #endregion
        #region Public Properties

        /// <summary>
        /// Gets the instance.
        /// </summary>
        public static MissionManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Gets the mission database.
        /// </summary>
        public MissionDatabase MissionDB { get; protected set; }
        #endregion
        #region Public Methods

        /// <summary>
        /// Initializes the DB.
        /// </summary>
        public void Initialize()
        {
            // On a repeat call the database is kept, but unlocks are recomputed so that missions
            // beaten since the last call can open new sections.
            if (isInitialized)
            {
                logger.Info("Mission manager already initialized!");
                UpdateSectionUnlocks();
                return;
            }

            LoadMissionDatabase();
            logger.InfoFormat("MissionManager initialized. {0} missions available.", MissionDB.Count);

            isInitialized = true;
        }
        #endregion
        #region Protected Methods

        protected void LoadMissionDatabase()
        {
            // The loaded asset is cloned, so removing the controls tutorial and writing IsUnlocked
            // change the copy rather than the object returned by Resources.Load.
            MissionDB = UnityEngine.Object.Instantiate(Resources.Load<MissionDatabase>("MissionData/MissionDatabase"));

            // If platform does not support the controls tutorial, remove it.
            if (!AbstractPlatformUtil.Instance.IsControlsTutorialAvailable())
            {
                // Only the first section is searched for the controls tutorial. With no sections,
                // nothing is removed.
                var firstSection = MissionDB.TableOfContents.Sections.FirstOrDefault();
                if (firstSection != null)
                {
                    firstSection.MissionIDs.Remove(CONTROLS_TUTORIAL_MISSION_ID);
                }
            }

            // Unlocks are computed right after loading, so sections have a valid IsUnlocked before
            // any caller reads them.
            UpdateSectionUnlocks();
        }

        /// <summary>
        /// Walks the sections in order. Section i unlocks when enough missions of section i-1 are
        /// beaten. Once one section stays locked, every later section is locked too, whatever its
        /// own previous section holds. Example: if section 1 needs 3 of section 0's 4 missions and
        /// only 2 are beaten, sections 1, 2, 3 and onward are all locked.
        /// </summary>
        protected void UpdateSectionUnlocks()
        {
            int numComplete;
            // Tracks whether the chain of unlocked sections is still unbroken, not whether every
            // mission of the previous section is beaten.
            var isPreviousSectionComplete = true;

            for (int i = 0; i < MissionDB.TableOfContents.Sections.Count; i++)
            {
                if (i == 0)
                {
                    // First section always unlocked.
                    isPreviousSectionComplete = true;
                    MissionDB.TableOfContents.Sections[i].IsUnlocked = true;
                }
                else
                {
                    if (isPreviousSectionComplete)
                    {
                        numComplete = 0;
                        foreach (var mission in MissionDB.TableOfContents.Sections[i - 1].MissionIDs)
                        {
                            if (ProgressionManager.Instance.HasBeatenMission(mission))
                            { numComplete++; }
                        }

                        // The requirement is capped at the previous section's size. Example: a
                        // requirement of 5 after a 3-mission section needs only 3 wins. A
                        // requirement of 0 or less unlocks the section with no wins.
                        var requiredCompletes = Math.Min(MissionDB.TableOfContents.Sections[i].PreviousSectionCompletionCountRequiredBeforeUnlock, MissionDB.TableOfContents.Sections[i - 1].MissionIDs.Count);

                        if (numComplete >= requiredCompletes)
                        {
                            MissionDB.TableOfContents.Sections[i].IsUnlocked = true;
                        }
                        else
                        {
                            MissionDB.TableOfContents.Sections[i].IsUnlocked = false;
                            isPreviousSectionComplete = false;
                        }
                    }
                    else
                    {
                        MissionDB.TableOfContents.Sections[i].IsUnlocked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Get a stored mission.
        /// </summary>
        /// <param name="id">Stored missions ID.</param>
        /// <returns>Mission if exists, null otherwise.</returns>
        public Mission GetMission(string id)
        {
            // The database is searched first, so a database mission wins over a mod mission with
            // the same ID.
            var mission = MissionDB.GetMission(id);
            if (mission == null && ModManager.Instance.AreModsEnabled())
            {
                // Cycle through the mod missions and search for a matching name
                foreach (var modMission in ModManager.Instance.ModMissions)
                {
                    // Compares against the mod mission's Unity object name with an exact,
                    // case-sensitive match; the first match ends the search.
                    if (modMission.name.Equals(id))
                    {
                        mission = modMission;
                        break;
                    }
                }
            }

            // Lookups for IDs beginning with "mod" fail silently. Any other miss logs a warning,
            // and null is returned either way.
            if (mission == null && !id.StartsWith("mod"))
            {
                logger.WarnFormat("No mission with ID: {0} found!", id);
            }

            return mission;
        }

        /// <summary>
        /// Gets how many missions have been beaten in the stored section.
        /// </summary>
        /// <param name="sectionIndex">Index of section to query.</param>
        /// <param name="numComplete">Number of completed missions in section.</param>
        /// <param name="totalNum">Total number of missions in section.</param>
        public void GetSectionCompleteness(int sectionIndex, out int numComplete, out int totalNum)
        {
            // An index at or past the section count logs an error and reports 0 of 0 instead of
            // throwing.
            if (sectionIndex < MissionDB.TableOfContents.Sections.Count())
            {
                var section = MissionDB.TableOfContents.Sections[sectionIndex];
                totalNum = section.MissionIDs.Count();
                numComplete = 0;

                // Counts per list entry, so an ID listed twice in the section counts twice in both
                // totals.
                foreach (var mission in section.MissionIDs)
                {
                    if (ProgressionManager.Instance.HasBeatenMission(mission))
                    { numComplete++; }
                }
            }
            else
            {
                logger.ErrorFormat("Trying to access section index {0} of mission database, but that index doesn't exist!", sectionIndex);
                numComplete = 0;
                totalNum = 0;
            }
        }

        /// <summary>
        /// Gets the section index that contains the stored mission ID.
        /// </summary>
        /// <param name="missionID">Mission ID to search for.</param>
        /// <returns>Section index that contains mission, -1 otherwise.</returns>
        public int GetSectionIndexForMission(string missionID)
        {
            // Returns the index of the first section listing the ID, scanning sections in order.
            // Null entries in a section's list are skipped.
            for (int i = 0; i < MissionDB.TableOfContents.Sections.Count; i++)
            {
                var section = MissionDB.TableOfContents.Sections[i];

                for (int j = 0; j < section.MissionIDs.Count; j++)
                {
                    // Make sure the mission ID isn't null.
                    if (section.MissionIDs[j] != null && section.MissionIDs[j].Equals(missionID))
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Looks only at each pool's ModTypes, not its built-in ComponentTypes. A name used in
        /// several pools appears once per use. A mission without generator settings or pools yields
        /// an empty list.
        /// </summary>
        public List<string> GetMissingModuleNames(Mission mission)
        {
            List<string> missingModuleNames = new List<string>();
            if(mission.GeneratorSetting != null && mission.GeneratorSetting.ComponentPools != null)
            {
                foreach(ComponentPool pool in mission.GeneratorSetting.ComponentPools)
                {
                    foreach(string moduleName in pool.ModTypes)
                    {
                        if (!ModManager.Instance.HasBombComponent(moduleName))
                        {
                            missingModuleNames.Add(moduleName);
                        }
                    }
                }
            }
            return missingModuleNames;
        }

        #endregion
    }
}

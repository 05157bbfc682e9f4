using System;
using Assets.Scripts.Missions;
using Assets.Scripts.Platform;
using Assets.Scripts.Rules;
using Assets.Scripts.Settings;
using BombGame;
using log4net;
using System.Collections.Generic;

namespace Assets.Scripts.Progression
{
	/// <summary>
	/// Manages data relating to the end-user. Will be loaded if the user has logged in, or will be a default/guest if not.
	/// As such, this object will always be present.
	/// </summary>
	public class ProgressionManager
	{
		protected static ILog logger = LogManager.GetLogger(typeof(ProgressionManager));

		/// <summary>The singleton instance.</summary>
		protected static ProgressionManager instance;

		/// <summary>The filename of the progression file.</summary>
		public readonly string PROGRESSION_FILENAME = "progression.xml";

		/// <summary>Whether this object has initialized.</summary>
		protected bool initialized;

		/// <summary>The progression data.</summary>
		protected ProgressionData progressionData;

		/// <summary>Whether the progress has to be saved after the round is completed. (Implies some kind of change to progress).</summary>
		protected bool saveRequired;

		/// <summary>
		/// Static ctor.
		/// </summary>
		static ProgressionManager()
		{
			// These types are never recorded as disarmed and are stripped from saves on load. The
			// list is built here, so it exists before any instance method runs.
			var excludedTypes = new List<ComponentTypeEnum>();
			excludedTypes.Add(ComponentTypeEnum.NeedyKnob);
			excludedTypes.Add(ComponentTypeEnum.Mod);
			excludedTypes.Add(ComponentTypeEnum.NeedyMod);
			excludedTypes.Add(ComponentTypeEnum.NeedyCapacitor);
			excludedTypes.Add(ComponentTypeEnum.NeedyVentGas);
			excludedComponentTypes = excludedTypes;
		}

		/// <summary>
		/// Protected, so Instance is the only way to get one.
		/// </summary>
		protected ProgressionManager()
		{
		}

		/// <summary>
		/// Gets the singleton instance.
		/// </summary>
		public static ProgressionManager Instance
		{
			get
			{
				if (instance == null)
				{
					// Created lazily on first access. Its progression data stays null until
					// Initialize has finished loading.
					instance = new ProgressionManager();
				}

				return instance;
			}
		}

		/// <summary>
		/// Gets whether this has been initialized (loaded from disk)
		/// </summary>
		public bool Initialized{
			get { return this.initialized;}
		}

		/// <summary>
		/// Initialize the data. Should be called AFTER the platform is initialized.
		/// </summary>
		public void Initialize()
		{
			// initialized becomes true only inside the load callback. Until then, the getters that
			// dereference progressionData throw.
			if (!initialized)
			{
				LoadProgression(() =>
				{
					// we're done
					initialized = true;

					PrintProgression();
				});
			}
		}

		/// <summary>
		/// Clears the initialized flag, used when the current user has changed.
		/// </summary>
		public void ClearCurrentUser(){
			logger.DebugFormat("Clearing initialized flag as the user has changed.");
			// Only the flag is cleared. The old user's data stays in memory until the next
			// Initialize reloads it.
			this.initialized = false;
		}

		/// <summary>
		/// Print current progression to the log.
		/// </summary>
		protected void PrintProgression()
		{
			logger.Info("Progression summary:");
			// Needs loaded data; it is called only from the load callback.
			logger.InfoFormat("Last Unlocked Bomb Classification: {0}", string.IsNullOrEmpty(progressionData.LastUnlockedBombClass) ? "(None)" : progressionData.LastUnlockedBombClass);

			if (progressionData.MissionProgression.Count > 0)
			{
				foreach (var kvp in progressionData.MissionProgression)
				{
					logger.InfoFormat("MissionID: {0} Beaten: {1}", kvp.Key, kvp.Value);
				}
			}
			else
			{
				logger.Info("No mission progression found.");
			}

			var disarmedComponentTypes = GetDisarmedComponentTypes();
			if (disarmedComponentTypes.Length > 0)
			{
				for (int i = 0; i < disarmedComponentTypes.Length; i++)
				{
					logger.Info("Disarmed component: " + disarmedComponentTypes[i]);
				}
			}
			else
			{
				logger.Info("No disarmed components.");
			}
		}

		/// <summary>
		/// Gets the last unlocked bomb class.
		/// </summary>
		public string GetLastUnlockedBombClass()
		{
			// The only getter that tolerates unloaded data; it returns null then.
			return (progressionData == null) ? null : progressionData.LastUnlockedBombClass;
		}

		/// <summary>
		/// Return true if the current manual version has been unlocked.
		/// </summary>
		public bool HasUnlockedCurrentBombClass()
		{
			// Exact string match between the manual version and the stored class.
			bool matches = RuleManager.Instance.GetManualVersion() == progressionData.LastUnlockedBombClass;
			return matches;
		}

		/// <summary>
		/// Records the record for a given bomb classification.
		/// </summary>
		public void RecordUnlockedBombClass(string classification)
		{
			progressionData.LastUnlockedBombClass = classification;
			saveRequired = true;
		}

		/// <summary>
		/// Gets whether the player has watched the game overview.
		/// </summary>
		public bool HasWatchedGameOverview()
		{
			return progressionData.HasWatchedGameOverview;
		}

		/// <summary>
		/// Records that the player has watched the game overview.
		/// </summary>
		public void RecordHasWatchedGameOverview()
		{
			progressionData.HasWatchedGameOverview = true;
			saveRequired = true;
		}

		/// <summary>
		/// Gets whether the player has completed the controls tutorial (From poster or wiki page).
		/// </summary>
		public bool HasCompletedControlsTutorial()
		{
			return progressionData.HasCompletedControlsTutorial;
		}
        
		/// <summary>
		/// Records that the player has completed the controls tutorial.
		/// </summary>
		public void RecordHasCompletedControlsTutorial()
		{
			progressionData.HasCompletedControlsTutorial = true;
			saveRequired = true;
		}

		/// <summary>
		/// Gets whether the player has started a game (after beating the intro), and left them game.
		/// This is different from being in-game. This is to identify players who are used to the game's concept,
		/// perhaps veteran players if this is a patch after new content has been released (after the originally
		/// release dates).
		/// </summary>
		public bool HasStartedAGame()
		{
			return progressionData.HasStartedAGame;
		}

		/// <summary>
		/// Mark that the player has started a game.
		/// </summary>
		public void RecordStartedAGame()
		{
			progressionData.HasStartedAGame = true;
			saveRequired = true;
		}

		/// <summary>
		/// Returns the user's last freeplay settings to the title screen mode select.
		/// </summary>
		public FreeplaySettings GetLastFreeplaySettings()
		{
			// Null until RecordLastFreeplaySettings runs this session, since the field is not
			// saved. Recording it does not set saveRequired either.
			return progressionData.LastFreeplaySettings;
		}

		/// <summary>
		/// Record the user's freeplay settings choices.
		/// </summary>
		public void RecordLastFreeplaySettings(FreeplaySettings freeplaySettings)
		{
			// Store a copy of the passed in settings. We want to protect ourselves against the caller changing values.
			progressionData.LastFreeplaySettings = (FreeplaySettings) freeplaySettings.Clone();
		}

		/// <summary>
		/// Checks whether a mission has been beaten.
		/// </summary>
		/// <param name="missionID">The mission's ID.</param>
		public bool HasBeatenMission(string missionID)
		{
			// The cheat makes every mission count as beaten, including "firsttime", which gates
			// freeplay.
			if (Cheats.Instance.IsCheatEnabled(Cheats.CheatEnum.UnlockAllMissions))
			{
				return true;
			}
			// We don't want to break on people's old progression, and in this case, no result = hasn't beaten it.
			return progressionData.MissionProgression.ContainsKey(missionID) && progressionData.MissionProgression[missionID];
		}

		/// <summary>
		/// Records that a mission was beaten.
		/// </summary>
		/// <param name="missionID">The mission's ID.</param>
		public void RecordBeatMission(string missionID)
		{
			// Record it to the progress dictionary.
			if (!progressionData.MissionProgression.ContainsKey(missionID))
			{
				// saveRequired is set only when the stored value actually changes, so repeat wins
				// cause no write.
				progressionData.MissionProgression.Add(missionID, true);
				saveRequired = true;
			}
			else if (!progressionData.MissionProgression[missionID])
			{
				// Set to beaten.
				progressionData.MissionProgression[missionID] = true;
				saveRequired = true;
			}
		}

		/// <summary>
		/// Gets the disarmed component types. Returns a  copy of values so the caller can't change our internal data.
		/// </summary>
		public ComponentTypeEnum[] GetDisarmedComponentTypes()
		{
			// Empty saved data gives an empty array, never null.
			var copy = new ComponentTypeEnum[progressionData.DisarmedComponentTypes.Length];
			progressionData.DisarmedComponentTypes.CopyTo(copy, 0);
			return copy;
		}

		/// <summary>
		/// Used for recording any component types that the player has ever disarmed.
		/// </summary>
		/// <param name="type"></param>
		public void RecordDisarmedComponent(ComponentTypeEnum type)
		{
			// Excluded types are dropped silently and never set saveRequired.
			if(excludedComponentTypes.Contains(type)){
				// skip
				return;
			}

			// Shortcut: Check if it's already in there. If it is, don't bother.
			var found = false;
			for (int i = 0; i < progressionData.DisarmedComponentTypes.Length; i++)
			{
				if (progressionData.DisarmedComponentTypes[i] == type)
				{
					found = true;
					break;
				}
			}

			// The array grows by one and keeps first-disarm order: [A, B] plus C gives [A, B, C].
			if (!found)
			{
				// Create a new array to extend it.
				var componentTypes = new ComponentTypeEnum[progressionData.DisarmedComponentTypes.Length + 1];
				progressionData.DisarmedComponentTypes.CopyTo(componentTypes, 0);
				componentTypes[componentTypes.Length - 1] = type;

				progressionData.DisarmedComponentTypes = componentTypes;
				saveRequired = true;
			}
		}

		/// <summary>
		/// Force writing the progression data immediately, if any changes were done. Can be called at any time.
		/// </summary>
		public void WriteProgressionSaveData()
		{
			// The flag is cleared once Save returns, so a second call with no new changes writes
			// nothing.
			if (saveRequired)
			{
				// Save the progression.
				AbstractFileUtility.Instance.Save(PROGRESSION_FILENAME, progressionData, true, null);
				saveRequired = false;
			}
		}

		/// <summary>
		/// Load progression data from disk. Loading is asynchronous and depends on the current platform
		/// and platform settings.
		/// </summary>
		/// <param name="onComplete">Action called when loading of progression data is complete. May be null to ignore callback.</param>
		protected void LoadProgression(Action onComplete)
		{
			// LOAD PROGRESSION
			logger.Info("Loading progression data...");

			AbstractFileUtility.Instance.LoadFile<ProgressionData>(PROGRESSION_FILENAME, true, (data, success) =>
			{
				// Any failed load is treated as a first run and gets fresh default data.
				if (!success)
				{
					// Not an issue. Could be the first time the user starts the game ever.
					logger.Info("No progression data found.");

					// Create new progression data.
					this.progressionData = new ProgressionData();
				}
				else
				{
					// Only data read from disk is upgraded; fresh data has nothing to strip.
					this.progressionData = data;
					// Do any field initialization needed
					UpgradeProgressionData(this.progressionData);
				}

				// done
				if (onComplete != null)
				{
					// Runs after every load, whether or not it succeeded.
					onComplete();
				}
			});
		}

		/// <summary>
		/// Upgrade progression data.
		/// </summary>
		/// <param name="data">Progression data to upgrade.</param>
		protected static void UpgradeProgressionData(ProgressionData data)
		{
			// Check for excluded component types, which are removed from the recorded ones
			var found = false;
			// Scans first, so the array is rebuilt only when a save actually holds an excluded
			// type.
			for (int i = 0; i < data.DisarmedComponentTypes.Length; i++)
			{
				if (excludedComponentTypes.Contains(data.DisarmedComponentTypes[i]))
				{
					found = true;
					break;
				}
			}

			if (found)
			{
				// We want to recreate the array
				var keptTypes = new List<ComponentTypeEnum>(data.DisarmedComponentTypes.Length);
				keptTypes.AddRange(data.DisarmedComponentTypes);

				// Remove all excluded types
				foreach (var type in excludedComponentTypes)
				{
					if (keptTypes.Contains(type))
					{
						keptTypes.Remove(type);
					}
				}

				// Recreate the array
				data.DisarmedComponentTypes = new ComponentTypeEnum[keptTypes.Count];
				keptTypes.CopyTo(data.DisarmedComponentTypes);
			}
		}

		/// <summary>
		/// Return true if the player has disarmed a bomb in the intro.
		/// </summary>
		public bool CanPlayFreeplay()
		{
			// Freeplay unlocks once the "firsttime" mission is recorded as beaten.
			return this.HasBeatenMission("firsttime");
		}

		/// <summary>Debugging component types to not factor into stats in progression.</summary>
		protected static List<ComponentTypeEnum> excludedComponentTypes;
	}
}

using System;
using Assets.Scripts.Missions;
using Assets.Scripts.Settings;
using Assets.Scripts.Utility;
using System.Xml.Serialization;

namespace Assets.Scripts.Progression
{
	/// <summary>
	/// Progression data contains information regarding unlocked levels and records.
	/// Progression data does not contain session information or gameplay state information.
	/// </summary>
	public class ProgressionData
	{
		/// <summary>Mapping of Mission IDs to whether or not the mission has been beaten.</summary>
		public SerializableDictionary<string, bool> MissionProgression;

		/// <summary>
		/// Whether or not the play has watched the game overview.
		/// </summary>
		public bool HasWatchedGameOverview;

		/// <summary>
		/// Whether the player has competed the controls tutorial available from the control poster / wiki page.
		/// </summary>
		public bool HasCompletedControlsTutorial;

		/// <summary>
		/// Whether the player has beat the intro, then left the factory, then decided to start a game again. This lets
		/// us change behaviours based on returning players (e.g. directing veteran players to the demo mode again if
		/// they accidentally start the intro mission).
		/// </summary>
		public bool HasStartedAGame;

		/// <summary>
		/// The name of the last unlocked bomb classification. Empty if none has been unlocked.
		/// </summary>
		public string LastUnlockedBombClass = String.Empty;

		/// <summary>
		/// The disarmed defuser components. Remembers what the defuser has done before.
		/// </summary>
		public ComponentTypeEnum[] DisarmedComponentTypes;

		/// <summary>
		/// The last freeplay settings the player played with.
		/// </summary>
		[NonSerialized, XmlIgnore]
		public FreeplaySettings LastFreeplaySettings;

		/// <summary>
		/// Fresh data starts with empty, non-null collections. LastFreeplaySettings is left out of
		/// the XML, so it is null after every load from disk until recorded again.
		/// </summary>
		public ProgressionData()
		{
			MissionProgression = new SerializableDictionary<string, bool>();
			// Holds each type at most once. ProgressionManager.RecordDisarmedComponent keeps it
			// that way and leaves out excluded types.
			DisarmedComponentTypes = new ComponentTypeEnum[0];
		}
	}
}

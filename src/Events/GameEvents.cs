/*
 * Static hooks for game state changes, mods being enabled or disabled, and the manual opening or
 * closing.
 */
namespace Events
{
	public class GameEvents
	{
		public static GameStateChangedEvent OnGameStateChange;
		public static ModsEnabledChangedEvent OnModsEnabled;
		public static ViewingManualEvent OnViewManual;

		public delegate void GameStateChangedEvent(SceneManager.State state);
		public delegate void ModsEnabledChangedEvent(bool enabled);
		public delegate void ViewingManualEvent(bool viewing);
	}
}

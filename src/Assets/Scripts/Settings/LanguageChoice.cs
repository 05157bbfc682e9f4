namespace Assets.Scripts.Settings
{
	/// <summary>
	/// One language the player can pick: its code and its name written in that language.
	/// </summary>
	public class LanguageChoice
	{
		public string Code;

		public string DisplayName;
	}
}

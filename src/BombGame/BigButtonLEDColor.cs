namespace BombGame
{
	/// <summary>
	/// Colour of the strip beside the big button, lit while the button is held.
	/// </summary>
	public enum BigButtonLEDColor
	{
		Red,
		Blue,
		Yellow,
		White
	}
}

namespace BombGame
{
	/// <summary>
	/// Colour of the strip beside the big button. Nothing sets one yet, so it has no named colour.
	/// </summary>
	public enum BigButtonLEDColor
	{
	}
}

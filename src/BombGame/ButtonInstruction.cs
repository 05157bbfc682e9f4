namespace BombGame
{
	/// <summary>
	/// The word printed on the big button.
	/// </summary>
	public enum ButtonInstruction
	{
		Press,
		Hold,
		Abort,
		Detonate
	}
}

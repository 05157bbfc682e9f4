namespace BombGame
{
	/// <summary>
	/// The five wire colours, numbered 0 to 4; SnippableWire.SetRandomColor relies on that.
	/// </summary>
	public enum WireColor
	{
		red,
		blue,
		yellow,
		white,
		black
	}
}

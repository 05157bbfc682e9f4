namespace BombGame
{
	/// <summary>
	/// Up comes first, so a knob pointing at 0 degrees reads Up rather than None (ties go to the
	/// earlier value).
	/// </summary>
	public enum Direction
	{
		Up,
		Down,
		Left,
		Right,
		None
	}
}

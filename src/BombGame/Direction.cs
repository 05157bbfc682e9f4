namespace BombGame
{
	/// <summary>
	/// A direction of selection, rotation or pointing. None (no direction) comes last, so Up wins
	/// ties with it when directions are compared in order.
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

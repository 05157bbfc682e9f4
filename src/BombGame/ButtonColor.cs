/*
 * Four button colours; by declaration order red is 0 and white 3.
 */
namespace BombGame
{
	public enum ButtonColor
	{
		red,
		blue,
		yellow,
		white
	}
}

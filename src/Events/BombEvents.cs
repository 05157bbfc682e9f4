/*
 * Static parameterless hooks raised when the bomb is solved or detonated.
 */
namespace Events
{
	public class BombEvents
	{
		public static BombSolvedEvent OnBombSolved;
		public static BombDetonatedEvent OnBombDetonated;

		public delegate void BombSolvedEvent();
		public delegate void BombDetonatedEvent();
	}
}

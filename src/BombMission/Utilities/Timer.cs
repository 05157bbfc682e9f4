namespace BombMission.Utilities
{
	/// <summary>
	/// Only named by an alias in the gas vent prototype, which never uses it.
	/// </summary>
	public class Timer
	{
	}
}

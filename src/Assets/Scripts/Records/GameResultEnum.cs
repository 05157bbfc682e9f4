namespace Assets.Scripts.Records
{
	/// <summary>
	/// How a round ended.
	/// </summary>
	public enum GameResultEnum
	{
		Defused,
		ExplodedDueToStrikes,
		ExplodedDueToTime
	}
}

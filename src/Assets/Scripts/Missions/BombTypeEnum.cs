namespace Assets.Scripts.Missions
{
    /// <summary>
    /// The casing the bomb generator builds a bomb in.
    /// </summary>
    public enum BombTypeEnum
    {
        Default
    }
}

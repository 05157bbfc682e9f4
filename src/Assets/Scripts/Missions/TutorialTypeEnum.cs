namespace Assets.Scripts.Missions
{
    /// <summary>
    /// Which tutorial a mission starts; None for every bomb mission.
    /// </summary>
    public enum TutorialTypeEnum
    {
        None,
        GameOverview,
        Controls
    }
}

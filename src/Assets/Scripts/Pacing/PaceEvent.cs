namespace Assets.Scripts.Pacing
{
    /// <summary>
    /// Moments of a round at which the room may do something to the players.
    /// </summary>
    public enum PaceEvent
    {
        /// <summary>The bomb timer has passed one minute left.</summary>
        OneMinuteLeft,

        /// <summary>Nothing has been solved or struck for a while and the team is ahead of the clock.</summary>
        Idle_DoingWell
    }
}

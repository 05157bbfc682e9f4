namespace Assets.Scripts.Platform
{
    /// <summary>
    /// Receives whether a save was written.
    /// </summary>
    public delegate void SaveComplete(bool success);
}

namespace Assets.Scripts.Platform
{
    /// <summary>
    /// Receives a loaded object, or default(T) with success false when the load failed.
    /// </summary>
    public delegate void LoadComplete<T>(T obj, bool success);
}

namespace Assets.Scripts.Input
{
    /// <summary>
    /// Mouse buttons, numbered as the engine's Input.GetMouseButton reads them.
    /// </summary>
    public enum MouseButtons
    {
        Left = 0,
        Right = 1,
        Middle = 2
    }
}

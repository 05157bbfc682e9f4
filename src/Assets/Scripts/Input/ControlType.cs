namespace Assets.Scripts.Input
{
    /// <summary>
    /// The control schemes the game knows. KTInputManager keeps one controls object per scheme the
    /// platform supports and routes input to the current one.
    /// </summary>
    public enum ControlType
    {
        Gamepad,
        Mouse,
        Gaze,
        ThreeDOF,
        Touch,
        Motion
    }
}

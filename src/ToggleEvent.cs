/// <summary>
/// Raised by a ToggleSwitch with its new state.
/// </summary>
public delegate void ToggleEvent(bool state);

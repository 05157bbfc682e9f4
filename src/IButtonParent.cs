/// <summary>
/// Owner of keypad buttons. Each button reports its press and release by its ButtonIndex.
/// </summary>
public interface IButtonParent
{
	/// <summary>
	/// True keeps the button held down (a correct, final press).
	/// </summary>
	bool ButtonDown(int index);

	bool ButtonUp(int index);

	/// <summary>
	/// While true the buttons ignore presses.
	/// </summary>
	bool IsLocked();
}

using Assets.Scripts.Missions;

/// <summary>
/// The keypad module. Only its kind is known here: no rules for it exist yet.
/// </summary>
public class KeypadComponent : BombComponent
{
	protected override void Awake()
	{
		base.Awake();
		ComponentType = ComponentTypeEnum.Keypad;
	}
}

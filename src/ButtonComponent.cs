using Assets.Scripts.Missions;

/// <summary>
/// The big button module. Only its kind is known here: no rules for it exist yet.
/// </summary>
public class ButtonComponent : BombComponent
{
	protected override void Awake()
	{
		base.Awake();
		ComponentType = ComponentTypeEnum.BigButton;
	}
}

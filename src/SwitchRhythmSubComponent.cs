/// <summary>
/// Switch piece that turns its Switch transform to the OnRotation Euler angles when interacted and
/// back to OffRotation on reset, starting at OffRotation from Awake.
/// </summary>
public class SwitchRhythmSubComponent : RhythmSubComponent
{
	public UnityEngine.Transform Switch;
	// Euler angles for each position
	public UnityEngine.Vector3 OnRotation;
	public UnityEngine.Vector3 OffRotation;

	public bool On {
		set{
			if (value)
			{
				Switch.localRotation = UnityEngine.Quaternion.Euler(OnRotation);
			}
			else
			{
				Switch.localRotation = UnityEngine.Quaternion.Euler(OffRotation);
			}
		}
	}

	protected virtual void Awake ()
	{
		On = false;
	}

	protected override void HandleInteraction ()
	{
		On = true;
	}

	protected override void HandleReset ()
	{
		On = false;
	}
}

using UnityEngine;

/// <summary>
/// Switch in the setup room, shown only with motion controls: it raises the player by
/// RaisedHeight while on, for players who play seated, and lowers them again when switched off.
/// </summary>
public class ElevatorSwitch : MonoBehaviour
{
	public ToggleSwitch Switch;
	public float RaisedHeight = 0.3f;

	protected bool isRaised;

	protected void Awake()
	{
		if (Switch != null)
		{
			Switch.OnToggle += OnToggle;
		}
	}

	protected void OnDestroy()
	{
		if (Switch != null)
		{
			Switch.OnToggle -= OnToggle;
		}
	}

	protected void OnToggle(bool state)
	{
		if (state == isRaised || SceneManager.Instance == null || SceneManager.Instance.PlayerController == null)
		{
			return;
		}
		isRaised = state;
		Transform player = SceneManager.Instance.PlayerController.transform;
		player.position += Vector3.up * (state ? RaisedHeight : -RaisedHeight);
	}
}

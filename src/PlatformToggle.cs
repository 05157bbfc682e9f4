/*
 * At Awake, removes or hides its GameObject from per-platform flags: DestroyOnWindows destroys the
 * object and takes precedence over DisableOnWindows, which only deactivates it.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class PlatformToggle : MonoBehaviour {

	public bool DisableOnAndroid;
	/// <summary>
	/// Lets a value saved under the old field name load here; the same old name also maps to the
	/// OSX and Linux flags, so one saved value fills all three.
	/// </summary>
	[FormerlySerializedAs("DisableOnStandalone")]
	public bool DisableOnWindows;
	[FormerlySerializedAs("DisableOnStandalone")]
	public bool DisableOnOSX;
	[FormerlySerializedAs("DisableOnStandalone")]
	public bool DisableOnLinux;
	public bool DisableOnPS4;
	public bool DisableOnSwitch;
	public bool DisableOnXBoxOne;

	public bool DestroyOnAndroid;
	[FormerlySerializedAs("DestroyOnStandalone")]
	public bool DestroyOnWindows;
	[FormerlySerializedAs("DestroyOnStandalone")]
	public bool DestroyOnOSX;
	[FormerlySerializedAs("DestroyOnStandalone")]
	public bool DestroyOnLinux;
	public bool DestroyOnPS4;
	public bool DestroyOnSwitch;
	public bool DestroyOnXBoxOne;

    // Use this for initialization
	protected void Awake() {
		if (DestroyOnWindows)
			Destroy(gameObject);
		else if (DisableOnWindows)
			gameObject.SetActive(false);
	}
}

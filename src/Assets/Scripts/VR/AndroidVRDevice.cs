/*
 * Device for Android headsets. It always reports a headset present, ignores recenter and mirror
 * requests, and reads mirroring from the XR device-view setting.
 */
using UnityEngine;
using UnityEngine.XR;

namespace Assets.Scripts.VR {
public class AndroidVRDevice : AbstractVRDevice{

	public override bool IsHMDPresent()
	{
		return true;
	}

	public override void RecenterGameCamera()
	{
	}

	public override float GetDeviceResetOrientationTime()
	{
		return 0.1f;
	}

	public override void SetMirrorDisplay(bool shouldMirror)
	{
	}

	public override bool IsMirrorDisplay()
	{
		return XRSettings.showDeviceView;
	}
}
}

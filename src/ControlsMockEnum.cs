/// <summary>
/// The control schemes that the dossier and poster mockups can show.
/// </summary>
public enum ControlsMockEnum
{
	PCGamepad,
	PCGamepadNonVR,
	PCMouse,
	PCMouseOSX,
	PCSteamVR,
	PCOculusTouch,
	PS4Gamepad,
	XboxOneGamepad,
	SwitchGamepad,
	AndroidSamsungGamepad,
	AndroidGaze,
	AndroidDaydream,
	AndroidOculusGo,
	AndroidGearVRThreeDOF,
}

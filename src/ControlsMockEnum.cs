/// <summary>
/// The platform and controller combinations the controls poster and the dossier controls page can
/// be shown for when making screenshots.
/// </summary>
public enum ControlsMockEnum
{
    AndroidGaze,
    AndroidGearVRThreeDOF,
    AndroidSamsungGamepad,
    AndroidDaydream,
    AndroidOculusGo,
    PCMouse,
    PCMouseOSX,
    PCGamepadNonVR,
    PCGamepad,
    PCOculusTouch,
    PCSteamVR,
    PS4Gamepad,
    SwitchGamepad,
    XboxOneGamepad
}

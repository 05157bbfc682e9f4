/*
 * Declares two native functions imported from the PS4Native library through platform invoke.
 */
using System;
using System.Runtime.InteropServices;

public class PS4Native
{
    [DllImport("PS4Native", EntryPoint = "SetSharePlayProhibitionModeControlOnly")]
    public static extern void SetSharePlayProhibitionModeControlOnly();

    [DllImport("PS4Native", EntryPoint ="IsHMDPresent")]
    public static extern Boolean IsHMDPresent();
}

// Stand-in for ClickedEventArgs and ClickedEventHandler (SteamVR plug-in): what a tracked controller's click events carry.
public struct ClickedEventArgs
{
    public uint controllerIndex;
    public uint flags;
}

public delegate void ClickedEventHandler(object sender, ClickedEventArgs e);

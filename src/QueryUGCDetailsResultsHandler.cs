using Assets.Scripts.Mods;
using Steamworks;

/// <summary>
/// Answer to a details request for one Workshop item; modInfo is null when the request failed.
/// </summary>
public delegate void QueryUGCDetailsResultsHandler(EResult result, ModInfo modInfo);

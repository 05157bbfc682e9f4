using Assets.Scripts.Mods;
using Steamworks;

/// <summary>
/// Answer of one item details worker: its result, the ModInfo it built (null on failure) and the
/// index of the item within the query page, so that the caller can restore the page order.
/// </summary>
public delegate void RequestCompleteHandler(EResult result, ModInfo modInfo, uint index);

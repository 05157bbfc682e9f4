using System.Collections.Generic;
using Assets.Scripts.Mods;
using Steamworks;

/// <summary>
/// Answer to one page of an app-wide Workshop query: every result code seen (the page's own when it
/// failed, one per item otherwise), the number of matching items across all pages, and the items of
/// the page in query order.
/// </summary>
public delegate void QueryAllUGCResultsHandler(List<EResult> results, uint totalMatchingResults, List<ModInfo> modInfos);

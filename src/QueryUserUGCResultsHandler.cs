using System.Collections.Generic;
using Assets.Scripts.Mods;
using Steamworks;

/// <summary>
/// Answer to one page of a query on the user's own Workshop lists (such as favourites), shaped like
/// QueryAllUGCResultsHandler.
/// </summary>
public delegate void QueryUserUGCResultsHandler(List<EResult> results, uint totalMatchingResults, List<ModInfo> modInfos);

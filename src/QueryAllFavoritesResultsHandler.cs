using System.Collections.Generic;
using Steamworks;

/// <summary>
/// Answer to the favourites query: the last result code and the IDs of every favourited item.
/// </summary>
public delegate void QueryAllFavoritesResultsHandler(EResult result, List<PublishedFileId_t> favorites);

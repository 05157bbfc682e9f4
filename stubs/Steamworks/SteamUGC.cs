// Stand-in for Steamworks.SteamUGC (Steam Workshop client API): queries, subscriptions, favourites and votes over the workshop store.
using System;
using System.Collections.Generic;
using System.IO;

namespace Steamworks
{
    public static class SteamUGC
    {
        private const int ResultsPerPage = 50;

        private sealed class Query
        {
            public bool IsUserList;
            public PublishedFileId_t[] Ids;
            public EUGCQuery QueryType;
            public EUGCMatchingUGCType MatchingType;
            public AccountID_t Account;
            public EUserUGCList List;
            public EUserUGCListSortOrder SortOrder;
            public uint Page;
            public List<string> RequiredTags = new List<string>();
            public bool MatchAnyTag;
            public bool ReturnChildren;
            public List<SteamUGCDetails_t> Results;
            public List<List<ulong>> Children;
            public List<string> PreviewURLs;
        }

        private static readonly Dictionary<ulong, Query> queries = new Dictionary<ulong, Query>();
        private static ulong nextQuery = 1;

        /// <summary>
        /// Both app ids are ignored, so every item in the store can match, whereas Steam limits a
        /// query to the given apps' items.
        /// </summary>
        public static UGCQueryHandle_t CreateQueryAllUGCRequest(EUGCQuery eQueryType, EUGCMatchingUGCType eMatchingeMatchingUGCTypeFileType,
            AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage)
        {
            return AddQuery(new Query { QueryType = eQueryType, MatchingType = eMatchingeMatchingUGCTypeFileType, Page = unPage });
        }

        /// <summary>
        /// As in the all-items query, the creator and consumer app ids play no part here.
        /// </summary>
        public static UGCQueryHandle_t CreateQueryUserUGCRequest(AccountID_t unAccountID, EUserUGCList eListType, EUGCMatchingUGCType eMatchingUGCType,
            EUserUGCListSortOrder eSortOrder, AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage)
        {
            return AddQuery(new Query
            {
                IsUserList = true,
                Account = unAccountID,
                List = eListType,
                MatchingType = eMatchingUGCType,
                SortOrder = eSortOrder,
                Page = unPage
            });
        }

        public static UGCQueryHandle_t CreateQueryUGCDetailsRequest(PublishedFileId_t[] pvecPublishedFileID, uint unNumPublishedFileIDs)
        {
            PublishedFileId_t[] ids = new PublishedFileId_t[Math.Min(unNumPublishedFileIDs, (uint)pvecPublishedFileID.Length)];
            Array.Copy(pvecPublishedFileID, ids, ids.Length);
            return AddQuery(new Query { Ids = ids });
        }

        public static bool AddRequiredTag(UGCQueryHandle_t handle, string pTagName)
        {
            Query query = GetQuery(handle);
            if (query == null)
            {
                return false;
            }
            query.RequiredTags.Add(pTagName);
            return true;
        }

        public static bool SetMatchAnyTag(UGCQueryHandle_t handle, bool bMatchAnyTag)
        {
            Query query = GetQuery(handle);
            if (query == null)
            {
                return false;
            }
            query.MatchAnyTag = bMatchAnyTag;
            return true;
        }

        public static bool SetReturnChildren(UGCQueryHandle_t handle, bool bReturnChildren)
        {
            Query query = GetQuery(handle);
            if (query == null)
            {
                return false;
            }
            query.ReturnChildren = bReturnChildren;
            return true;
        }

        /// <summary>Descriptions are always returned whole.</summary>
        public static bool SetReturnLongDescription(UGCQueryHandle_t handle, bool bReturnLongDescription)
        {
            return GetQuery(handle) != null;
        }

        /// <summary>
        /// Runs the query over the store now; SteamUGCQueryCompleted_t arrives with a later SteamAPI.RunCallbacks.
        /// </summary>
        public static SteamAPICall_t SendQueryUGCRequest(UGCQueryHandle_t handle)
        {
            Query query = GetQuery(handle);
            if (query == null)
            {
                return SteamAPICall_t.Invalid;
            }
            WorkshopStore.State state = WorkshopStore.LoadState();
            query.Results = new List<SteamUGCDetails_t>();
            query.Children = new List<List<ulong>>();
            query.PreviewURLs = new List<string>();
            uint total;
            if (query.Ids != null)
            {
                foreach (PublishedFileId_t id in query.Ids)
                {
                    AddResult(query, id, WorkshopStore.Find(id.m_PublishedFileId), state);
                }
                total = (uint)query.Ids.Length;
            }
            else
            {
                List<WorkshopStore.Item> matches = FindMatches(query, state);
                total = (uint)matches.Count;
                int first = (int)Math.Max(query.Page, 1) - 1;
                for (int i = first * ResultsPerPage; i < matches.Count && i < (first + 1) * ResultsPerPage; i++)
                {
                    AddResult(query, new PublishedFileId_t(matches[i].Id), matches[i], state);
                }
            }
            return CallbackQueue.QueueCallResult(new SteamUGCQueryCompleted_t
            {
                m_handle = handle,
                m_eResult = EResult.k_EResultOK,
                m_unNumResultsReturned = (uint)query.Results.Count,
                m_unTotalMatchingResults = total
            });
        }

        public static bool ReleaseQueryUGCRequest(UGCQueryHandle_t handle)
        {
            SteamAPI.TestIfAvailableClient();
            return queries.Remove(handle.m_UGCQueryHandle);
        }

        public static bool GetQueryUGCResult(UGCQueryHandle_t handle, uint index, out SteamUGCDetails_t pDetails)
        {
            Query query = GetSentQuery(handle, index);
            pDetails = query == null ? default(SteamUGCDetails_t) : query.Results[(int)index];
            return query != null;
        }

        /// <summary>Needs SetReturnChildren(true) on the query.</summary>
        public static bool GetQueryUGCChildren(UGCQueryHandle_t handle, uint index, PublishedFileId_t[] pvecPublishedFileID, uint cMaxEntries)
        {
            Query query = GetSentQuery(handle, index);
            if (query == null || !query.ReturnChildren)
            {
                return false;
            }
            List<ulong> children = query.Children[(int)index];
            for (int i = 0; i < children.Count && i < cMaxEntries && i < pvecPublishedFileID.Length; i++)
            {
                pvecPublishedFileID[i] = new PublishedFileId_t(children[i]);
            }
            return true;
        }

        /// <summary>A file:// URL of the item's preview image, or empty when it has none.</summary>
        public static bool GetQueryUGCPreviewURL(UGCQueryHandle_t handle, uint index, out string pchURL, uint cchURLSize)
        {
            // cchURLSize is ignored, so the URL is never cut to that length. A failed lookup gives
            // an empty string, whereas Steamworks.NET gives null.
            Query query = GetSentQuery(handle, index);
            pchURL = query == null ? string.Empty : query.PreviewURLs[(int)index];
            return query != null;
        }

        public static uint GetNumSubscribedItems()
        {
            SteamAPI.TestIfAvailableClient();
            return (uint)WorkshopStore.LoadState().Subscribed.Count;
        }

        public static uint GetSubscribedItems(PublishedFileId_t[] pvecPublishedFileID, uint cMaxEntries)
        {
            SteamAPI.TestIfAvailableClient();
            List<ulong> subscribed = WorkshopStore.LoadState().Subscribed;
            uint count = 0;
            for (int i = 0; i < subscribed.Count && count < cMaxEntries && count < pvecPublishedFileID.Length; i++)
            {
                pvecPublishedFileID[count++] = new PublishedFileId_t(subscribed[i]);
            }
            return count;
        }

        /// <summary>Subscribed, and installed when its folder content/<id>/ exists; nothing ever downloads.</summary>
        public static uint GetItemState(PublishedFileId_t nPublishedFileID)
        {
            SteamAPI.TestIfAvailableClient();
            if (!WorkshopStore.LoadState().Subscribed.Contains(nPublishedFileID.m_PublishedFileId))
            {
                return (uint)EItemState.k_EItemStateNone;
            }
            WorkshopStore.Item item = WorkshopStore.Find(nPublishedFileID.m_PublishedFileId);
            EItemState state = EItemState.k_EItemStateSubscribed;
            if (item != null && item.IsInstalled)
            {
                state |= EItemState.k_EItemStateInstalled;
            }
            return (uint)state;
        }

        /// <summary>An installed item's content folder, its size and its last update.</summary>
        public static bool GetItemInstallInfo(PublishedFileId_t nPublishedFileID, out ulong punSizeOnDisk, out string pchFolder, uint cchFolderSize, out uint punTimeStamp)
        {
            // cchFolderSize is ignored, and an item that is not installed gives an empty folder,
            // whereas Steamworks.NET cuts the folder to that size and gives null on failure.
            bool installed = (GetItemState(nPublishedFileID) & (uint)EItemState.k_EItemStateInstalled) != 0;
            WorkshopStore.Item item = installed ? WorkshopStore.Find(nPublishedFileID.m_PublishedFileId) : null;
            punSizeOnDisk = item == null ? 0 : (ulong)WorkshopStore.ContentSize(item);
            pchFolder = item == null ? string.Empty : item.ContentFolder;
            punTimeStamp = item == null ? 0 : item.TimeUpdated;
            return item != null;
        }

        /// <summary>For an installed item both counts are its content size; otherwise there is no download.</summary>
        public static bool GetItemDownloadInfo(PublishedFileId_t nPublishedFileID, out ulong punBytesDownloaded, out ulong punBytesTotal)
        {
            bool installed = (GetItemState(nPublishedFileID) & (uint)EItemState.k_EItemStateInstalled) != 0;
            punBytesTotal = installed ? (ulong)WorkshopStore.ContentSize(WorkshopStore.Find(nPublishedFileID.m_PublishedFileId)) : 0;
            punBytesDownloaded = punBytesTotal;
            return installed;
        }

        /// <summary>A newly subscribed item that has content also raises ItemInstalled_t.</summary>
        public static SteamAPICall_t SubscribeItem(PublishedFileId_t nPublishedFileID)
        {
            SteamAPI.TestIfAvailableClient();
            WorkshopStore.Item item = WorkshopStore.Find(nPublishedFileID.m_PublishedFileId);
            bool installed = false;
            if (item != null)
            {
                WorkshopStore.State state = WorkshopStore.LoadState();
                if (!state.Subscribed.Contains(item.Id))
                {
                    state.Subscribed.Add(item.Id);
                    WorkshopStore.SaveState(state);
                    installed = item.IsInstalled;
                }
            }
            SteamAPICall_t call = CallbackQueue.QueueCallResult(new RemoteStorageSubscribePublishedFileResult_t
            {
                m_eResult = item != null ? EResult.k_EResultOK : EResult.k_EResultFileNotFound,
                m_nPublishedFileId = nPublishedFileID
            });
            if (installed)
            {
                CallbackQueue.QueueCallback(new ItemInstalled_t { m_unAppID = SteamUtils.GetAppID(), m_nPublishedFileId = nPublishedFileID });
            }
            return call;
        }

        public static SteamAPICall_t UnsubscribeItem(PublishedFileId_t nPublishedFileID)
        {
            SteamAPI.TestIfAvailableClient();
            EResult result = RemoveFromList(nPublishedFileID, state => state.Subscribed);
            return CallbackQueue.QueueCallResult(new RemoteStorageUnsubscribePublishedFileResult_t { m_eResult = result, m_nPublishedFileId = nPublishedFileID });
        }

        public static SteamAPICall_t AddItemToFavorites(AppId_t nAppId, PublishedFileId_t nPublishedFileID)
        {
            SteamAPI.TestIfAvailableClient();
            EResult result = EResult.k_EResultFileNotFound;
            if (WorkshopStore.Find(nPublishedFileID.m_PublishedFileId) != null)
            {
                result = EResult.k_EResultOK;
                WorkshopStore.State state = WorkshopStore.LoadState();
                if (!state.Favorites.Contains(nPublishedFileID.m_PublishedFileId))
                {
                    state.Favorites.Add(nPublishedFileID.m_PublishedFileId);
                    WorkshopStore.SaveState(state);
                }
            }
            return CallbackQueue.QueueCallResult(new UserFavoriteItemsListChanged_t { m_nPublishedFileId = nPublishedFileID, m_eResult = result, m_bWasAddRequest = true });
        }

        public static SteamAPICall_t RemoveItemFromFavorites(AppId_t nAppId, PublishedFileId_t nPublishedFileID)
        {
            SteamAPI.TestIfAvailableClient();
            EResult result = RemoveFromList(nPublishedFileID, state => state.Favorites);
            return CallbackQueue.QueueCallResult(new UserFavoriteItemsListChanged_t { m_nPublishedFileId = nPublishedFileID, m_eResult = result, m_bWasAddRequest = false });
        }

        public static SteamAPICall_t SetUserItemVote(PublishedFileId_t nPublishedFileID, bool bVoteUp)
        {
            SteamAPI.TestIfAvailableClient();
            EResult result = EResult.k_EResultFileNotFound;
            if (WorkshopStore.Find(nPublishedFileID.m_PublishedFileId) != null)
            {
                result = EResult.k_EResultOK;
                WorkshopStore.State state = WorkshopStore.LoadState();
                state.Votes[nPublishedFileID.m_PublishedFileId] = bVoteUp;
                WorkshopStore.SaveState(state);
            }
            return CallbackQueue.QueueCallResult(new SetUserItemVoteResult_t { m_nPublishedFileId = nPublishedFileID, m_eResult = result, m_bVoteUp = bVoteUp });
        }

        public static SteamAPICall_t GetUserItemVote(PublishedFileId_t nPublishedFileID)
        {
            SteamAPI.TestIfAvailableClient();
            GetUserItemVoteResult_t vote = new GetUserItemVoteResult_t { m_nPublishedFileId = nPublishedFileID, m_eResult = EResult.k_EResultFileNotFound };
            if (WorkshopStore.Find(nPublishedFileID.m_PublishedFileId) != null)
            {
                bool up;
                bool voted = WorkshopStore.LoadState().Votes.TryGetValue(nPublishedFileID.m_PublishedFileId, out up);
                vote.m_eResult = EResult.k_EResultOK;
                // m_bVoteSkipped is never set and stays false, whereas Steam reports when the user
                // skipped the item.
                vote.m_bVotedUp = voted && up;
                vote.m_bVotedDown = voted && !up;
            }
            return CallbackQueue.QueueCallResult(vote);
        }

        private static UGCQueryHandle_t AddQuery(Query query)
        {
            SteamAPI.TestIfAvailableClient();
            ulong handle = nextQuery++;
            queries[handle] = query;
            return new UGCQueryHandle_t(handle);
        }

        private static Query GetQuery(UGCQueryHandle_t handle)
        {
            SteamAPI.TestIfAvailableClient();
            Query query;
            return queries.TryGetValue(handle.m_UGCQueryHandle, out query) ? query : null;
        }

        private static Query GetSentQuery(UGCQueryHandle_t handle, uint index)
        {
            Query query = GetQuery(handle);
            return query != null && query.Results != null && index < query.Results.Count ? query : null;
        }

        /// <summary>Removes the id from a list of the user's; an id in no list and not in the store is not found.</summary>
        private static EResult RemoveFromList(PublishedFileId_t id, Func<WorkshopStore.State, List<ulong>> list)
        {
            WorkshopStore.State state = WorkshopStore.LoadState();
            if (list(state).Remove(id.m_PublishedFileId))
            {
                WorkshopStore.SaveState(state);
                return EResult.k_EResultOK;
            }
            return WorkshopStore.Find(id.m_PublishedFileId) != null ? EResult.k_EResultOK : EResult.k_EResultFileNotFound;
        }

        /// <summary>
        /// The store's items (or the user's list) that match the type and the required tags (all of them, or any with
        /// match-any), in the query's order.
        /// </summary>
        private static List<WorkshopStore.Item> FindMatches(Query query, WorkshopStore.State state)
        {
            List<WorkshopStore.Item> items = WorkshopStore.LoadItems();
            List<ulong> listOrder = null;
            if (query.IsUserList)
            {
                bool localUser = query.Account == SteamUser.GetSteamID().GetAccountID();
                if (query.List == EUserUGCList.k_EUserUGCList_Subscribed)
                {
                    // Another account's subscribed or favourited list is always empty here.
                    listOrder = localUser ? state.Subscribed : new List<ulong>();
                }
                else if (query.List == EUserUGCList.k_EUserUGCList_Favorited)
                {
                    listOrder = localUser ? state.Favorites : new List<ulong>();
                }
                // Any list other than subscribed or favourited, including the voted-on lists,
                // falls back to the items the account owns, as Steam's published list does.
                List<ulong> members = listOrder;
                items = items.FindAll(item => members != null ? members.Contains(item.Id) : new CSteamID(item.Owner).GetAccountID() == query.Account);
            }
            items = items.FindAll(item => MatchesType(item, query.MatchingType) && MatchesTags(item, query));

            Comparison<WorkshopStore.Item> order;
            EUserUGCListSortOrder sort = query.SortOrder;
            if (query.IsUserList && sort == EUserUGCListSortOrder.k_EUserUGCListSortOrder_SubscriptionDateDesc && listOrder != null)
            {
                order = (a, b) => listOrder.IndexOf(b.Id).CompareTo(listOrder.IndexOf(a.Id));
            }
            else if (query.IsUserList ? sort == EUserUGCListSortOrder.k_EUserUGCListSortOrder_VoteScoreDesc : query.QueryType == EUGCQuery.k_EUGCQuery_RankedByVote)
            {
                order = (a, b) => Score(b, state).CompareTo(Score(a, state));
            }
            else if (query.IsUserList && sort == EUserUGCListSortOrder.k_EUserUGCListSortOrder_LastUpdatedDesc)
            {
                order = (a, b) => b.TimeUpdated.CompareTo(a.TimeUpdated);
            }
            else
            {
                order = (a, b) => b.TimeCreated.CompareTo(a.TimeCreated);
            }
            items.Sort((a, b) =>
            {
                int result = order(a, b);
                return result != 0 ? result : a.Id.CompareTo(b.Id);
            });
            return items;
        }

        private static long Score(WorkshopStore.Item item, WorkshopStore.State state)
        {
            return (long)WorkshopStore.VotesUp(item, state) - WorkshopStore.VotesDown(item, state);
        }

        private static bool MatchesType(WorkshopStore.Item item, EUGCMatchingUGCType type)
        {
            switch (type)
            {
                case EUGCMatchingUGCType.k_EUGCMatchingUGCType_Items:
                    return !item.Collection;
                case EUGCMatchingUGCType.k_EUGCMatchingUGCType_Collections:
                    return item.Collection;
                default:
                    return true;
            }
        }

        private static bool MatchesTags(WorkshopStore.Item item, Query query)
        {
            if (query.RequiredTags.Count == 0)
            {
                return true;
            }
            foreach (string tag in query.RequiredTags)
            {
                bool has = item.Tags.Exists(t => string.Equals(t, tag, StringComparison.OrdinalIgnoreCase));
                if (has && query.MatchAnyTag)
                {
                    return true;
                }
                if (!has && !query.MatchAnyTag)
                {
                    return false;
                }
            }
            return !query.MatchAnyTag;
        }

        private static void AddResult(Query query, PublishedFileId_t id, WorkshopStore.Item item, WorkshopStore.State state)
        {
            if (item == null)
            {
                query.Results.Add(new SteamUGCDetails_t { m_nPublishedFileId = id, m_eResult = EResult.k_EResultFileNotFound });
                query.Children.Add(new List<ulong>());
                query.PreviewURLs.Add(string.Empty);
                return;
            }
            uint up = WorkshopStore.VotesUp(item, state);
            uint down = WorkshopStore.VotesDown(item, state);
            string preview = string.IsNullOrEmpty(item.Preview) ? null : Path.Combine(item.Folder, item.Preview);
            bool hasPreview = preview != null && File.Exists(preview);
            query.Results.Add(new SteamUGCDetails_t
            {
                m_nPublishedFileId = id,
                m_eResult = EResult.k_EResultOK,
                m_eFileType = item.Collection ? EWorkshopFileType.k_EWorkshopFileTypeCollection : EWorkshopFileType.k_EWorkshopFileTypeCommunity,
                m_rgchTitle = item.Title ?? string.Empty,
                m_rgchDescription = item.Description ?? string.Empty,
                m_ulSteamIDOwner = item.Owner,
                m_rtimeCreated = item.TimeCreated,
                m_rtimeUpdated = item.TimeUpdated,
                m_rgchTags = string.Join(",", item.Tags),
                m_hFile = new UGCHandle_t(item.Id),
                m_hPreviewFile = new UGCHandle_t(hasPreview ? item.Id : 0),
                m_pchFileName = string.Empty,
                m_nFileSize = WorkshopStore.ContentSize(item),
                m_nPreviewFileSize = hasPreview ? (int)new FileInfo(preview).Length : 0,
                m_rgchURL = string.Empty,
                m_unVotesUp = up,
                m_unVotesDown = down,
                m_flScore = up + down == 0 ? 0f : (float)up / (up + down),
                m_unNumChildren = (uint)item.Children.Count
            });
            query.Children.Add(item.Children);
            query.PreviewURLs.Add(hasPreview ? new Uri(Path.GetFullPath(preview)).AbsoluteUri : string.Empty);
        }
    }
}

// Stand-in for the Steamworks.NET enums the game uses (EResult, EItemState, EUGCQuery, EUGCMatchingUGCType, EUserUGCList, EUserUGCListSortOrder, EWorkshopFileType).
using System;

namespace Steamworks
{
    public enum EResult
    {
        k_EResultNone = 0,
        k_EResultOK = 1,
        k_EResultFail = 2,
        k_EResultFileNotFound = 9,
        k_EResultAccessDenied = 15
    }

    /// <summary>
    /// Steamworks.NET's legacy-item and needs-update flags are absent here, so they are never
    /// reported.
    /// </summary>
    [Flags]
    public enum EItemState
    {
        k_EItemStateNone = 0,
        k_EItemStateSubscribed = 1,
        k_EItemStateInstalled = 4,
        k_EItemStateDownloading = 16,
        k_EItemStateDownloadPending = 32
    }

    public enum EUGCQuery
    {
        k_EUGCQuery_RankedByVote = 0,
        k_EUGCQuery_RankedByPublicationDate = 1
    }

    public enum EUGCMatchingUGCType
    {
        k_EUGCMatchingUGCType_Items = 0,
        k_EUGCMatchingUGCType_Collections = 3,
        k_EUGCMatchingUGCType_All = -1
    }

    public enum EUserUGCList
    {
        k_EUserUGCList_Published = 0,
        k_EUserUGCList_Favorited = 5,
        k_EUserUGCList_Subscribed = 6
    }

    public enum EUserUGCListSortOrder
    {
        k_EUserUGCListSortOrder_CreationOrderDesc = 0,
        k_EUserUGCListSortOrder_LastUpdatedDesc = 3,
        k_EUserUGCListSortOrder_SubscriptionDateDesc = 4,
        k_EUserUGCListSortOrder_VoteScoreDesc = 5
    }

    public enum EWorkshopFileType
    {
        k_EWorkshopFileTypeCommunity = 0,
        k_EWorkshopFileTypeCollection = 2
    }
}

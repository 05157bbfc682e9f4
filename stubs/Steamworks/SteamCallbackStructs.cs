// Stand-in for the Steamworks.NET result structs the game reads (SteamUGCDetails_t and the *_t call results and callbacks).
namespace Steamworks
{
    /// <summary>
    /// Several fields of Steamworks.NET's struct are absent here, such as the visibility, ban and
    /// app id fields.
    /// </summary>
    public struct SteamUGCDetails_t
    {
        public PublishedFileId_t m_nPublishedFileId;
        public EResult m_eResult;
        public EWorkshopFileType m_eFileType;
        public string m_rgchTitle;
        public string m_rgchDescription;
        public ulong m_ulSteamIDOwner;
        public uint m_rtimeCreated;
        public uint m_rtimeUpdated;
        public string m_rgchTags;
        public UGCHandle_t m_hFile;
        public UGCHandle_t m_hPreviewFile;
        public string m_pchFileName;
        public int m_nFileSize;
        public int m_nPreviewFileSize;
        public string m_rgchURL;
        public uint m_unVotesUp;
        public uint m_unVotesDown;
        public float m_flScore;
        public uint m_unNumChildren;
    }

    public struct SteamUGCQueryCompleted_t
    {
        public UGCQueryHandle_t m_handle;
        public EResult m_eResult;
        public uint m_unNumResultsReturned;
        public uint m_unTotalMatchingResults;
    }

    public struct RemoteStorageSubscribePublishedFileResult_t
    {
        public EResult m_eResult;
        public PublishedFileId_t m_nPublishedFileId;
    }

    public struct RemoteStorageUnsubscribePublishedFileResult_t
    {
        public EResult m_eResult;
        public PublishedFileId_t m_nPublishedFileId;
    }

    public struct SetUserItemVoteResult_t
    {
        public PublishedFileId_t m_nPublishedFileId;
        public EResult m_eResult;
        public bool m_bVoteUp;
    }

    public struct GetUserItemVoteResult_t
    {
        public PublishedFileId_t m_nPublishedFileId;
        public EResult m_eResult;
        public bool m_bVotedUp;
        public bool m_bVotedDown;
        public bool m_bVoteSkipped;
    }

    public struct UserFavoriteItemsListChanged_t
    {
        public PublishedFileId_t m_nPublishedFileId;
        public EResult m_eResult;
        public bool m_bWasAddRequest;
    }

    public struct ItemInstalled_t
    {
        public AppId_t m_unAppID;
        public PublishedFileId_t m_nPublishedFileId;
    }
}

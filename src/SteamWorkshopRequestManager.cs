/*
 * Acts as a scene-wide front for Steam Workshop work: it keeps a ModInfo cache keyed by file ID, a
 * favorites list and a preview-texture cache, and exposes the instance through the static
 * Instance. Most operations create a one-off request component on a new GameObject, attach the
 * caller's callback and start it; those requests report back through the callback. PopulateCache
 * fills the caches at startup by fetching details for every subscribed item first and then the
 * favorites list. Preview images are downloaded, checked, sometimes recompressed, and cached, with
 * texture work limited to one step per frame through a flag that LateUpdate clears.
 */
using Steamworks;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using log4net;
using Assets.Scripts.Mods.Screens;
using Assets.Scripts.Mods;

public class SteamWorkshopRequestManager : MonoBehaviour
{
    protected static ILog logger = LogManager.GetLogger( typeof(SteamWorkshopRequestManager) );

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null while no manager exists.
	/// </summary>
	public static SteamWorkshopRequestManager Instance;

    /// <summary>
    /// Plain list of favorited file IDs; AddFavorite avoids duplicates, while PopulateFavoritesList
    /// appends without checking.
    /// </summary>
    protected List<PublishedFileId_t> favorites;

    /// <summary>
    /// Holds either a downloaded texture or the placeholder texture for failures, so a failed image
    /// is not retried.
    /// </summary>
    protected Dictionary<PublishedFileId_t, Texture2D> previewTextureCache;

    public Dictionary<PublishedFileId_t, ModInfo> ModInfoCache { get; protected set; }

    protected Callback<ItemInstalled_t> onItemInstalledHandler;

    /// <summary>
    /// Shared by both stages of PopulateCacheRoutine and replaced at the start of each run.
    /// </summary>
    protected List<EResult> populateCacheResults;

    /// <summary>
    /// Allows one texture request or texture operation per frame across all DownloadImage
    /// coroutines; LateUpdate resets it at the end of each frame.
    /// </summary>
    protected bool madeTextureRequestThisFrame;

    public void Awake()
    {
        ModInfoCache = new Dictionary<PublishedFileId_t, ModInfo>();
        previewTextureCache = new Dictionary<PublishedFileId_t, Texture2D>();
        favorites = new List<PublishedFileId_t>();
        onItemInstalledHandler = Callback<ItemInstalled_t>.Create( OnItemInstalled );
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;

        previewTextureCache.Clear();
    }

    protected void LateUpdate()
    {
        madeTextureRequestThisFrame = false;
    }

    protected void OnItemInstalled( ItemInstalled_t result ){
        logger.InfoFormat( @"Installation of item {0} complete!", result.m_nPublishedFileId );
    }

    /// <summary>
    /// Inserts or overwrites the entry for fileID.
    /// </summary>
    public void UpdateModInfoCache( PublishedFileId_t fileID, ModInfo modInfo )
    {
        if( !ModInfoCache.ContainsKey( fileID ) )
        {
            ModInfoCache.Add( fileID, modInfo );
        }
        else
        {
            ModInfoCache[ fileID ] = modInfo;
        }
    }

    /// <summary>
    /// Returns null when the ID is not cached.
    /// </summary>
    public ModInfo GetCachedModInfo( ulong fileID )
    {
        ModInfo retVal = null;
        ModInfoCache.TryGetValue( new PublishedFileId_t( fileID ), out retVal );
        return retVal;
    }

    public void PopulateCache( System.Action<List<EResult>> onComplete )
    {
        this.StartCoroutine( this.PopulateCacheRoutine( onComplete ) );
    }

    /// <summary>
    /// The stages run in sequence: subscribed item details first, then favorites, with both stages'
    /// results collected in one list.
    /// </summary>
    protected IEnumerator PopulateCacheRoutine( System.Action<List<EResult>> onComplete )
    {
        populateCacheResults = new List<EResult>();

        yield return this.PopulateModInfoCache();

        yield return this.PopulateFavoritesList();

        if( onComplete != null )
        {
            onComplete( populateCacheResults );
        }
    }

    protected IEnumerator PopulateFavoritesList()
    {
        logger.InfoFormat("Getting all favorited items...");
        bool gotFavorites = false;

        // The callback is expected to fire later; gotFavorites lets the coroutine wait for it.
        this.QueryAllFavorites
        (
            delegate( EResult result, List<PublishedFileId_t> results )
            {
                // Favorites are added only on OK, but the result is recorded in either case.
                if( result == EResult.k_EResultOK )
                {
                    this.favorites.AddRange( results );
                }
                populateCacheResults.Add( result );
                gotFavorites = true;
            }
        );

        yield return new WaitUntil
        (
            delegate()
            {
                return gotFavorites;
            }
        );

        logger.InfoFormat( @"Got list of favorites ({0} items/collections)", favorites.Count );
    }

    protected IEnumerator PopulateModInfoCache()
    {
        logger.InfoFormat( @"Populating ModInfo cache for subscribed items..." );
        // Fills an array sized to the subscription count; with zero subscriptions the wait below
        // ends at once.
        var numSubscribedItems = SteamUGC.GetNumSubscribedItems();
        var subscribedItems = new PublishedFileId_t[ numSubscribedItems ];
        SteamUGC.GetSubscribedItems( subscribedItems, numSubscribedItems );
        int numOutstandingRequests = subscribedItems.Length;

        for( int i = 0; i < subscribedItems.Length; ++i )
        {
            var publishedFileID = subscribedItems[ i ];
            // Cache hits call back synchronously, so the count can drop inside this loop before
            // any waiting happens.
            RequestModDetails( publishedFileID, delegate ( EResult result, ModInfo modInfo )
            {
                // Every reply lowers the count, success or not, so one failed lookup does not
                // stall the wait.
                --numOutstandingRequests;
                populateCacheResults.Add( result );
            } );
        }

        yield return new WaitUntil
        (
            delegate ()
            {
                return numOutstandingRequests == 0;
            }
        );
        logger.InfoFormat( @"Got all ModInfo details for subscribed items ({0} items)", ModInfoCache.Count );
    }

    /// <summary>
    /// Removes the cached entry so the next RequestModDetails fetches it again.
    /// </summary>
    public void InvalidateCache( PublishedFileId_t fileID )
    {
        ModInfoCache.Remove( fileID );
    }

    public void RequestModDetails( ulong fileID, QueryUGCDetailsResultsHandler onRequestComplete )
    {
        RequestModDetails( new PublishedFileId_t( fileID ), onRequestComplete );
    }

    public void RequestModDetails( PublishedFileId_t fileID, QueryUGCDetailsResultsHandler onRequestComplete )
    {
        // Cache miss: starts a details request whose callback gets the result; on a hit the
        // callback runs immediately with OK and the cached value.
        if( !ModInfoCache.ContainsKey( fileID ) )
        {
            var request = new GameObject( "request_details_" + fileID.ToString() ).AddComponent<SteamWorkshopQueryUGCDetailsRequest>();
            request.OnRequestComplete += onRequestComplete;
            StartCoroutine( request.GetModInfo( fileID ) );
        }
        else
        {
            if( onRequestComplete != null )
            {
                onRequestComplete( EResult.k_EResultOK, ModInfoCache[ fileID ] );
            }
        }
    }

    /// <summary>
    /// Returns the request's GameObject; the request destroys it on completion.
    /// </summary>
    public GameObject QueryAllUGC( EUGCQuery queryType, EUGCMatchingUGCType matchingType, List<string> requiredTags, uint startingEntryIndex, 
        QueryAllUGCResultsHandler onRequestComplete )
    {
        var request = new GameObject( "request_all_" ).AddComponent<SteamWorkshopQueryAllUGCRequest>();
        request.OnRequestComplete += onRequestComplete;
        request.QueryAll( queryType, matchingType, requiredTags, startingEntryIndex );
        return request.gameObject;
    }

    public GameObject QueryUserUGC( EUserUGCList listType, EUGCMatchingUGCType matchingType, EUserUGCListSortOrder sortOrder, List<string> requiredTags, 
        uint startingEntryIndex, QueryUserUGCResultsHandler onRequestComplete )
    {
        // The request starts its own coroutine; this manager only wires the callback.
        var request = new GameObject( "request_user_" ).AddComponent<SteamWorkshopQueryUserUGCRequest>();
        request.OnRequestComplete += onRequestComplete;
        request.QueryUserUGC( listType, matchingType, sortOrder, requiredTags, startingEntryIndex );
        return request.gameObject;
    }

    public void QueryAllFavorites( QueryAllFavoritesResultsHandler onRequestComplete )
    {
        var request = new GameObject( "request_allfavorites" ).AddComponent<SteamWorkshopQueryAllFavoritesRequest>();
        request.OnRequestComplete += onRequestComplete;
        // Unlike the other queries, this coroutine runs on the manager rather than on the request
        // component.
        StartCoroutine( request.QueryAllFavorites() );
    }

    public void SubscribeToItem( PublishedFileId_t fileID, System.Action<EResult> onRequestComplete )
    {
        var request = new GameObject( "request_subscribe_" + fileID ).AddComponent<SteamWorkshopItemSubscribeRequest>();
        request.OnRequestComplete += onRequestComplete;
        request.SendSubscribeRequest( fileID );
    }

    public void UnsubscribeFromItem( PublishedFileId_t fileID, System.Action<EResult> onRequestComplete )
    {
        var request = new GameObject( "request_unsubscribe_" + fileID ).AddComponent<SteamWorkshopItemUnsubscribeRequest>();
        request.OnRequestComplete += onRequestComplete;
        request.SendUnsubscribeRequest( fileID );
    }

    public void VoteItem( PublishedFileId_t fileID, bool voteUp, System.Action<EResult, bool> onRequestComplete )
    {
        var request = new GameObject( "request_vote_" + fileID ).AddComponent<SteamWorkshopItemVoteRequest>();
        request.OnRequestComplete += onRequestComplete;
        request.SendVoteRequest( fileID, voteUp);
    }

    public void SetFavoriteItem( PublishedFileId_t fileID, bool isFavorite, System.Action<EResult> onRequestComplete )
    {
        var request = new GameObject( "request_fav_" + fileID ).AddComponent<SteamWorkshopItemFavoriteRequest>();
        request.OnRequestComplete += onRequestComplete;
        request.SendFavoriteRequest( fileID, isFavorite );
    }

    /// <summary>
    /// A cached non-null texture is returned synchronously; otherwise DownloadImage fetches it and
    /// the callback runs later.
    /// </summary>
    public void GetPreviewTexture( PublishedFileId_t fileID, string downloadURL, System.Action<Texture2D, string> onComplete )
    {
        if( previewTextureCache.ContainsKey( fileID ) && previewTextureCache[ fileID ] != null )
        {
            if( onComplete != null )
            {
                onComplete( previewTextureCache[ fileID ], downloadURL );
            }
        }
        else
        {
            StartCoroutine( DownloadImage( fileID, downloadURL, onComplete ) );
        }
    }

    /// <summary>
    /// An empty URL skips the download and falls through to the placeholder.
    /// </summary>
    protected IEnumerator DownloadImage( PublishedFileId_t fileID, string downloadURL, System.Action<Texture2D, string> onComplete )
    {
        Texture2D previewTexture = null;

        if( !string.IsNullOrEmpty( downloadURL ) )
        {
            // Waits for a frame in which no other texture request has run, then claims it.
            while( madeTextureRequestThisFrame )
            {
                yield return null;
            }
            madeTextureRequestThisFrame = true;
            logger.DebugFormat( @"Downloading preview image from ""{0}""", downloadURL );

            WWW www = new WWW( downloadURL );
            yield return www;

            // Another coroutine may have cached this file while the download ran, so that texture
            // is reused.
            if( previewTextureCache.ContainsKey( fileID ) && previewTextureCache[ fileID ] != null )
            {
                previewTexture = previewTextureCache[ fileID ];
            }
            else if( !string.IsNullOrEmpty( www.error ) )
            {
                logger.WarnFormat( @"Null texture downloaded for file {0} from URL {1}!"
                    + "\nError: {2}", fileID, downloadURL, www.error );
            }
            else if( ( www.responseHeaders[ "Content-Type" ] != "image/png" ) && ( www.responseHeaders[ "Content-Type" ] != "image/jpeg" ) )
            {
                logger.WarnFormat( @"Content type is {2} (which is not image/png or image/jpeg) for file {0} from URL {1}! Cannot render image.", fileID, 
                    downloadURL, www.responseHeaders[ "Content-Type" ] );
            }
            else
            {
                while( madeTextureRequestThisFrame )
                {
                    yield return null;
                }
                madeTextureRequestThisFrame = true;

                previewTexture = www.texture;

                if( previewTexture == null )
                {
                    logger.WarnFormat( @"Null texture downloaded for file {0} from URL {1}! (Could not create texture from successful download.)", fileID, 
                        downloadURL );
                }
                else
                {
                    // Images with either side in 250–256 are kept as decoded: 256x144 is kept
                    // because its width matches.
                    if( ( previewTexture.width >= 250 && previewTexture.width <= 256 )
                     || ( previewTexture.height >= 250 && previewTexture.height <= 256 ) )
                    {
                        logger.DebugFormat("Skipping compression of preview texture. Dimensions: {0}x{1} url={2}", previewTexture.width, 
                            previewTexture.height, www.url);
                    }
                    else if( previewTexture.width > 32 && previewTexture.height > 32 )
                    {
                        while( madeTextureRequestThisFrame )
                        {
                            yield return null;
                        }
                        madeTextureRequestThisFrame = true;

                        GameObject.Destroy( previewTexture );
                        previewTexture = new Texture2D( 32, 32, TextureFormat.DXT5, true );
                        www.LoadImageIntoTexture( previewTexture );
                    }
                    previewTexture.name = string.Format( "preview_img_{0}", fileID );
                    previewTexture.wrapMode = TextureWrapMode.Clamp;

                    // Not overwritten if another coroutine already cached a texture for this file.
                    if( !previewTextureCache.ContainsKey( fileID ) )
                    {
                        previewTextureCache.Add( fileID, previewTexture );
                    }
                }
            }
            www.Dispose();
        }

        // Any failure path, including an empty URL, caches the placeholder and returns it.
        if( previewTexture == null )
        {
            previewTextureCache.Add( fileID, ModManager.Instance.PlaceHolderTexture );
            previewTexture = ModManager.Instance.PlaceHolderTexture;
        }

        if( onComplete != null )
        {
            onComplete( previewTexture, downloadURL );
        }
    }

    /// <summary>
    /// Reads the entry at index from an existing query handle and builds a ModInfo with its Steam
    /// details.
    /// </summary>
    public ModInfo ConstructModInfoFromResponse( UGCQueryHandle_t handle, uint index )
    {
        SteamUGCDetails_t details;
        SteamUGC.GetQueryUGCResult( handle, index, out details );

        List<SteamItem> childItems = new List<SteamItem>();

        // Child IDs are read only when the entry reports children and the children call succeeds;
        // their titles are placeholders built from the ID.
        if( details.m_unNumChildren > 0 )
        {
            var childrenIDs = new PublishedFileId_t[ details.m_unNumChildren ];
            bool gotDetails = SteamUGC.GetQueryUGCChildren( handle, index, childrenIDs, details.m_unNumChildren );
            if( gotDetails )
            {
                foreach( var childID in childrenIDs )
                {
                    childItems.Add
                    (
                        new SteamItem()
                        {
                            FileID = childID,
                            Title = "Child: " + childID,
                        }
                    );
                }
            }
        }

        var steamInfo = new SteamWorkshopInfo()
        {
            Rating = details.m_flScore,
            NumVotesUp = ( int )details.m_unVotesUp,
            NumVotesDown = ( int )details.m_unVotesDown,
            PublishedFileID = ( ulong )details.m_nPublishedFileId,
            Tags = details.m_rgchTags,
            LastUpdated = SteamWorkshopUtil.ConvertUnixTimeStamp( ( int )details.m_rtimeUpdated ),
            ChildItems = childItems,
            IsCollection = ( details.m_eFileType == EWorkshopFileType.k_EWorkshopFileTypeCollection ),
        };

        var modInfo = new ModInfo()
        {
            ModSource = ModInfo.ModSourceEnum.SteamWorkshop,
            Title = details.m_rgchTitle,
            Description = details.m_rgchDescription,
            FilesizeInBytes = details.m_nFileSize,
            SteamInfo = steamInfo
        };

        return modInfo;
    }

    public void AddFavorite( PublishedFileId_t fileID )
    {
        if( !favorites.Contains( fileID ) )
        {
            favorites.Add( fileID );
        }
    }

    public void RemoveFavorite( PublishedFileId_t fileID )
    {
        favorites.Remove( fileID );
    }

    public bool IsFavorited( PublishedFileId_t fileID )
    {
        return favorites.Contains( fileID );
    }

    /// <summary>
    /// Calls onComplete once, after the last reply, with results in reply order; with an empty
    /// array no request is made and onComplete is never called.
    /// </summary>
    public void SubscribeAll( PublishedFileId_t[] fileIDs, System.Action<List<EResult>> onComplete )
    {
        List<EResult> results = new List<EResult>();

        int outstandingRequests = fileIDs.Length;

        System.Action<EResult>handleSubscribedRequest = 
            delegate (EResult result) 
            {
                --outstandingRequests;
                results.Add( result );

                if( outstandingRequests == 0 )
                {
                    if( onComplete != null )
                    {
                        onComplete( results );
                    }
                }
            };

        for( int i = 0; i < fileIDs.Length; ++i )
        {
            var fileID = fileIDs[ i ];
            SubscribeToItem( fileID, handleSubscribedRequest );
            // Also starts a details request for each item, with no callback.
            RequestModDetails( fileID, null );
        }
    }

    /// <summary>
    /// Counts down like SubscribeAll; an empty array also never invokes onComplete.
    /// </summary>
    public void UnsubscribeAll( PublishedFileId_t[] fileIDs, System.Action<List<EResult>> onComplete )
    {
        List<EResult> results = new List<EResult>();

        int outstandingRequests = fileIDs.Length;

        System.Action<EResult> handleUnsubscribedRequest = (EResult result) =>
        {
            --outstandingRequests;

            results.Add( result );

            if( outstandingRequests == 0 )
            {
                if( onComplete != null )
                {
                    onComplete( results );
                }
            }
        };

        for( int i = 0; i < fileIDs.Length; ++i )
        {
            var fileID = fileIDs[ i ];
            UnsubscribeFromItem( fileID, handleUnsubscribedRequest );
        }
    }

    /// <summary>
    /// Changes only an entry that is already cached and has SteamInfo; otherwise nothing happens.
    /// </summary>
    public void UpdateItemVote( PublishedFileId_t fileID, bool votedUp )
    {
        ModInfo modInfo;
        if( ModInfoCache.TryGetValue( fileID, out modInfo ) )
        {
            if( modInfo.SteamInfo != null )
            {
                modInfo.SteamInfo.VoteStatus = votedUp ? SteamWorkshopInfo.VoteStatusEnum.VotedUp : SteamWorkshopInfo.VoteStatusEnum.VotedDown;
            }
        }
    }
}

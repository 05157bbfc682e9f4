/*
 * Runs one paged Steam Workshop query over a list that belongs to the signed-in user and turns
 * each returned entry into a ModInfo. QueryUserUGC starts a coroutine that sends the query and
 * waits for the Steam call result to move the state to GotQueryAllResults. It then starts one
 * SteamWorkshopItemDetailsWorker child per returned index; HandleGotDetails collects their
 * replies, and once every index has answered, Complete passes the ordered list, the recorded
 * results and the total match count to OnRequestComplete. The object is single-use and destroys
 * itself after reporting.
 */
using log4net;
using Steamworks;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Mods;
using UnityEngine;

public class SteamWorkshopQueryUserUGCRequest : MonoBehaviour
{
    protected static ILog logger = LogManager.GetLogger(typeof(SteamWorkshopQueryUserUGCRequest));

    /// <summary>
    /// Delivers the query completion to OnQueryUserUGCCompleted; created in Awake, disposed in
    /// OnDestroy only if it was created.
    /// </summary>
    protected CallResult<SteamUGCQueryCompleted_t> onQueryUserUGCCallResultHandler;
    /// <summary>
    /// Holds Invalid until SendQueryUserUGCRequest creates the query; Complete releases it.
    /// </summary>
    protected UGCQueryHandle_t ugcQueryUserUGCHandle;
    protected State currentState;

    protected SteamUGCQueryCompleted_t queryResult;
    /// <summary>
    /// Counts worker replies of any result; completion waits for it to equal
    /// m_unNumResultsReturned.
    /// </summary>
    protected int numResponsesReceived;
    /// <summary>
    /// Index-keyed, so replies arriving out of order still come back in page order.
    /// </summary>
    protected Dictionary<uint, ModInfo> modInfoResults;
    /// <summary>
    /// Collects the query's own result on failure and, from workers, every result except
    /// k_EResultNone, including OK.
    /// </summary>
    protected List<EResult> queryResults;

    public EResult ParentQueryResult;
    public QueryUserUGCResultsHandler OnRequestComplete;

    /// <summary>
    /// The same sequence as the all-items query, reusing the GotQueryAllResults name; ChangeState
    /// throws if asked to stay in the current state.
    /// </summary>
    protected enum State
    {
        NotInitialized = 0,
        NotStarted,
        WaitingForResults,
        GotQueryAllResults,
        WaitingForWorkers,
        Complete,
    }

    /// <summary>
    /// Leaves the object in NotStarted, which QueryUserUGCRoutine requires before it will send
    /// anything.
    /// </summary>
    public void Awake()
    {
        currentState = State.NotInitialized;
        modInfoResults = new Dictionary<uint, ModInfo>();
        queryResults = new List<EResult>();

        ugcQueryUserUGCHandle = UGCQueryHandle_t.Invalid;
        SetupSteamCallResultHandlers();
    }

    private void OnDestroy()
    {
        if( currentState != State.NotInitialized )
        {
            onQueryUserUGCCallResultHandler.Dispose();
        }
    }

    public void QueryUserUGC( EUserUGCList listType, EUGCMatchingUGCType matchingType, EUserUGCListSortOrder sortOrder, List<string> requiredTags, uint startingIndex )
    {
        StartCoroutine( QueryUserUGCRoutine( listType, matchingType, sortOrder, requiredTags, startingIndex ) );
    }

    protected IEnumerator QueryUserUGCRoutine( EUserUGCList listType, EUGCMatchingUGCType matchingType, EUserUGCListSortOrder sortOrder, List<string> requiredTags, uint startingIndex )
    {
        // Any state other than NotStarted means this object has already been used, so it throws
        // rather than send a second query.
        if( currentState != State.NotStarted )
        {
            throw new Exception( string.Format( "Tried to re-use a SteamWorkshopQueryUserUGCRequest! currentState={0}", 
                currentState ) );
        }

        SendQueryUserUGCRequest( listType, matchingType, sortOrder, requiredTags, startingIndex );

        // Polls each frame until OnQueryUserUGCCompleted has stored the query result.
        yield return new WaitUntil
        (
            delegate ()
            {
                return currentState == State.GotQueryAllResults;
            }
        );

        if( ParentQueryResult == EResult.k_EResultOK )
        {
            if( queryResult.m_unNumResultsReturned > 0 )
            {
                ChangeState( State.WaitingForWorkers );
                uint i = 0;
                // One worker per returned entry, launched one per frame so a full page is spread
                // over many frames.
                while( i < queryResult.m_unNumResultsReturned )
                {
                    var worker = new GameObject( "worker" ).AddComponent<SteamWorkshopItemDetailsWorker>();
                    worker.transform.parent = transform;
                    // Hooked up before the worker starts, since its coroutine can run to
                    // completion synchronously and reply at once.
                    worker.OnRequestComplete += HandleGotDetails;
                    StartCoroutine( worker.GetItemDetails( queryResult.m_handle, i, false ) );
                    yield return new WaitForEndOfFrame();
                    ++i;
                }
            }
            else
            {
                // An empty page completes straight away with no workers.
                Complete();
            }

        }
        else
        {
            // On failure the query's result is the only entry reported.
            queryResults.Add( ParentQueryResult );
            Complete();
        }
    }

    protected void HandleGotDetails( EResult result, ModInfo modInfo, uint index )
    {
        ++numResponsesReceived;

        // Unlike the all-items request, successful replies are recorded too; only k_EResultNone is
        // left out.
        if( result != EResult.k_EResultNone )
        {
            queryResults.Add( result );
        }

        if( modInfo != null )
        {
            modInfoResults.Add( index, modInfo );
        }

        // Fires on the final reply; with 3 entries, the third call to this method completes the
        // request.
        if( numResponsesReceived == queryResult.m_unNumResultsReturned )
        {
            Complete();
        }
    }

    protected void Complete()
    {
        ChangeState( State.Complete );

        if( OnRequestComplete != null )
        {
            // Orders the replies by their query index before handing them on.
            List<ModInfo> modInfoList = modInfoResults.OrderBy( kvp => kvp.Key ).Select( kvp => kvp.Value ).ToList();
            OnRequestComplete( queryResults, queryResult.m_unTotalMatchingResults, modInfoList );
        }
        // Released after the callback; Destroy then also removes the worker children parented
        // here.
        SteamUGC.ReleaseQueryUGCRequest( ugcQueryUserUGCHandle );

        Destroy( gameObject );
    }

    protected void SetupSteamCallResultHandlers()
    {
        if( currentState == State.NotInitialized )
        {
            onQueryUserUGCCallResultHandler = CallResult<SteamUGCQueryCompleted_t>.Create( OnQueryUserUGCCompleted );
            ChangeState( State.NotStarted );
        }
    }

    public void SendQueryUserUGCRequest( EUserUGCList listType, EUGCMatchingUGCType matchingType, EUserUGCListSortOrder sortOrder, 
        List<string> requiredTags, uint startingIndex )
    {
        //Send call result query
        AppId_t appID = SteamUtils.GetAppID();
        // Pages hold 50 entries and are 1-based: index 0 gives page 1, index 75 gives page 2.
        uint workshopPage_1Indexed = ( startingIndex / 50 ) + 1;
        // Lists for the current user's account ID; the creator app is left as Invalid while the
        // consumer app is this game.
        ugcQueryUserUGCHandle = SteamUGC.CreateQueryUserUGCRequest( SteamUser.GetSteamID().GetAccountID(), listType, matchingType, sortOrder,
            AppId_t.Invalid, appID, workshopPage_1Indexed );

        // Requests child IDs, any-tag matching and full descriptions for every returned entry.
        SteamUGC.SetReturnChildren( ugcQueryUserUGCHandle, true );
        SteamUGC.SetMatchAnyTag( ugcQueryUserUGCHandle, true );
        SteamUGC.SetReturnLongDescription( ugcQueryUserUGCHandle, true );

        if( requiredTags != null )
        {
            for( int i = 0; i < requiredTags.Count; ++i )
            {
                // Blank or null tag strings are not added as filters.
                if( !string.IsNullOrEmpty( requiredTags[ i ] ) )
                {
                    SteamUGC.AddRequiredTag( ugcQueryUserUGCHandle, requiredTags[ i ] );
                }
            }
        }

        logger.InfoFormat( @"QueryUserUGC: List: {0} Matching: {1} Sort: {2} WorkshopPage: {3} Tags: {4}",
            listType, matchingType, sortOrder, workshopPage_1Indexed,
            requiredTags != null ? string.Join( ",", requiredTags.ToArray() ) : string.Empty );

        SteamAPICall_t hSteamAPICall = SteamUGC.SendQueryUGCRequest( ugcQueryUserUGCHandle );
        // Steam reports the completion through the call result bound here.
        onQueryUserUGCCallResultHandler.Set( hSteamAPICall );

        ChangeState( State.WaitingForResults );
    }

    protected void OnQueryUserUGCCompleted( SteamUGCQueryCompleted_t queryUserUGCResult, bool failed )
    {
        logger.InfoFormat( @"OnQueryUserUGCCompleted() result: {0} failed: {1}", queryUserUGCResult.m_eResult, failed );

        // Saved before ChangeState, which is what releases the waiting coroutine.
        ParentQueryResult = queryUserUGCResult.m_eResult;
        queryResult = queryUserUGCResult;
        ChangeState( State.GotQueryAllResults );
    }

    protected void ChangeState( State newState )
    {
        if( currentState == newState )
        {
            throw new Exception( string.Format( "Tried to change to the same state! {0}", currentState ) );
        }

        currentState = newState;
    }
}

/*
 * Test harness that drives the tournament system through component context-menu commands. Awake
 * starts a coroutine that initializes TournamentManager and waits frame by frame until it reports
 * Initialized, and caches the scene's TournamentWhiteboard. The commands create a tournament from
 * the inspector settings, start it, or record a faked game result and advance to the next turn,
 * refreshing the whiteboard after each change. OnGUI prints the manager's current state every GUI
 * pass.
 */
using System.Collections;
using Assets.Scripts.Records;
using Assets.Scripts.Tournaments;
using UnityEngine;

public class TournamentTester : MonoBehaviour {

    public TournamentSettings TournamentSettings;

    protected TournamentWhiteboard whiteboard;

    public void Awake()
    {
        StartCoroutine(Initialize());
        whiteboard = FindObjectOfType<TournamentWhiteboard>();
    }

    protected IEnumerator Initialize()
    {
        TournamentManager.Instance.Initialize();
        while (!TournamentManager.Instance.Initialized)
        {
            // Yielding 0 waits one frame before polling Initialized again.
            yield return 0;
        }
    }

    [ContextMenu("Set Tournament")]
    public void SetTournament()
    {
        TournamentManager.Instance.CurrentTournament = new Tournament(TournamentSettings);
        whiteboard.UpdateState();
    }

    [ContextMenu("Start Tournament")]
    public void StartTournament()
    {
        if (TournamentManager.Instance.CurrentTournament != null)
        {
            TournamentManager.Instance.CurrentTournament.Start();
            whiteboard.UpdateState();
        }
    }

    [ContextMenu("Fake Turn (Defused)")]
    public void FakeTurnDefuse()
    {
        FakeTurn(GameResultEnum.Defused);
    }

    [ContextMenu("Fake Turn (Explode)")]
    public void FakeTurnExplode()
    {
        FakeTurn(GameResultEnum.ExplodedDueToStrikes);
    }

    /// <summary>
    /// Requires a current tournament, because CurrentTournament is dereferenced without a null
    /// check, unlike StartTournament.
    /// </summary>
    protected void FakeTurn(GameResultEnum result)
    {
        TournamentManager.Instance.RecordGameResult(new GameRecord()
        {
            Result = result,
            MissionID = "firsttime",
            TimeElapsed = Random.Range(0, 300)
        });
        TournamentManager.Instance.CurrentTournament.StartNextTurn();
        whiteboard.UpdateState();
    }

    private void OnGUI()
    {
        GUILayout.Label(TournamentManager.Instance.ToString());
    }
}

using Assets.Scripts.Missions;
using Assets.Scripts.Tournaments;
using TMPro;
using UnityEngine;

/// <summary>
/// Whiteboard in the setup room during a tournament: its detail page shows the mission of the
/// current round (or the tournament-complete text), and the board lists the team to play and the
/// standings.
/// </summary>
public class TournamentWhiteboard : MonoBehaviour
{
	public TournamentDetailPage TournamentDetailPage;

	public TextMeshPro CurrentTeamText;
	public TextMeshPro StandingsText;

	public void UpdateState()
	{
		Tournament tournament = TournamentManager.Instance.CurrentTournament;
		Mission mission = null;
		if (tournament != null)
		{
			TournamentRound round = tournament.GetCurrentRound();
			if (round != null)
			{
				mission = MissionManager.Instance.GetMission(round.MissionID);
			}
		}
		TournamentDetailPage.SetMission(mission);

		if (CurrentTeamText != null)
		{
			CurrentTeamText.text = (tournament != null && !tournament.IsComplete) ? tournament.GetCurrentTeamName() : string.Empty;
		}
		if (StandingsText != null)
		{
			StandingsText.text = tournament != null ? string.Join("\n", tournament.GetStandings().ToArray()) : string.Empty;
		}
	}
}

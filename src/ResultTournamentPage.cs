using Assets.Scripts.Records;
using Assets.Scripts.Tournaments;
using TMPro;

/// <summary>
/// Result page during a tournament: names the team that just played, and lists the standings with
/// this turn's result counted.
/// </summary>
public class ResultTournamentPage : ResultPage
{
	public TextMeshPro TeamName;
	public TextMeshPro Standings;

	public override void ShowResultsPage(OnDismissEvent onDismiss, float delayBeforeInteractionAllowed)
	{
		base.ShowResultsPage(onDismiss, delayBeforeInteractionAllowed);

		Tournament tournament = TournamentManager.Instance.CurrentTournament;
		if (TeamName != null)
		{
			TeamName.text = tournament != null ? tournament.GetCurrentTeamName() : string.Empty;
		}
		if (Standings != null)
		{
			Standings.text = tournament != null ? string.Join("\n", tournament.GetStandings().ToArray()) : string.Empty;
		}
	}
}

using Assets.Scripts.Tournaments;
using TMPro;
using UnityEngine;

/// <summary>
/// Spectator overlay that shows the tournament's standings, one team a line, best first.
/// </summary>
public class MirrorOverlayScoreboard : MonoBehaviour
{
    public TextMeshPro Text;

    protected void Update()
    {
        if (Text == null)
        {
            return;
        }
        Tournament tournament = TournamentManager.Instance.CurrentTournament;
        Text.text = tournament != null ? string.Join("\n", tournament.GetStandings().ToArray()) : string.Empty;
    }
}

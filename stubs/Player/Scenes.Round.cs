// The player's extras of a round: the tournament whiteboard of the setup room and the spectator overlay.
using System.Linq;
using EngineStandIn;
using TMPro;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        #region Tournament whiteboard

        /// <summary>
        /// Gives the setup room its tournament whiteboard and the spot it stands on, and the room's selectable
        /// grid its slots (tournament play fills the next empty ones). Called on the room while it is built.
        /// </summary>
        public static void AddRoundTournamentWhiteboard(SetupRoom room)
        {
            if (room.TournamentWhiteboardPrefab != null)
            {
                return;
            }
            room.TournamentWhiteboardPrefab = BuildRoundTournamentWhiteboard();
            room.TournamentWhiteboardSpawn = Child("TournamentWhiteboardSpawn", room.gameObject).transform;
            Selectable selectable = room.GetComponent<Selectable>();
            if (selectable.Children.Length == 0)
            {
                selectable.Children = new Selectable[20];
                selectable.ChildRowLength = 5;
            }
        }

        /// <summary>The whiteboard: the round's detail page (title, texts and its start button), the team to play and the standings.</summary>
        private static TournamentWhiteboard BuildRoundTournamentWhiteboard()
        {
            TournamentWhiteboard board = Make<TournamentWhiteboard>("TournamentWhiteboard");
            TournamentDetailPage page = Make<TournamentDetailPage>("TournamentDetailPage", board.gameObject);
            page.TextTitle = Localized(MainText<MissionIdentifierText>("Title", page.gameObject));
            page.TextDescription = Localized(Make<TextMeshPro>("Description", page.gameObject));
            page.TextTime = Make<TextMeshPro>("Time", page.gameObject);
            page.TextModuleCount = Localized(Make<TextMeshPro>("ModuleCount", page.gameObject), "BombBinder/txtModuleCount");
            page.TextStrikes = Localized(Make<TextMeshPro>("Strikes", page.gameObject), "BombBinder/txtStrikeCount");
            page.StartButton = MainSelectable(Child("Start", page.gameObject));
            board.TournamentDetailPage = page;
            board.CurrentTeamText = Make<TextMeshPro>("CurrentTeam", board.gameObject);
            board.StandingsText = Make<TextMeshPro>("Standings", board.gameObject);
            return board;
        }

        #endregion

        #region Spectator overlay

        /// <summary>
        /// The overlay a VR camera rig shows on the mirrored display: the bomb timer, the scoreboard (a prefab it
        /// makes its own copy of) and the pulsing spectator warning.
        /// </summary>
        public static GameObject BuildRoundMirroredDisplayOverlay()
        {
            MirroredDisplayOverlay overlay = Make<MirroredDisplayOverlay>("MirroredDisplayOverlay");
            MirrorOverlayScoreboard scoreboard = Make<MirrorOverlayScoreboard>("ScoreboardOverlay");
            scoreboard.Text = Make<TextMeshPro>("Text", scoreboard.gameObject);
            overlay.ScoreboardOverlayPrefab = scoreboard;
            overlay.BombTimerOverlay = Make<MirrorOverlayBombTimer>("BombTimerOverlay", overlay.gameObject);
            overlay.BombTimerOverlay.Text = Make<TextMeshPro>("Text", overlay.BombTimerOverlay.gameObject);
            overlay.SpectatorWarning = Make<PulseChildOpacity>("SpectatorWarning", overlay.gameObject);
            Make<TextMeshPro>("Text", overlay.SpectatorWarning.gameObject);
            return overlay.gameObject;
        }

        #endregion
    }
}

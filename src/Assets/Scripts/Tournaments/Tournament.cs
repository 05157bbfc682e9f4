using System;
using System.Collections.Generic;
using System.Text;
using Assets.Scripts.Records;

namespace Assets.Scripts.Tournaments
{
    /// <summary>
    /// A tournament in progress: its rounds, whose turn it is, and the results so far. Teams take
    /// turns on each round's bomb; when every team has played, the next round starts.
    /// </summary>
    [Serializable]
    public class Tournament
    {
        public TournamentSettings Settings;

        public List<TournamentRound> Rounds = new List<TournamentRound>();

        public int CurrentRoundIndex;

        public int CurrentTurnIndex;

        public bool IsStarted;

        /// <summary>For the save file only.</summary>
        public Tournament()
        {
        }

        public Tournament(TournamentSettings settings)
        {
            Settings = settings;
            Random random = new Random(settings.Seed);
            foreach (string missionID in settings.MissionIDs)
            {
                Rounds.Add(new TournamentRound { MissionID = missionID, Seed = random.Next() });
            }
        }

        public bool IsComplete
        {
            get { return CurrentRoundIndex >= Rounds.Count; }
        }

        public int TeamCount
        {
            get { return Settings != null && Settings.TeamNames.Count > 0 ? Settings.TeamNames.Count : 1; }
        }

        /// <summary>
        /// The round being played, or null once the tournament is complete.
        /// </summary>
        public TournamentRound GetCurrentRound()
        {
            return IsComplete ? null : Rounds[CurrentRoundIndex];
        }

        public string GetCurrentTeamName()
        {
            if (Settings != null && CurrentTurnIndex < Settings.TeamNames.Count)
            {
                return Settings.TeamNames[CurrentTurnIndex];
            }
            return string.Format("{0}", CurrentTurnIndex + 1);
        }

        public void Start()
        {
            IsStarted = true;
            CurrentRoundIndex = 0;
            CurrentTurnIndex = 0;
            foreach (TournamentRound round in Rounds)
            {
                round.Results.Clear();
            }
            TournamentManager.Instance.Save();
        }

        /// <summary>
        /// The next team's turn; after the last team, the first team's turn of the next round.
        /// </summary>
        public void StartNextTurn()
        {
            if (IsComplete)
            {
                return;
            }
            CurrentTurnIndex++;
            if (CurrentTurnIndex >= TeamCount)
            {
                CurrentTurnIndex = 0;
                CurrentRoundIndex++;
            }
            TournamentManager.Instance.Save();
        }

        /// <summary>
        /// Keeps the result of the current team's turn in the current round.
        /// </summary>
        public void RecordResult(GameRecord record)
        {
            TournamentRound round = GetCurrentRound();
            if (round == null)
            {
                return;
            }
            round.Results.RemoveAll(r => r.TeamIndex == CurrentTurnIndex);
            round.Results.Add(new TournamentResult { TeamIndex = CurrentTurnIndex, Result = record.Result, TimeElapsed = record.TimeElapsed });
        }

        /// <summary>
        /// A team's score: bombs defused, then the least bomb time used on them.
        /// </summary>
        public void GetScore(int teamIndex, out int defused, out float timeElapsed)
        {
            defused = 0;
            timeElapsed = 0f;
            foreach (TournamentRound round in Rounds)
            {
                foreach (TournamentResult result in round.Results)
                {
                    if (result.TeamIndex == teamIndex && result.Result == GameResultEnum.Defused)
                    {
                        defused++;
                        timeElapsed += result.TimeElapsed;
                    }
                }
            }
        }

        /// <summary>
        /// One line per team, best first: name, bombs defused and time used.
        /// </summary>
        public List<string> GetStandings()
        {
            List<int> teams = new List<int>();
            for (int i = 0; i < TeamCount; i++)
            {
                teams.Add(i);
            }
            teams.Sort((a, b) =>
            {
                int defusedA, defusedB;
                float timeA, timeB;
                GetScore(a, out defusedA, out timeA);
                GetScore(b, out defusedB, out timeB);
                return defusedA != defusedB ? defusedB.CompareTo(defusedA) : timeA.CompareTo(timeB);
            });
            List<string> lines = new List<string>();
            foreach (int team in teams)
            {
                int defused;
                float time;
                GetScore(team, out defused, out time);
                string name = Settings != null && team < Settings.TeamNames.Count ? Settings.TeamNames[team] : (team + 1).ToString();
                TimeSpan span = TimeSpan.FromSeconds(time);
                lines.Add(string.Format("{0}: {1} ({2}:{3:00})", name, defused, (int)span.TotalMinutes, span.Seconds));
            }
            return lines;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("Tournament {0}: ", Settings != null ? Settings.Name : string.Empty);
            if (!IsStarted)
            {
                builder.Append("not started");
            }
            else if (IsComplete)
            {
                builder.Append("complete");
            }
            else
            {
                builder.AppendFormat("round {0} of {1} ({2}), turn of {3}", CurrentRoundIndex + 1, Rounds.Count, GetCurrentRound().MissionID, GetCurrentTeamName());
            }
            return builder.ToString();
        }
    }
}

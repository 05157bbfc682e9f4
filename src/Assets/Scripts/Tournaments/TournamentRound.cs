using System;
using System.Collections.Generic;

namespace Assets.Scripts.Tournaments
{
    /// <summary>
    /// One round of a tournament: a mission and the seed that gives every team the same bomb, and
    /// the result of each team's turn.
    /// </summary>
    [Serializable]
    public class TournamentRound
    {
        public string MissionID;

        public int Seed;

        public List<TournamentResult> Results = new List<TournamentResult>();

        public int GetSeed()
        {
            return Seed;
        }
    }
}

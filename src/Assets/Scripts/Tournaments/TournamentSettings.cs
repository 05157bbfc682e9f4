using System;
using System.Collections.Generic;

namespace Assets.Scripts.Tournaments
{
    /// <summary>
    /// How a tournament is set up: one round per mission, each played once by every team on the
    /// same bomb.
    /// </summary>
    [Serializable]
    public class TournamentSettings
    {
        public string Name = string.Empty;

        /// <summary>The mission of each round, in order.</summary>
        public List<string> MissionIDs = new List<string>();

        /// <summary>The teams; each plays one turn per round, in this order.</summary>
        public List<string> TeamNames = new List<string>();

        /// <summary>The rounds' bomb seeds are drawn from this seed.</summary>
        public int Seed;
    }
}

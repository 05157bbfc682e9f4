using System;
using Assets.Scripts.Records;

namespace Assets.Scripts.Tournaments
{
    /// <summary>
    /// How one team's turn in a round ended.
    /// </summary>
    [Serializable]
    public class TournamentResult
    {
        public int TeamIndex;

        public GameResultEnum Result;

        /// <summary>Bomb timer seconds elapsed when the turn ended.</summary>
        public float TimeElapsed;
    }
}

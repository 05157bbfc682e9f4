using System.Collections.Generic;
using BombGame;

namespace Assets.Scripts.Rules
{
    /// <summary>
    /// For each wire colour and each occurrence of that colour (counted from 0 over the whole
    /// sequence), the terminals at which the wire must be cut.
    /// </summary>
    public class WireSequenceRuleSet : AbstractRuleSet
    {
        public Dictionary<WireColor, List<List<int>>> CutTerminals = new Dictionary<WireColor, List<List<int>>>();

        public bool ShouldBeSnipped(WireColor color, int number, int to)
        {
            List<List<int>> byNumber;
            if (!CutTerminals.TryGetValue(color, out byNumber) || number >= byNumber.Count)
            {
                return false;
            }
            return byNumber[number].Contains(to);
        }
    }
}

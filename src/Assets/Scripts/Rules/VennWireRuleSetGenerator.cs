/*
 * Assigns each of the sixteen wire states a random CutInstruction, then forces one state to Cut
 * and another to DoNotCut. State index i encodes red in bit 0, blue in bit 1, symbol in bit 2 and
 * LED in bit 3, so index 5 is red with a symbol.
 */
using System.Collections.Generic;
using Assets.Scripts.Components.VennWire;

namespace Assets.Scripts.Rules
{
    /// <summary>
    /// A random instruction for each wire state, with at least one state always cut and one never
    /// cut.
    /// </summary>
    public class VennWireRuleSetGenerator : AbstractRuleSetGenerator
    {
        protected override AbstractRuleSet CreateRules(bool useDefault)
        {
            VennWireRuleSet rules = new VennWireRuleSet();
            int numInstructions = System.Enum.GetValues(typeof(VennWireRuleSet.CutInstruction)).Length;
            List<VennWireState> states = new List<VennWireState>();
            for (int i = 0; i < 16; i++)
            {
                VennWireState state = new VennWireState((i & 1) != 0, (i & 2) != 0, (i & 4) != 0, (i & 8) != 0);
                states.Add(state);
                rules.Instructions.Add(state, (VennWireRuleSet.CutInstruction)rand.Next(0, numInstructions));
            }
            // The first draw comes from states 0 to 7 (LED off) and the second from 8 to 15 (LED
            // on), so the two overrides never hit the same state.
            rules.Instructions[states[rand.Next(0, 8)]] = VennWireRuleSet.CutInstruction.Cut;
            rules.Instructions[states[rand.Next(8, 16)]] = VennWireRuleSet.CutInstruction.DoNotCut;
            return rules;
        }
    }
}

/*
 * Holds the cut rule for each VennWireState and evaluates it against a live component. GetState
 * reduces a wire to its four flags, and Instructions maps those flags to a CutInstruction.
 * ShouldWireBeSnipped then resolves conditional instructions from the bomb's widgets: serial
 * number, ports and batteries.
 */
using System.Collections.Generic;
using Assets.Scripts.Components.VennWire;
using log4net;

namespace Assets.Scripts.Rules
{
    /// <summary>
    /// For each of the sixteen wire states (red, blue, symbol, LED), whether to cut: always, never,
    /// or on a fact of the bomb's edgework.
    /// </summary>
    public class VennWireRuleSet : AbstractRuleSet
    {
        public enum CutInstruction
        {
            Cut,
            DoNotCut,
            CutIfSerialEven,
            CutIfParallelPortPresent,
            CutIfTwoOrMoreBatteries
        }

        protected static ILog logger = LogManager.GetLogger(typeof(VennWireRuleSet));

        /// <summary>
        /// Expected to hold all sixteen states; a wire whose state is missing makes the lookup in
        /// ShouldWireBeSnipped throw.
        /// </summary>
        public Dictionary<VennWireState, CutInstruction> Instructions = new Dictionary<VennWireState, CutInstruction>();

        /// <summary>
        /// The states that are always cut.
        /// </summary>
        public List<VennWireState> GetStatesThatRequiresCutting()
        {
            // Only the unconditional Cut entries count here. Conditional instructions are left out
            // even when they would currently apply.
            List<VennWireState> states = new List<VennWireState>();
            foreach (KeyValuePair<VennWireState, CutInstruction> entry in Instructions)
            {
                if (entry.Value == CutInstruction.Cut)
                {
                    states.Add(entry.Key);
                }
            }
            return states;
        }

        public static VennWireState GetState(VennSnippableWire wire)
        {
            // Colour is a flag set, so a wire carrying both Red and Blue gives true for both.
            return new VennWireState(
                (wire.Color & VennWireColor.Red) == VennWireColor.Red,
                (wire.Color & VennWireColor.Blue) == VennWireColor.Blue,
                wire.HasSymbol,
                wire.IsLEDOn);
        }

        public bool ShouldWireBeSnipped(VennWireComponent component, int wireIndex, bool log = true)
        {
            VennWireState state = GetState(component.ActiveWires[wireIndex]);
            CutInstruction instruction = Instructions[state];
            bool shouldCut;
            switch (instruction)
            {
                case CutInstruction.Cut:
                    shouldCut = true;
                    break;
                case CutInstruction.CutIfSerialEven:
                    shouldCut = IsLastSerialDigitEven(component.Bomb.WidgetManager);
                    break;
                case CutInstruction.CutIfParallelPortPresent:
                    shouldCut = WidgetHelpers.IsPortPresent(component.Bomb.WidgetManager, PortWidget.PortType.Parallel);
                    break;
                case CutInstruction.CutIfTwoOrMoreBatteries:
                    shouldCut = WidgetHelpers.GetTotalBatteries(component.Bomb.WidgetManager) >= 2;
                    break;
                // DoNotCut lands here, as would any value without its own case.
                default:
                    shouldCut = false;
                    break;
            }
            if (log)
            {
                // Prints, for example, "so cut" or "so do not cut"; pass log = false to evaluate
                // without output.
                logger.DebugFormat("Wire {0} ({1}): {2}, so {3}cut", wireIndex, state, instruction, shouldCut ? string.Empty : "do not ");
            }
            return shouldCut;
        }

        /// <summary>
        /// False when the serial number has no digit.
        /// </summary>
        protected static bool IsLastSerialDigitEven(WidgetManager widgetManager)
        {
            string serial = WidgetHelpers.GetSerialNumber(widgetManager);
            // Scans from the end for the last digit, skipping letters. For example, "AB3CD4" gives
            // 4, which is even, so true; "AB3CD" gives 3, so false.
            for (int i = serial.Length - 1; i >= 0; i--)
            {
                if (char.IsDigit(serial[i]))
                {
                    return (serial[i] - '0') % 2 == 0;
                }
            }
            return false;
        }
    }
}

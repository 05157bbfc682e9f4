using System.Collections.Generic;
using System.Linq;
using BombGame;

namespace Assets.Scripts.Rules
{
    /// <summary>
    /// LED patterns of the knob module, each with the direction the knob must point when the
    /// module's time runs out.
    /// </summary>
    public class NeedyKnobRuleSet : AbstractRuleSet
    {
        public List<bool[]> LEDConfigurations = new List<bool[]>();

        /// <summary>
        /// Parallel to LEDConfigurations.
        /// </summary>
        public List<Direction> Solutions = new List<Direction>();

        /// <summary>
        /// The direction for the pattern the module shows; None when it shows none the rules know.
        /// </summary>
        public Direction GetSolution(NeedyKnobComponent component)
        {
            if (component.LEDConfiguration != null)
            {
                for (int i = 0; i < LEDConfigurations.Count; i++)
                {
                    if (LEDConfigurations[i].SequenceEqual(component.LEDConfiguration))
                    {
                        return Solutions[i];
                    }
                }
            }
            return Direction.None;
        }
    }
}

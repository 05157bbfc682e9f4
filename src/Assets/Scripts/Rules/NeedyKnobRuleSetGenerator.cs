/*
 * Builds eight LED patterns of twelve lights, two per knob direction, stored in two parallel lists
 * where LEDConfigurations[i] is answered by Solutions[i]. The entries come in direction order: Up,
 * Up, Down, Down, Left, Left, Right, Right.
 */
using System.Collections.Generic;
using System.Linq;
using BombGame;

namespace Assets.Scripts.Rules
{
    /// <summary>
    /// Two distinct random LED patterns for each of the four knob directions.
    /// </summary>
    public class NeedyKnobRuleSetGenerator : AbstractRuleSetGenerator
    {
        public static readonly int NUM_LEDS = 12;

        public static readonly int CONFIGURATIONS_PER_DIRECTION = 2;

        protected static readonly Direction[] Directions = { Direction.Up, Direction.Down, Direction.Left, Direction.Right };

        protected override AbstractRuleSet CreateRules(bool useDefault)
        {
            NeedyKnobRuleSet rules = new NeedyKnobRuleSet();
            foreach (Direction direction in Directions)
            {
                for (int i = 0; i < CONFIGURATIONS_PER_DIRECTION; i++)
                {
                    bool[] configuration;
                    // Each light is a coin flip. A pattern equal to any earlier one, from any
                    // direction, is redrawn so that no pattern maps to two answers; with 4096
                    // possible patterns and eight needed, redraws are rare.
                    do
                    {
                        configuration = new bool[NUM_LEDS];
                        for (int led = 0; led < NUM_LEDS; led++)
                        {
                            configuration[led] = rand.Next(0, 2) == 1;
                        }
                    }
                    while (rules.LEDConfigurations.Any(c => c.SequenceEqual(configuration)));
                    rules.LEDConfigurations.Add(configuration);
                    rules.Solutions.Add(direction);
                }
            }
            return rules;
        }
    }
}

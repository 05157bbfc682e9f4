using log4net;

namespace Assets.Scripts.Rules
{
    /// <summary>
    /// Holds the rule set of every module kind, all generated from one seed. Modules judge answers
    /// by these sets and the bot's solvers pick answers from them, so both always agree.
    /// </summary>
    public class RuleManager
    {
        protected static ILog logger = LogManager.GetLogger(typeof(RuleManager));

        /// <summary>
        /// The seed of the standard rules, which the printed manual describes.
        /// </summary>
        public const int DEFAULT_SEED = 1;

        /// <summary>
        /// Shown as {[MANUAL_VERSION]}; rules from another seed add it after a dash.
        /// </summary>
        public const string MANUAL_VERSION = "241";

        private static RuleManager instance;

        /// <summary>
        /// Created with the default seed's rules on first use.
        /// </summary>
        public static RuleManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RuleManager();
                    instance.Initialize();
                }
                return instance;
            }
        }

        public int Seed { get; protected set; }

        public ButtonRuleSet ButtonRuleSet { get; protected set; }
        public KeypadRuleSet KeypadRuleSet { get; protected set; }
        public MazeRuleSet MazeRuleSet { get; protected set; }
        public MemoryRuleSet MemoryRuleSet { get; protected set; }
        public MorseCodeRuleSet MorseCodeRuleSet { get; protected set; }
        public NeedyKnobRuleSet NeedyKnobRuleSet { get; protected set; }
        public PasswordRuleSet PasswordRuleSet { get; protected set; }
        public RhythmHeavenRuleSet RhythmHeavenRuleSet { get; protected set; }
        public SimonRuleSet SimonRuleSet { get; protected set; }
        public VennWireRuleSet VennWireRuleSet { get; protected set; }
        public WhosOnFirstRuleSet WhosOnFirstRuleSet { get; protected set; }
        public WireRuleSet WireRuleSet { get; protected set; }
        public WireSequenceRuleSet WireSequenceRuleSet { get; protected set; }

        /// <summary>
        /// Generates every rule set from the seed.
        /// </summary>
        public void Initialize(int seed = DEFAULT_SEED)
        {
            Seed = seed;
            ButtonRuleSet = (ButtonRuleSet)new ButtonRuleSetGenerator().GenerateRuleSet(seed);
            KeypadRuleSet = (KeypadRuleSet)new KeypadRuleSetGenerator().GenerateRuleSet(seed);
            MazeRuleSet = (MazeRuleSet)new MazeRuleSetGenerator().GenerateRuleSet(seed);
            MemoryRuleSet = (MemoryRuleSet)new MemoryRuleSetGenerator().GenerateRuleSet(seed);
            MorseCodeRuleSet = (MorseCodeRuleSet)new MorseCodeRuleSetGenerator().GenerateRuleSet(seed);
            NeedyKnobRuleSet = (NeedyKnobRuleSet)new NeedyKnobRuleSetGenerator().GenerateRuleSet(seed);
            PasswordRuleSet = (PasswordRuleSet)new PasswordRuleSetGenerator().GenerateRuleSet(seed);
            RhythmHeavenRuleSet = (RhythmHeavenRuleSet)new RhythmHeavenRuleSetGenerator().GenerateRuleSet(seed);
            SimonRuleSet = (SimonRuleSet)new SimonRuleSetGenerator().GenerateRuleSet(seed);
            VennWireRuleSet = (VennWireRuleSet)new VennWireRuleSetGenerator().GenerateRuleSet(seed);
            WhosOnFirstRuleSet = (WhosOnFirstRuleSet)new WhosOnFirstRuleSetGenerator().GenerateRuleSet(seed);
            WireRuleSet = (WireRuleSet)new WireRuleSetGenerator().GenerateRuleSet(seed);
            WireSequenceRuleSet = (WireSequenceRuleSet)new WireSequenceRuleSetGenerator().GenerateRuleSet(seed);
            logger.InfoFormat("Rules generated from seed {0} (manual version {1})", seed, GetManualVersion());
        }

        public string GetManualVersion()
        {
            return Seed == DEFAULT_SEED ? MANUAL_VERSION : MANUAL_VERSION + "-" + Seed;
        }
    }
}

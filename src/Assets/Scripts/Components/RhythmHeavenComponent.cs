/*
 * Runs a timed rhythm puzzle on the bomb. A RhythmMaker drives one cycle per TimePerCycle, with
 * sounds and callbacks registered at fractions of that cycle in Awake. Pressing the start button
 * fills a queue of actions, and once per cycle a callback dequeues the next one and has the
 * SubComponentMachine swap in that piece; dequeuing None passes the module. Each press arrives
 * through the machine's OnInteract event and is counted and checked against the rule set and the
 * isValidTime window around the hit at 4/6. A press the rules reject gives a strike, and a
 * rejected press, a press outside the window or a missed press each stop the run and requeue the
 * start button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using Assets.Scripts.Records;

using UnityEngine;

namespace Assets.Scripts.Components
{
	public class RhythmHeavenComponent : BombComponent
	{
		public SubComponentMachine SubComponents;
		public ScrollingIndicator Indicator;

		public Animator ActionFeedback;
		public VertexColor ActionFeedbackGlow;
		public Animator LightGlowAnimator;

		public double TimePerCycle;
		public AudioClip TickClip;
		public double TickLeadInTime;
		public AudioClip QuarterTickClip;
		public double QuarterTickLeadInTime;
		public AudioClip HitClip;
		public double HitLeadInTime;
		public AudioClip FillerClip;
		public double FillerLeadInTime;

		// Exact time of interaction isn't valid, so there's a delta around that time of valid input
		public double HitValue;
		/// <summary>
		/// Width of the input window in cycle units, centred on the hit at 4/6; for example 0.1
		/// makes presses valid from about 0.617 to 0.717 of the cycle.
		/// </summary>
		public double ValidRegion;

		/// <summary>
		/// True only between the two window events registered in Awake, and read when a press
		/// arrives.
		/// </summary>
		protected bool isValidTime;

		protected RhythmMaker rhythmMaker;
		/// <summary>
		/// Non-generic queue of Action objects, consumed one per cycle; entries are cast back to
		/// Action on Peek and Dequeue.
		/// </summary>
		protected Queue actionQueue;

		/// <summary>
		/// Per-run press counts, zeroed by OnStartButtonPress and passed to the rule set's
		/// ShouldInteract.
		/// </summary>
		protected int wireCount;
		protected int fuseCount;
		protected int switchCount;
		protected int knobCount;
		protected int totalCount;

		protected override void Awake ()
		{
			base.Awake();

			actionQueue = new Queue();

			var markerScale = Indicator.IndicatorMarker.localScale;
			// The marker height tracks ValidRegion as a share of one third of the cycle:
			// ValidRegion 0.1 with an indicator y scale of 1 gives 0.1 / (1/3) = 0.3.
			markerScale.y = Indicator.transform.localScale.y * ((float)ValidRegion / (1f/3f));
			Indicator.IndicatorMarker.localScale = markerScale;

			// Setup rhythm maker
			rhythmMaker = new RhythmMaker(TimePerCycle, RhythmMaker.SchedulingType.None);
			// The indicator keeps this RhythmMaker so Freeze can convert seconds into cycle
			// values.
			Indicator.Init(rhythmMaker);

			// Setup events and clips
			SetupAndRegisterClip(0, FillerClip, FillerLeadInTime);
			// Filler sounds land on every sixth of the cycle, continuing from the one at 0.
			SetupAndRegisterClip(1d/6d, FillerClip, FillerLeadInTime);
			SetupAndRegisterClip(2d/6d, FillerClip, FillerLeadInTime);
			SetupAndRegisterClip(3d/6d, FillerClip, FillerLeadInTime);
			SetupAndRegisterClip(4d/6d, FillerClip, FillerLeadInTime);
			SetupAndRegisterClip(5d/6d, FillerClip, FillerLeadInTime);

			// The tick marks the start of each cycle, the moment a newly switched piece finishes
			// arriving.
			SetupAndRegisterClip(0, TickClip, TickLeadInTime);
			// Have to know to start switching components
			var switchComponentsValue = 0 - rhythmMaker.TimeToValue(TickLeadInTime) + 1;
			rhythmMaker.AddRhythmEvent(switchComponentsValue, (passedValue, newValue, beatStartDSPTime, currentDSPTime) =>
			{
				var comp = GetNextSubCompoent();
				SubComponents.SwitchToComponent(comp, true, (float)TickLeadInTime, 0);

				// Dequeuing None means every queued action has been played, so the module passes
				// and the rhythm stops.
				if (comp == RhythmSubComponent.SubComponentType.None)
				{
					HandlePass();
					rhythmMaker.StopRhythm(0);
				}
			});

			// Quarter ticks at 2/6 and 3/6 precede the hit clip at 4/6, the centre of the input
			// window.
			SetupAndRegisterClip(2d/6d, QuarterTickClip, QuarterTickLeadInTime);
			SetupAndRegisterClip(3d/6d, QuarterTickClip, QuarterTickLeadInTime);

			SetupAndRegisterClip(4d/6d, HitClip, HitLeadInTime);

			// Have to know when interaction is valid
			rhythmMaker.AddRhythmEvent(4d/6d - ValidRegion/2, (passedValue, newValue, beatStartDSPTime, currentDSPTime) =>
			{
				isValidTime = true;
			});

			// We also need to know when it's not valid without waiting for user input
			var invalidInputValue = 4d/6d + ValidRegion/2;
			// When the window closes, a piece left untouched stops and resets the run without a
			// strike, unless the next queued action is None; Peek leaves that action for the
			// switch event to dequeue.
			rhythmMaker.AddRhythmEvent(invalidInputValue, (passedValue, newValue, beatStartDSPTime, currentDSPTime) =>
			{
				// Weird syntax in case this event is interrupted
				if (!SubComponents.CurrentSubComponent.Interacted
					&& ((Action)actionQueue.Peek()).NextComponent != RhythmSubComponent.SubComponentType.None)
				{
					logger.Info("Failed to interact. Stopping.");
					StopAndReset();
				}

				isValidTime = false;
			});

			// The failure check must run before the swap dequeues the next action; for example a
			// lead-in worth 0.25 puts the swap at 0.75, and ValidRegion 0.2 ends the window at
			// about 0.767, so this is logged.
			if (invalidInputValue >= switchComponentsValue)
			{
				logger.ErrorFormat("Switching components will occur before we know if the user " +
					"has made an incorrect interaction because the end of valid input is {0} and the " +
					"components will be scheduled to switch at {1}", invalidInputValue, switchComponentsValue);
			}
		}

		/// <summary>
		/// Gives each registered sound its own AudioSource on this object, so the same clip at
		/// different cycle values uses separate sources; playOnAwake is off and RhythmMaker is
		/// handed the source with its lead-in time.
		/// </summary>
		private void SetupAndRegisterClip(double value, AudioClip clip, double leadInTime)
		{
			var source = gameObject.AddComponent<AudioSource>();

			source.clip = clip;
			source.playOnAwake = false;
			source.dopplerLevel = 0;

			rhythmMaker.RegisterSound(value, new RhythmMaker.Sound()
			{
				Source = source,
				LeadInTime = leadInTime,
			});
		}

		protected override void OnEnable ()
		{
			base.OnEnable();
			SubComponents.OnInteract += OnSubComponentInteract;
		}

		protected override void OnDisable ()
		{
			base.OnDisable();
			SubComponents.OnInteract -= OnSubComponentInteract;
		}

		protected override void Start ()
		{
			base.Start();
			// Shows the start button in place with no animation; the machine's own Awake leaves
			// None showing.
			SubComponents.SwitchToComponent(RhythmSubComponent.SubComponentType.StartButton, false, 0, 0);
		}

		protected virtual void LateUpdate ()
		{
			// Runs each frame after Update: the rhythm handles any due events, then the indicator
			// follows the new Value unless it is catching up from a freeze.
			rhythmMaker.UpdateRhythm();
			Indicator.UpdateScroll((float)rhythmMaker.Value);
		}

		[ContextMenu("Start")]
		protected virtual void OnStartButtonPress ()
		{
			totalCount = 0;
			wireCount = 0;
			fuseCount = 0;
			switchCount = 0;
			knobCount = 0;

			// nextTime is compared with AudioSettings.dspTime below, so it is a time on the DSP
			// clock.
			var nextTime = rhythmMaker.StartRhythm();

			var currentTime = AudioSettings.dspTime;

			// Put the warmup buttons moving in so they'll finish on the right beat
			SubComponents.SwitchToComponent(RhythmSubComponent.SubComponentType.WarmUpButton1, true, (float)TickLeadInTime, (float)(nextTime - currentTime - TickLeadInTime));

			// WarmUpButton2 is queued first because WarmUpButton1 is already moving in.
			PopulateQueue();
		}

		/// <summary>
		/// Builds one run: WarmUpButton2, then DontCutNumber hidden actions for a random target
		/// type, then None. Of the hidden actions, Threshold are the target and the rest are drawn
		/// from the other three types, each offering its own threshold minus one copies. Example:
		/// target Wire with WireDontCutNumber 6 and WireThreshold 3 keeps 3 shuffled fillers and
		/// adds 3 wires, six hidden actions in all.
		/// </summary>
		protected virtual void PopulateQueue ()
		{
			// Put the warmup buttons in the queue
			actionQueue.Enqueue(new Action()
			{
				NextComponent = RhythmSubComponent.SubComponentType.WarmUpButton2
			});

			// Select a random subcomponent to toggle
			RhythmSubComponent.SubComponentType targetSubComponent;
			// The integer Range excludes its maximum, so subIndex is 0 to 3 and each type is
			// equally likely.
			var subIndex = UnityEngine.Random.Range(0, 4);
			int inputCommand;
			int least;
			switch (subIndex)
			{
				case 0:
					targetSubComponent = RhythmSubComponent.SubComponentType.Wire;
					inputCommand = Assets.Scripts.Rules.RuleManager.Instance.RhythmHeavenRuleSet.WireDontCutNumber;
					least = Assets.Scripts.Rules.RuleManager.Instance.RhythmHeavenRuleSet.WireThreshold;
					break;

				case 1:
					targetSubComponent = RhythmSubComponent.SubComponentType.Fuse;
					inputCommand = Assets.Scripts.Rules.RuleManager.Instance.RhythmHeavenRuleSet.FuseDontCutNumber;
					least = Assets.Scripts.Rules.RuleManager.Instance.RhythmHeavenRuleSet.FuseThreshold;
					break;

				case 2:
					targetSubComponent = RhythmSubComponent.SubComponentType.Switch;
					inputCommand = Assets.Scripts.Rules.RuleManager.Instance.RhythmHeavenRuleSet.SwitchDontCutNumber;
					least = Assets.Scripts.Rules.RuleManager.Instance.RhythmHeavenRuleSet.SwitchThreshold;
					break;

				default:
					targetSubComponent = RhythmSubComponent.SubComponentType.Knob;
					inputCommand = Assets.Scripts.Rules.RuleManager.Instance.RhythmHeavenRuleSet.KnobDontCutNumber;
					least = Assets.Scripts.Rules.RuleManager.Instance.RhythmHeavenRuleSet.KnobThreshold;
					break;
			}
			var maximum = inputCommand;
			// Number of non-target actions kept in the run.
			var numActions = maximum - least;

			// Generate options - put in lesser options first
			var possibleActions = new List<Action>();
			for (var i = 0; i < 4; i++)
			{
				RhythmSubComponent.SubComponentType altTargetSubComponent;
				int altMinimum;
				switch (i)
				{
					case 0:
						altTargetSubComponent = RhythmSubComponent.SubComponentType.Wire;
						altMinimum = Assets.Scripts.Rules.RuleManager.Instance.RhythmHeavenRuleSet.WireThreshold - 1;
						break;

					case 1:
						altTargetSubComponent = RhythmSubComponent.SubComponentType.Fuse;
						altMinimum = Assets.Scripts.Rules.RuleManager.Instance.RhythmHeavenRuleSet.FuseThreshold - 1;
						break;

					case 2:
						altTargetSubComponent = RhythmSubComponent.SubComponentType.Switch;
						altMinimum = Assets.Scripts.Rules.RuleManager.Instance.RhythmHeavenRuleSet.SwitchThreshold - 1;
						break;

					default:
						altTargetSubComponent = RhythmSubComponent.SubComponentType.Knob;
						altMinimum = Assets.Scripts.Rules.RuleManager.Instance.RhythmHeavenRuleSet.KnobThreshold - 1;
						break;
				}

				if (altTargetSubComponent != targetSubComponent)
				{
					// Each other type offers one fewer copy than its threshold.
					for (var j = 0; j < altMinimum; j++)
					{
						possibleActions.Add(new Action()
						{
							NextComponent = altTargetSubComponent
						});
					}
				}
			}
			possibleActions.Shuffle();
			// Trims the shuffled fillers to numActions, keeping a random selection; at least
			// numActions fillers must be available.
			possibleActions.RemoveRange(numActions, possibleActions.Count - numActions);

			// Then add required amount of target component
			for (var i = 0; i < least; i++)
			{
				possibleActions.Add(new Action()
				{
					NextComponent = targetSubComponent
				});
			}

			possibleActions.Shuffle();

			// If the last hidden action is the target, it swaps with the first non-target entry,
			// so the action before None is not the target whenever any non-target exists.
			if (possibleActions[possibleActions.Count-1].NextComponent == targetSubComponent)
			{
				// Make sure last one isn't the interact component
				for (var i = 0; i < possibleActions.Count; i++)
				{
					if (possibleActions[i].NextComponent != targetSubComponent)
					{
						var temp = possibleActions[i];
						possibleActions[i] = possibleActions[possibleActions.Count-1];
						possibleActions[possibleActions.Count-1] = temp;
						break;
					}
				}
			}

			// Add hidden actions to list
			for (var i = 0; i < possibleActions.Count; i++)
			{
				actionQueue.Enqueue(possibleActions[i]);
			}

			// Finish with component system disable
			actionQueue.Enqueue(new Action()
			{
				NextComponent = RhythmSubComponent.SubComponentType.None
			});

			// Debug
			var sb = new StringBuilder();
			foreach (var f in actionQueue)
			{
				sb.Append("\n");
				sb.Append(((Action)f).NextComponent);
			}
			logger.InfoFormat("Populated queue for threshold of subcomponent {0}: Queue contents: {1}", targetSubComponent, sb.ToString());
		}

		/// <summary>
		/// Stops the rhythm and replaces every pending action with StartButton, so the next dequeue
		/// brings back the start button.
		/// </summary>
		protected virtual void StopAndReset ()
		{
			rhythmMaker.StopRhythm(0);

			actionQueue.Clear();
			actionQueue.Enqueue(new Action()
			{
				NextComponent = RhythmSubComponent.SubComponentType.StartButton
			});
		}

		protected virtual void OnSubComponentInteract (RhythmSubComponent.SubComponentType subComponent)
		{
			switch (subComponent)
			{
				case RhythmSubComponent.SubComponentType.None:
					break;

				case RhythmSubComponent.SubComponentType.StartButton:
					OnStartButtonPress();
					break;

				case RhythmSubComponent.SubComponentType.WarmUpButton1:
				case RhythmSubComponent.SubComponentType.WarmUpButton2:
				case RhythmSubComponent.SubComponentType.Wire:
				case RhythmSubComponent.SubComponentType.Fuse:
				case RhythmSubComponent.SubComponentType.Switch:
				case RhythmSubComponent.SubComponentType.Knob:

					// The indicator pauses on each press, then catches up to the rhythm.
					Indicator.Freeze();

					// Warm-up presses change no count but are still checked against the current
					// counts.
					var interactionCorrect = CountInteraction(subComponent);
					if (!interactionCorrect)
					{
						logger.Info("Should not have interacted!");
						HandleStrike(InteractionTypeEnum.Rhythm);
					}

					// If we've interacted at the time where the other action should happen, they messed up
					if (!isValidTime || !interactionCorrect)
					{
						// A rejected press was already struck above; it and a press outside the
						// window both end the run with the red flash.
						StopAndReset();

						ActionFeedback.Play("FlashRed");
						ActionFeedbackGlow.VertColor = Color.red;
						LightGlowAnimator.Play("GlowScale");
					}
					else
					{
						ActionFeedback.Play("FlashGreen");
						ActionFeedbackGlow.VertColor = Color.green;
						LightGlowAnimator.Play("GlowScale");
					}
					break;
			}
		}

		/// <summary>
		/// Removes and returns the front action; the queue must not be empty when the switch event
		/// fires.
		/// </summary>
		protected virtual RhythmSubComponent.SubComponentType GetNextSubCompoent ()
		{
			var nextAction = actionQueue.Dequeue() as Action;
			return nextAction.NextComponent;
		}

		/// <summary>
		/// Increments the total and the matching type count for playable pieces, then asks the rule
		/// set whether a press at these counts is allowed.
		/// </summary>
		protected virtual bool CountInteraction (RhythmSubComponent.SubComponentType type)
		{
			switch (type)
			{
				case RhythmSubComponent.SubComponentType.Wire:
					totalCount++;
					wireCount++;
					break;
				case RhythmSubComponent.SubComponentType.Fuse:
					totalCount++;
					fuseCount++;
					break;
				case RhythmSubComponent.SubComponentType.Switch:
					totalCount++;
					switchCount++;
					break;
				case RhythmSubComponent.SubComponentType.Knob:
					totalCount++;
					knobCount++;
					break;
			}

			return Assets.Scripts.Rules.RuleManager.Instance.RhythmHeavenRuleSet.ShouldInteract(totalCount, wireCount, fuseCount, switchCount, knobCount);
		}

		/// <summary>
		/// Queue entry naming the piece to show next; ToString makes log output show the type.
		/// </summary>
		protected class Action
		{
			public RhythmSubComponent.SubComponentType NextComponent;

			public override string ToString ()
			{
				return NextComponent.ToString();
			}
		}
	}
}

/*
 * Runs the Simon module: it picks a random colour sequence and replays a growing prefix of it on
 * the buttons, with tones. It checks each press against a solution map built from the serial
 * number and the strike count. One PlaySequence coroutine reschedules itself to replay the prefix,
 * and every press restarts it. Finishing a stage lengthens the prefix, and passing the full
 * sequence passes the module. The module must be activated before presses count, because a press
 * while inactive is a strike.
 */
using Assets.Scripts.Records;
using Assets.Scripts.Rules;
using System.Collections;
using UnityEngine;

public class SimonComponent : BombComponent, IButtonParent
{
    /// <summary>
    /// Tone frequencies for the buttons, placed in button-index order by the tones array below.
    /// </summary>
    protected static readonly float C = 554.37f;
    protected static readonly float E = 659.25f;
    protected static readonly float G = 783.99f;
    protected static readonly float B = 987.77f;

    public ToneGenerator toneGenerator;

    public float NoteTime = 0.6f;

    public float PlaySequenceDelay = 5f;

    public float PassSequenceDelay = 2f;

    public SimonButton[] buttons;

    /// <summary>
    /// The current stage shows sequence steps 0 through lastIndex, so stage one shows a single
    /// step.
    /// </summary>
    protected int lastIndex;

    protected int[] currentSequence;

    /// <summary>
    /// Position within the shown steps that the next press has to match.
    /// </summary>
    protected int solveProgress;

    protected Color[] colors = new Color[]
    {
        Color.red,
        Color.blue,
        Color.green,
        Color.yellow
    };

    protected float[] tones = new float[]
    {
        SimonComponent.C,
        SimonComponent.E,
        SimonComponent.G,
        SimonComponent.B
    };

    protected override void Awake()
    {
        base.Awake();
        this.ComponentType = Assets.Scripts.Missions.ComponentTypeEnum.Simon;
    }

    protected override void Start()
    {
        base.Start();
        this.InitSequence();
        // Each button's index is its position in the buttons array, and currentSequence values
        // index that same array.
        int buttonIndex = 0;
        foreach (SimonButton simonButton in this.buttons)
        {
            simonButton.ParentComponent = this;
            simonButton.ButtonIndex = buttonIndex;
            buttonIndex++;
        }
        this.solveProgress = 0;
        this.lastIndex = 0;
    }

    public override void Activate()
    {
        base.Activate();
        foreach (SimonButton simonButton in this.buttons)
        {
            simonButton.Active = true;
        }
        base.StartCoroutine(this.PlaySequence(this.PassSequenceDelay));
    }

    protected void InitSequence()
    {
        // The integer Random.Range excludes its upper bound, so the sequence has 3, 4 or 5 steps.
        int sequenceLength = UnityEngine.Random.Range(3, 6);
        this.currentSequence = new int[sequenceLength];
        for (int i = 0; i < this.currentSequence.Length; i++)
        {
            this.currentSequence[i] = UnityEngine.Random.Range(0, SimonRuleSetGenerator.NUM_BUTTONS);
        }
    }

    protected IEnumerator PlaySequence(float delay)
    {
        if (!this.IsSolved)
        {
            yield return new WaitForSeconds(delay);
            // This reset comes after the wait, so a player who idles for a full delay during entry
            // must start the stage again.
            this.solveProgress = 0;
            if (this.IsActive)
            {
                int i = 0;
                while (i <= this.lastIndex && i < this.currentSequence.Length)
                {
                    this.buttons[this.currentSequence[i]].Glow();
                    // The first stage only flashes. Tones play once at least two steps are shown.
                    if (this.lastIndex > 0)
                    {
                        this.toneGenerator.PlayTune(new float[]
                        {
                            this.tones[this.currentSequence[i]]
                        });
                    }
                    yield return new WaitForSeconds(this.NoteTime);
                    i++;
                }
            }
            // The replay repeats every PlaySequenceDelay until the module is solved.
            base.StartCoroutine(this.PlaySequence(this.PlaySequenceDelay));
        }
        yield break;
    }

    public int GetNextIndexToPress()
    {
        return this.MapToSolution(this.currentSequence[this.solveProgress]);
    }

    public int MapToSolution(int index)
    {
        // The map depends on the current strike count, so the button that each colour needs can
        // change after a strike.
        int[] solutionMap = RuleManager.Instance.SimonRuleSet.GetSolutionMap(WidgetHelpers.GetSerialNumber(this.Bomb.WidgetManager), this.Bomb.NumStrikes);
        return solutionMap[index];
    }

    public bool ButtonDown(int index)
    {
        if (!this.IsActive)
        {
            base.HandleStrike(InteractionTypeEnum.PushButton);
            return false;
        }
        if (this.IsSolved)
        {
            return false;
        }
        base.StopAllCoroutines();
        // A press restarts the replay countdown, so the sequence is not replayed while the player
        // is still entering it.
        base.StartCoroutine(this.PlaySequence(this.PlaySequenceDelay));
        this.toneGenerator.PlayTune(new float[]
        {
            this.tones[index]
        });
        base.logger.Info("Button Pressed: " + index);
        // Example: with sequence [2,0,3] and lastIndex 1, the player presses map[2] and then
        // map[0]. After the second press solveProgress becomes 2, which is greater than 1, so the
        // stage ends.
        if (this.MapToSolution(this.currentSequence[this.solveProgress]) == index)
        {
            base.logger.Info("Solve Progress: " + this.solveProgress);
            this.solveProgress++;
            if (this.solveProgress > this.lastIndex)
            {
                this.lastIndex++;
                this.solveProgress = 0;
                base.StopAllCoroutines();
                base.StartCoroutine(this.PlaySequence(this.PassSequenceDelay));
                // Stage three of a three-step sequence raises lastIndex to 3, so the module passes
                // and the replay just scheduled is stopped.
                if (this.lastIndex >= this.currentSequence.Length)
                {
                    this.HandlePass();
                    base.StopAllCoroutines();
                }
            }
        }
        else
        {
            // A wrong press restarts the current stage from its first step, and a strike is
            // recorded.
            this.solveProgress = 0;
            base.HandleStrike(InteractionTypeEnum.PushButton);
        }
        return false;
    }

    public bool ButtonUp(int index)
    {
        return false;
    }

    public bool IsLocked()
    {
        return this.Bomb.HasDetonated;
    }
}

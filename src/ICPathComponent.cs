/*
 * Builds a puzzle in which a random seven-bit pattern, shown on status lights, passes through
 * three rows of chips with random types to decide which wires are hot. Start must call AddChips,
 * CreatePattern and SetupWires in that order, because SetupWires feeds startPattern through the
 * chips to count the hot wires. Trace j of a row is bit 6 - j of the sequence. Cutting a hot wire
 * lowers finalHotWires and passes the module when it reaches zero; cutting any other wire is a
 * strike.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Records;
using UnityEngine;
using Random = UnityEngine.Random;

public class ICPathComponent : BombComponent, IWireParent
{

    public ICChip ChipPrefab;

    public GameObject TopLeft;
    public float ChipHSpacing;
    public float ChipVSpacing;

    public StatusLight[] HotLights;
    public SnippableWire[] Wires;

    private int startPattern;

    private List<List<ICChip>> chips;

    private int finalHotWires;

    private const int TRACES_PER_ROW = 7;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        AddChips();
        CreatePattern();
        SetupWires();
    }

    // Update is called once per frame
    void Update () {
	}

    private void AddChips()
    {
        chips = new List<List<ICChip>>();
        for (int i = 0; i < 3; i++)
        {
            List<ICChip> layer = new List<ICChip>();
            ICChip prevChip = null;
            for (int j = 0; j < ICPathComponent.TRACES_PER_ROW - 1; j++)
            {
                // Skip gaps with existing chips
                if (prevChip == null || prevChip.Position + prevChip.NumProngs - 1 < j)
                {
                    // Counts the traces from j to 5, so at j = 5 the value is 1 and AddChip forces
                    // a single prong.
                    int availableTraces = ICPathComponent.TRACES_PER_ROW - j - 1;
                    prevChip = AddChip(i, j, availableTraces);
                    layer.Add(prevChip);
                }
            }
            // Each chip is related to the next chip by definition - ie: the output of every chip in one layer is a single trace. 
            layer.Add(AddChip(i, ICPathComponent.TRACES_PER_ROW - 1, 1));
            chips.Add(layer);
        }
    }

    private ICChip AddChip(int row, int position, int availableTraces)
    {
        // Columns step along x by ChipHSpacing per trace, and rows step toward negative z by
        // ChipVSpacing.
        Vector3 chipPos = new Vector3(TopLeft.transform.position.x + ChipHSpacing*position, TopLeft.transform.position.y, TopLeft.transform.position.z - ChipVSpacing*row);
        ICChip chip = Instantiate(ChipPrefab, chipPos, Quaternion.identity);
        chip.transform.parent = transform;
        // Unity's integer Random.Range excludes its maximum, so chips get 1 to 3 prongs.
        int numProngs = availableTraces > 1 ? Random.Range(1, 4) : 1;
        chip.SetNumProngs(numProngs);
        chip.Position = position;
        return chip;
    }

    private void CreatePattern()
    {
        // Picks seven random bits (0 to 127) and forces bit 0 on; for example, 64 becomes 65.
        int pattern = Random.Range(0, 128);
        pattern |= 0x1;
        startPattern = pattern;
        // Lights are filled from the end, so the last light shows bit 0 and light i shows bit
        // Length - 1 - i.
        for (int i = (HotLights.Length - 1); i >= 0; i--)
        {
            if ((pattern & 0x1) > 0)
            {
                HotLights[i].SetPass();
            }
            pattern = pattern >> 1;
        }
    }

    private int ProcessLayer(List<ICChip> chips, int lastSequence)
    {
        int sequence = 0;
        foreach (ICChip chip in chips)
        {
            // Each chip returns its output already shifted to its own traces, so OR-ing merges the
            // whole row into one sequence.
            sequence = sequence | chip.FilterSequence(lastSequence, ICPathComponent.TRACES_PER_ROW);
        }
        return sequence;
    }

    private int CheckLayers()
    {
        // Recomputed from startPattern on every call; the chips and the pattern do not change
        // after Start, so every call gives the same result.
        int sequence = startPattern;
        foreach (List<ICChip> curChips in chips)
        {
            sequence = ProcessLayer(curChips, sequence);
        }
        return sequence;
    }

    private void SetupWires()
    {
        finalHotWires = 0;
        int sequence = CheckLayers();
        // Wire i reads bit Wires.Length - 1 - i, the same mapping that WireSnipped uses.
        for (int i = (Wires.Length - 1); i >= 0; i--)
        {
            Wires[i].SetColor(BombGame.WireColor.red);
            Wires[i].WireIndex = i;
            Wires[i].ParentComponent = this;
            if ((sequence & 0x1) == 1)
            {
                finalHotWires++;
            }
            sequence = sequence >> 1;
        }
    }

    public void WireSnipped(int index)
    {
        int sequence = CheckLayers();
        // Moves the snipped wire's bit down to bit 0. With 7 wires, index 6 needs no shift and
        // index 0 shifts by 6.
        sequence = sequence >> (Wires.Length - index - 1);
        if ((sequence & 0x1) == 1)
        {
            finalHotWires--;
        }
        else
        {
            HandleStrike(InteractionTypeEnum.CutWire);
        }

        // Checked after every snip, so the pass fires on the cut that removes the last hot wire.
        if (finalHotWires == 0)
        {
            HandlePass();
        }
    }
}

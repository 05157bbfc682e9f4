/*
 * Represents one chip in the path puzzle. SetNumProngs picks the chip's type at random from a pool
 * chosen by prong count. FilterSequence applies that type's filters to the chip's slice of a bit
 * sequence and returns the result at the same trace positions.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class ICChip : MonoBehaviour {

    public int NumProngs;
    public GameObject IC2;
    public GameObject IC3;
    public TextMesh Label;
    public int Position = 0;

    private ICChipType[] chip3Types = new ICChipType[]{
        ICChipType.LS13(), ICChipType.RS13(), ICChipType.MN3(), ICChipType.NM3()
    };
    private ICChipType[] chip2Types = new ICChipType[]{
        ICChipType.S4(), ICChipType.X4()
    };

    private ICChipType type;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void SetNumProngs(int num)
    {
        NumProngs = num;
        IC2.SetActive(false);
        IC3.SetActive(false);
        // One prong gives a pass-through spacer. Any count other than 1 or 2 uses the three-prong
        // pool, and Unity's integer Random.Range excludes its maximum, so every pool entry can be
        // picked.
        if (NumProngs == 1)
        {
            type = ICChipType.Spacer();
        }
        else if (NumProngs == 2)
        {
            IC2.SetActive(true);
            type = chip2Types[Random.Range(0, chip2Types.Length)];
        }
        else
        {
            IC3.SetActive(true);
            type = chip3Types[Random.Range(0, chip3Types.Length)];
        }
        Label.text = type.Label;
    }

    public int FilterSequence(int sequence, int sequenceLength)
    {
        //move sequence into local reference frame
        sequence = sequence >> (sequenceLength - Position - NumProngs);
        int andResult = 0;
        Debug.Log(type.Label + " pos: " + Position + " Sequence: " + sequence);
        for (int i = 0; i < type.AndFilters.Length; i++)
        {
            // A zero filter never sets a bit. Because each loop pass shifts left, the first filter
            // ends up as the highest output bit once the extra shift is undone.
            if (type.AndFilters[i] > 0 && (sequence & type.AndFilters[i]) == type.AndFilters[i])
            {
                andResult = andResult | 1;
            }
            andResult = andResult << 1;
        }
        andResult = andResult >> 1;
        int orResult = 0;
        for (int i = 0; i < type.OrFilters.Length; i++)
        {
            if ((sequence & type.OrFilters[i]) > 0)
            {
                orResult = orResult | 1;
            }
            orResult = orResult << 1;
        }
        orResult = orResult >> 1;

        // Shifts the outputs back under this chip's traces so ProcessLayer can OR every chip's
        // result together.
        return (andResult | orResult) << (sequenceLength - Position - NumProngs);
    }

}

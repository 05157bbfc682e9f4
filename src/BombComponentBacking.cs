/*
 * Switches a component slot between a normal and a deep backing by activating exactly one of two
 * child objects. Start applies Normal only when nothing set CurrentBacking earlier, so a value
 * assigned before Start survives.
 */
using UnityEngine;

public class BombComponentBacking : MonoBehaviour
{
    public GameObject BackingNormal;
    public GameObject BackingDeep;

    protected bool wasSet = false;
    protected BackingType currentBacking = BackingType.Normal;

    public BackingType CurrentBacking
    {
        get { return currentBacking; }
        // Both backing objects must be assigned, since the setter touches each of them.
        set
        {
            wasSet = true;
            currentBacking = value;

            if (value == BackingType.Deep)
            {
                BackingDeep.SetActive(true);
                BackingNormal.SetActive(false);
            }
            else
            {
                BackingDeep.SetActive(false);
                BackingNormal.SetActive(true);
            }
        }
    }

    private void Start()
    {
        if (!wasSet)
        {
            CurrentBacking = BackingType.Normal;
        }
    }

    public enum BackingType
    {
        Normal,
        Deep,
    }
}

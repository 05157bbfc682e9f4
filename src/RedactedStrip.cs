/*
 * Holds inspector-assigned strip GameObjects and has no behaviour of its own.
 */
using UnityEngine;

public class RedactedStrip : MonoBehaviour
{
	public GameObject[] Strips;
}

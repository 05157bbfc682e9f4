/*
 * Marks where a holdable spawns, gives it a HoldableTarget, and stores its cell in the parent
 * Selectable's child grid.
 */
using UnityEngine;

public class HoldableSpawnPoint : MonoBehaviour
{
	public HoldableTarget HoldableTarget;

	public int SelectableIndexX;

	public int SelectableIndexY;

	public static HoldableSpawnPoint CreateHoldableSpawnPoint(GameObject spawn, Vector3 position, Quaternion rotation, int animationIndex, int x, int y)
	{
		// Adds the component to spawn, plus a child SpawnTarget. The child gets the given world
		// pose before it is parented, and parenting keeps that pose.
		HoldableSpawnPoint holdableSpawnPoint = spawn.AddComponent<HoldableSpawnPoint>();
		GameObject gameObject = new GameObject("SpawnTarget");
		gameObject.transform.position = position;
		gameObject.transform.rotation = rotation;
		gameObject.transform.parent = holdableSpawnPoint.transform;
		holdableSpawnPoint.HoldableTarget = gameObject.AddComponent<HoldableTarget>();
		holdableSpawnPoint.HoldableTarget.AnimationIndex = animationIndex;
		holdableSpawnPoint.SelectableIndexX = x;
		holdableSpawnPoint.SelectableIndexY = y;
		return holdableSpawnPoint;
	}
}

/*
 * Spins its object around the Y axis in local space at Speed degrees per second.
 */
using UnityEngine;

public class RotateSlowly : MonoBehaviour
{
	public float Speed = 1f;

	private float yRotation;

	private void Update()
	{
		yRotation += Speed * Time.deltaTime;
		base.transform.localRotation = Quaternion.Euler(0f, yRotation, 0f);
	}
}

/*
 * A component whose Start and Update hooks are empty.
 */
using UnityEngine;

public class ModService : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}

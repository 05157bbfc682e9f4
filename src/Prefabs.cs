using UnityEngine;

/// <summary>
/// Description of prefabs.
/// </summary>
public class Prefabs : MonoBehaviour
{
	/// <summary>Singleton instance.</summary>
	public static Prefabs Instance;

	/// <summary>Prefab of a little LED used in Expert One Module</summary>
	public StatusLight StatusLightPrefab;

	/// <summary>Emissive unit for the stage indicators on the Bomb Binder</summary>
	public GameObject StageIndicatorLED_On;

	/// <summary>Non-emissive unit for the stage indicators on the Bomb Binder</summary>
	public GameObject StageIndicatorLED_Off;

	/// <summary>The prefab of the facility fail bar.</summary>
	public DeathBar DeathBarPrefab;

	/// <summary>The prefab of the needy timer.</summary>
	public NeedyTimer NeedyTimerPrefab;

	public GameObject[] MusicPrefabs;
	public GameObject MusicControllerPrefab;

	public BombGenerator BombGenerator;

	protected virtual void Awake()
	{
		// The last instance to wake wins, and Instance stays null until then. A subclass that
		// overrides Awake must call base to keep it set.
		Instance = this;
	}
}

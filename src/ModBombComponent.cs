using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using UnityEngine;

/// <summary>
/// The game's bomb component for a mod module: it passes the KMBombModule's pass and strike on to
/// the bomb and starts the module with the round.
/// </summary>
public class ModBombComponent : BombComponent
{
	/// <summary>
	/// Called once on the loaded prefab, right after this component is added beside the proxy.
	/// </summary>
	public void OnLoadFromBundle()
	{
		ComponentType = ComponentTypeEnum.Mod;
		IsSolvable = true;
	}

	protected override void Awake()
	{
		base.Awake();

		KMBombModule proxy = GetComponent<KMBombModule>();
		proxy.OnPass = delegate
		{
			HandlePass();
			return true;
		};
		proxy.OnStrike = delegate
		{
			HandleStrike(InteractionTypeEnum.Other);
			return true;
		};
	}

	public override void Activate()
	{
		base.Activate();

		KMBombModule proxy = GetComponent<KMBombModule>();
		if (proxy.OnActivate != null)
		{
			proxy.OnActivate();
		}
	}

	/// <summary>
	/// The mod's ModuleType ID.
	/// </summary>
	public string GetModComponentType()
	{
		return GetComponent<KMBombModule>().ModuleType;
	}

	public override string GetModuleDisplayName()
	{
		return GetComponent<KMBombModule>().ModuleDisplayName;
	}
}

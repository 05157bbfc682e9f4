using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using UnityEngine;

/// <summary>
/// The game's needy component for a mod needy module: the game's countdown, cooldown and activation
/// rules, with the KMNeedyModule told of each start, stop and expiry.
/// </summary>
public class ModNeedyComponent : NeedyComponent
{
	/// <summary>
	/// Called once on the loaded prefab, right after this component is added beside the proxy.
	/// </summary>
	public void OnLoadFromBundle()
	{
		ComponentType = ComponentTypeEnum.NeedyMod;
		IsSolvable = false;
	}

	protected override void Awake()
	{
		KMNeedyModule proxy = GetComponent<KMNeedyModule>();

		// Copied before base.Awake, which builds the needy timer from it.
		CountdownTime = proxy.CountdownTime;

		base.Awake();

		proxy.OnPass = delegate
		{
			HandlePass();
			OnSolved();
			return true;
		};
		proxy.OnStrike = delegate
		{
			HandleStrike(InteractionTypeEnum.Needy);
			return true;
		};
	}

	public override void Activate()
	{
		base.Activate();

		KMNeedyModule proxy = GetComponent<KMNeedyModule>();
		if (proxy.OnActivate != null)
		{
			proxy.OnActivate();
		}
	}

	protected override void ChangeState(NeedyStateEnum newState)
	{
		NeedyStateEnum oldState = State;
		base.ChangeState(newState);

		KMNeedyModule proxy = GetComponent<KMNeedyModule>();
		if (proxy == null)
		{
			return;
		}
		if (newState == NeedyStateEnum.Running && oldState != NeedyStateEnum.Running)
		{
			if (proxy.OnNeedyActivation != null)
			{
				proxy.OnNeedyActivation();
			}
		}
		else if (oldState == NeedyStateEnum.Running && newState != NeedyStateEnum.Running)
		{
			if (proxy.OnNeedyDeactivation != null)
			{
				proxy.OnNeedyDeactivation();
			}
		}
	}

	protected override void OnTimerExpired()
	{
		KMNeedyModule proxy = GetComponent<KMNeedyModule>();
		if (proxy.OnTimerExpired != null)
		{
			proxy.OnTimerExpired();
		}

		base.OnTimerExpired();
	}

	public string GetModComponentType()
	{
		return GetComponent<KMNeedyModule>().ModuleType;
	}

	public override string GetModuleDisplayName()
	{
		return GetComponent<KMNeedyModule>().ModuleDisplayName;
	}
}

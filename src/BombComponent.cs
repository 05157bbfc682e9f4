using System;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using log4net;
using UnityEngine;

/// <summary>
/// Base of every part placed on a bomb: modules, needy modules, the timer and empty slots. A
/// module reports a right answer with HandlePass and a mistake with HandleStrike; the bomb it sits
/// on counts them.
/// </summary>
public class BombComponent : MonoBehaviour
{
	public delegate bool ComponentPassEvent(BombComponent source);
	public delegate bool ComponentStrikeEvent(BombComponent source);

	public ComponentTypeEnum ComponentType;

	/// <summary>
	/// Needy modules, the timer and empty slots are not solvable and do not count towards defusal.
	/// </summary>
	public bool IsSolvable = true;

	/// <summary>
	/// Set by the bomb; a call with this component is a pass, counted as HandlePass counts it.
	/// </summary>
	[NonSerialized]
	public ComponentPassEvent OnPass;

	/// <summary>
	/// Set by the bomb; a call with this component is a strike, counted as HandleStrike counts it.
	/// </summary>
	[NonSerialized]
	public ComponentStrikeEvent OnStrike;

	protected ILog logger;

	[NonSerialized]
	private Bomb bomb;

	public BombComponent()
	{
		logger = LogManager.GetLogger(GetType());
	}

	/// <summary>
	/// The bomb this component sits on; found among the parents when the bomb has not set it.
	/// </summary>
	public Bomb Bomb
	{
		get
		{
			if (bomb == null)
			{
				bomb = GetComponentInParent<Bomb>();
			}
			return bomb;
		}
		set
		{
			bomb = value;
		}
	}

	public bool IsActive { get; protected set; }

	public bool IsSolved { get; protected set; }

	public bool IsFocused { get; protected set; }

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
	}

	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDisable()
	{
	}

	/// <summary>
	/// Called by the bomb when the lights come on and the round starts.
	/// </summary>
	public virtual void Activate()
	{
		IsActive = true;
		logger.DebugFormat("{0} activated", name);
	}

	public virtual string GetModuleDisplayName()
	{
		return MissionUtil.GetLocalizedModuleName(ComponentType);
	}

	/// <summary>
	/// Called before the component's static meshes are combined; every part must be active then.
	/// </summary>
	public virtual void PrepareForBatch()
	{
	}

	public virtual void BatchComplete()
	{
	}

	public void Focused()
	{
		IsFocused = true;
	}

	public void Defocused()
	{
		IsFocused = false;
	}

	/// <summary>
	/// A solvable component passes only once. A needy one may pass every cycle. True when the
	/// bomb took the pass.
	/// </summary>
	public bool HandlePass()
	{
		if (IsSolvable)
		{
			if (IsSolved)
			{
				return false;
			}
			IsSolved = true;
			StatusLight statusLight = GetStatusLight();
			if (statusLight != null)
			{
				statusLight.SetPass();
			}
		}
		logger.InfoFormat("{0} passed", name);
		return Bomb != null && Bomb.OnPass(this);
	}

	/// <summary>
	/// Records the strike for the round, if a round is being recorded, then gives it to the bomb.
	/// True when the bomb took the strike.
	/// </summary>
	public bool HandleStrike(InteractionTypeEnum interactionType)
	{
		logger.InfoFormat("{0} strike ({1})", name, interactionType);
		StatusLight light = GetStatusLight();
		if (light != null)
		{
			light.FlashStrike();
		}
		if (Bomb != null && RecordManager.Instance != null && RecordManager.Instance.GetCurrentRecord() != null)
		{
			RecordManager.Instance.RecordStrike(new StrikeSource
			{
				ComponentType = ComponentType,
				InteractionType = interactionType,
				Time = Bomb.GetTimer().TimeElapsed,
				ComponentName = GetModuleDisplayName()
			});
		}
		return Bomb != null && Bomb.OnStrike(this);
	}

	/// <summary>
	/// The light of the module's own status light holder, if it has one (needy modules do not).
	/// </summary>
	protected StatusLight GetStatusLight()
	{
		StatusLightParent statusLightParent = GetComponentInChildren<StatusLightParent>();
		return statusLightParent != null ? statusLightParent.StatusLight : null;
	}
}

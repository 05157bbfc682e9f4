using System.Collections.Generic;
using Assets.Scripts.Missions;
using Assets.Scripts.Progression;
using Assets.Scripts.Records;
using Assets.Scripts.Stats;
using log4net;
using UnityEngine;

/// <summary>
/// A bomb: its faces and the components on them, the timer, the edgework widgets and the strike
/// count. It is defused when its last solvable component passes, and explodes when its strikes
/// reach NumStrikesToLose or its timer runs out.
/// </summary>
public class Bomb : MonoBehaviour
{
	protected static ILog logger = LogManager.GetLogger(typeof(Bomb));

	public List<BombFace> Faces;

	/// <summary>
	/// Areas on the casing where widgets may be placed.
	/// </summary>
	public List<GameObject> WidgetAreas;

	public Transform visualTransform;

	/// <summary>
	/// Uniform scale applied to the bomb when it starts.
	/// </summary>
	public float Scale = 1f;

	/// <summary>
	/// The seed the bomb was generated from.
	/// </summary>
	public int Seed;

	/// <summary>
	/// The strike that reaches this count explodes the bomb.
	/// </summary>
	public int NumStrikesToLose = 3;

	/// <summary>
	/// Every component on the bomb, the timer and empty slots included. Components found under the
	/// bomb are added when it starts.
	/// </summary>
	public List<BombComponent> BombComponents = new List<BombComponent>();

	protected TimerComponent timer;

	protected bool isSolved;

	public Bomb()
	{
		WidgetManager = new WidgetManager();
	}

	public WidgetManager WidgetManager { get; set; }

	public int NumStrikes { get; protected set; }

	public bool HasDetonated { get; protected set; }

	protected virtual void Start()
	{
		if (Scale != 1f)
		{
			transform.localScale = transform.localScale * Scale;
		}
		HookComponents();
	}

	/// <summary>
	/// Adds the components found under the bomb and points each one's pass and strike at the bomb,
	/// through the component's HandlePass and HandleStrike, so that a module counts the same
	/// whichever of the two it calls.
	/// </summary>
	protected void HookComponents()
	{
		foreach (BombComponent component in GetComponentsInChildren<BombComponent>(true))
		{
			if (!BombComponents.Contains(component))
			{
				BombComponents.Add(component);
			}
		}
		foreach (BombComponent component in BombComponents)
		{
			// Every module has set its own type by now, so one still Empty fills an empty slot.
			if (component.ComponentType == ComponentTypeEnum.Empty)
			{
				component.IsSolvable = false;
			}
			component.Bomb = this;
			component.OnPass = source => source.HandlePass();
			component.OnStrike = source => source.HandleStrike(InteractionTypeEnum.Other);
		}
		UpdateStrikeIndicator();
	}

	public TimerComponent GetTimer()
	{
		if (timer == null)
		{
			foreach (BombComponent component in BombComponents)
			{
				if (component is TimerComponent)
				{
					timer = (TimerComponent)component;
				}
			}
			if (timer == null)
			{
				timer = GetComponentInChildren<TimerComponent>(true);
			}
		}
		return timer;
	}

	/// <summary>
	/// Anchors on all faces, less the one that holds the timer. Read from the faces' anchors, so it
	/// also answers on a prefab.
	/// </summary>
	public int GetMaxModules()
	{
		int total = 0;
		if (Faces != null)
		{
			foreach (BombFace face in Faces)
			{
				if (face.Anchors != null)
				{
					total += face.Anchors.Count;
				}
			}
		}
		return total - 1;
	}

	public void ActivateComponents()
	{
		HookComponents();
		foreach (BombComponent component in BombComponents)
		{
			component.Activate();
		}
	}

	public int GetSolvableComponentCount()
	{
		int count = 0;
		foreach (BombComponent component in BombComponents)
		{
			if (component.IsSolvable)
			{
				count++;
			}
		}
		return count;
	}

	public int GetSolvedComponentCount()
	{
		int count = 0;
		foreach (BombComponent component in BombComponents)
		{
			if (component.IsSolvable && component.IsSolved)
			{
				count++;
			}
		}
		return count;
	}

	public bool IsSolved()
	{
		return isSolved;
	}

	/// <summary>
	/// A pass from one of the components; the pass of the last solvable one defuses the bomb.
	/// </summary>
	public bool OnPass(BombComponent source)
	{
		if (HasDetonated)
		{
			return false;
		}
		bool finalPass = !isSolved && source.IsSolvable && GetSolvedComponentCount() >= GetSolvableComponentCount();
		logger.InfoFormat("Pass from {0}: {1} of {2} solved", source.name, GetSolvedComponentCount(), GetSolvableComponentCount());
		if (source.IsSolvable && IsInGameplay())
		{
			// A module disarmed: its type joins the progression's, whose count is the module-type progress.
			StatsManager.Instance.RecordStatChange(StatsIDs.STAT_MODULES_DISARMED, 1);
			ProgressionManager.Instance.RecordDisarmedComponent(source.ComponentType);
			StatsManager.Instance.ReplaceStatValue(StatsIDs.STAT_MODULE_TYPE_PROGRESS, ProgressionManager.Instance.GetDisarmedComponentTypes().Length);
		}
		if (Events.BombComponentEvents.OnComponentPass != null)
		{
			Events.BombComponentEvents.OnComponentPass(source, finalPass);
		}
		if (finalPass)
		{
			isSolved = true;
			if (GetTimer() != null)
			{
				GetTimer().StopTimer();
			}
			logger.Info("Bomb defused");
			if (Events.BombEvents.OnBombSolved != null)
			{
				Events.BombEvents.OnBombSolved();
			}
			if (IsInGameplay())
			{
				StatsManager.Instance.RecordStatChange(StatsIDs.STAT_BOMBS_DEFUSED, 1);
				StatsManager.Instance.RecordAchievementUnlock(StatsIDs.ACHIEVEMENT_ID_FIRST_BOMB);
				SceneManager.Instance.GameplayState.OnBombSolved();
			}
		}
		return true;
	}

	/// <summary>
	/// A strike from a component, or from no component (null) when it comes from elsewhere.
	/// </summary>
	public bool OnStrike(BombComponent source)
	{
		if (HasDetonated || isSolved)
		{
			return false;
		}
		NumStrikes++;
		if (IsInGameplay())
		{
			StatsManager.Instance.RecordStatChange(StatsIDs.STAT_STRIKES, 1);
		}
		bool finalStrike = NumStrikes >= NumStrikesToLose;
		logger.InfoFormat("Strike from {0}: {1} of {2}", source != null ? source.name : "(none)", NumStrikes, NumStrikesToLose);
		UpdateStrikeIndicator();
		if (Events.BombComponentEvents.OnComponentStrike != null)
		{
			Events.BombComponentEvents.OnComponentStrike(source, finalStrike);
		}
		if (finalStrike)
		{
			Detonate(GameResultEnum.ExplodedDueToStrikes);
		}
		return true;
	}

	/// <summary>
	/// Called by the timer when it reaches zero.
	/// </summary>
	public void OnTimerExpired()
	{
		if (!isSolved)
		{
			Detonate(GameResultEnum.ExplodedDueToTime);
		}
	}

	protected void Detonate(GameResultEnum result)
	{
		if (HasDetonated)
		{
			return;
		}
		HasDetonated = true;
		TimerComponent bombTimer = GetTimer();
		if (bombTimer != null)
		{
			bombTimer.StopTimer();
		}
		logger.InfoFormat("Bomb exploded: {0}", result);
		if (IsInGameplay())
		{
			StatsManager.Instance.RecordStatChange(StatsIDs.STAT_BOMBS_EXPLODED, 1);
			RecordManager.Instance.SetResult(result, bombTimer != null ? bombTimer.TimeElapsed : 0f, SceneManager.Instance.GameplayState.GetElapsedRealTime());
		}
		if (Events.BombEvents.OnBombDetonated != null)
		{
			Events.BombEvents.OnBombDetonated();
		}
		if (IsInGameplay())
		{
			SceneManager.Instance.GameplayState.OnDetonate();
		}
	}

	protected void UpdateStrikeIndicator()
	{
		TimerComponent bombTimer = GetTimer();
		if (bombTimer != null)
		{
			bombTimer.ShowStrikes(NumStrikes, NumStrikesToLose);
		}
	}

	/// <summary>
	/// True when this bomb belongs to a running gameplay round, which then hears of its end.
	/// </summary>
	protected bool IsInGameplay()
	{
		return SceneManager.Instance != null && SceneManager.Instance.GameplayState != null && SceneManager.Instance.GameplayState.Bombs != null && SceneManager.Instance.GameplayState.Bombs.Contains(this);
	}
}

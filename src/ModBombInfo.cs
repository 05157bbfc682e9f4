/*
 * Answers KMBombInfo queries about the bomb in SceneManager's current GameplayState and relays
 * bomb detonation and solve events to KMBombInfo's callbacks. Awake attaches every query handler
 * and subscribes to the static bomb events, and OnDestroy removes only those event subscriptions.
 * Each query goes through GetBomb, which yields null outside gameplay, and then falls back to
 * zero, an empty string or a new empty list.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Missions;
using UnityEngine;

public class ModBombInfo : MonoBehaviour
{
	public float GetTime()
	{
		Bomb bomb = this.GetBomb();
		if (bomb == null)
		{
			return 0f;
		}
		return bomb.GetTimer().TimeRemaining;
	}

	public string GetFormattedTime()
	{
		Bomb bomb = this.GetBomb();
		if (bomb == null)
		{
			return string.Empty;
		}
		return bomb.GetTimer().GetFormattedTime(bomb.GetTimer().TimeRemaining, true);
	}

	public int GetStrikes()
	{
		Bomb bomb = this.GetBomb();
		if (bomb == null)
		{
			return 0;
		}
		return bomb.NumStrikes;
	}

	protected Bomb GetBomb()
	{
		// Every link of the chain is tested, so callers only check one null result; only the
		// GameplayState.Bomb property is read.
		if (SceneManager.Instance == null || SceneManager.Instance.GameplayState == null || SceneManager.Instance.GameplayState.Bomb == null)
		{
			return null;
		}
		return SceneManager.Instance.GameplayState.Bomb;
	}

	protected List<BombComponent> GetBombComponents()
	{
		Bomb bomb = this.GetBomb();
		if (bomb != null)
		{
			return bomb.BombComponents;
		}
		return new List<BombComponent>();
	}

	protected List<Widget> GetWidgets()
	{
		Bomb bomb = this.GetBomb();
		if (bomb != null)
		{
			return bomb.WidgetManager.GetWidgets();
		}
		return new List<Widget>();
	}

	protected string GetBombComponentName(BombComponent comp)
	{
		return comp.GetModuleDisplayName();
	}

	public List<string> GetModuleNames()
	{
		List<string> moduleNames = new List<string>();
		using (List<BombComponent>.Enumerator enumerator = this.GetBombComponents().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				BombComponent bombComponent = enumerator.Current;
				// Empty slots and the timer are skipped, and each other component adds its display
				// name once per instance, so two copies of one module give that name twice.
				if (bombComponent.ComponentType != ComponentTypeEnum.Empty && bombComponent.ComponentType != ComponentTypeEnum.Timer)
				{
					moduleNames.Add(this.GetBombComponentName(bombComponent));
				}
			}
		}
		return moduleNames;
	}

	public List<string> GetSolvableModuleNames()
	{
		List<string> solvableModuleNames = new List<string>();
		using (List<BombComponent>.Enumerator enumerator = this.GetBombComponents().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				BombComponent bombComponent = enumerator.Current;
				if (bombComponent.IsSolvable)
				{
					solvableModuleNames.Add(this.GetBombComponentName(bombComponent));
				}
			}
		}
		return solvableModuleNames;
	}

	public List<string> GetSolvedModuleNames()
	{
		List<string> solvedModuleNames = new List<string>();
		using (List<BombComponent>.Enumerator enumerator = this.GetBombComponents().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				BombComponent bombComponent = enumerator.Current;
				// A component counts as solved only when it is also solvable.
				if (bombComponent.IsSolvable && bombComponent.IsSolved)
				{
					solvedModuleNames.Add(this.GetBombComponentName(bombComponent));
				}
			}
		}
		return solvedModuleNames;
	}

	public List<string> GetWidgetQueryResponses(string queryKey, string queryInfo)
	{
		Bomb bomb = this.GetBomb();
		// Unlike GetWidgets, this also returns an empty list for a bomb without a WidgetManager.
		if (bomb == null || bomb.WidgetManager == null)
		{
			return new List<string>();
		}
		return bomb.WidgetManager.GetWidgetQueryResponses(queryKey, queryInfo);
	}

	protected void OnBombDetonated()
	{
		// The callbacks are optional, and the null test avoids invoking an unassigned delegate.
		if (base.GetComponent<KMBombInfo>().OnBombExploded != null)
		{
			base.GetComponent<KMBombInfo>().OnBombExploded();
		}
	}

	protected void OnBombSolved()
	{
		if (base.GetComponent<KMBombInfo>().OnBombSolved != null)
		{
			base.GetComponent<KMBombInfo>().OnBombSolved();
		}
	}

	protected bool IsBombPresent()
	{
		return this.GetBomb() != null;
	}

	private void Awake()
	{
		KMBombInfo bombInfo = base.GetComponent<KMBombInfo>();
		bombInfo.TimeHandler += this.GetTime;
		bombInfo.FormattedTimeHandler += this.GetFormattedTime;
		bombInfo.StrikesHandler += this.GetStrikes;
		bombInfo.ModuleNamesHandler += this.GetModuleNames;
		bombInfo.SolvableModuleNamesHandler += this.GetSolvableModuleNames;
		bombInfo.SolvedModuleNamesHandler += this.GetSolvedModuleNames;
		bombInfo.WidgetQueryResponsesHandler += this.GetWidgetQueryResponses;
		bombInfo.IsBombPresentHandler += this.IsBombPresent;
		// The bomb events are static, so these subscriptions are removed in OnDestroy; otherwise a
		// destroyed component would still be called.
		Events.BombEvents.OnBombDetonated += this.OnBombDetonated;
		Events.BombEvents.OnBombSolved += this.OnBombSolved;
	}

	private void OnDestroy()
	{
		Events.BombEvents.OnBombDetonated -= this.OnBombDetonated;
		Events.BombEvents.OnBombSolved -= this.OnBombSolved;
	}
}

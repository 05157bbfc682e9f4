using System;
using System.Collections.Generic;

/// <summary>
/// Mod kit: how to build the bomb of a mod mission: time, strikes, widgets and the pools its
/// modules are drawn from.
/// </summary>
[Serializable]
public class KMGeneratorSetting
{
	/// <summary>
	/// Seconds on the timer.
	/// </summary>
	public int TimeLimit = 300;

	/// <summary>
	/// Strikes that explode the bomb.
	/// </summary>
	public int NumStrikes = 3;

	/// <summary>
	/// Seconds into the round before needy modules may start.
	/// </summary>
	public int TimeBeforeNeedyActivation = 90;

	public bool FrontFaceOnly;

	public int OptionalWidgetCount = 5;

	public List<KMComponentPool> ComponentPools = new List<KMComponentPool>();
}

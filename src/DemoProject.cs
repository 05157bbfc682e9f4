/*
 * An asset describing a demo: the mission and seed to play, the scene objects to record by name
 * and data type, and the recorded data. GetNumTicks returns the length of the longest recording,
 * or zero when there is no data.
 */
using UnityEngine;

using System;

using Assets.Scripts.Missions;
using Assets.Scripts.DemoRecorder;

public class DemoProject : ScriptableObject
{
	[Serializable]
	public struct Target
	{
		public DemoRecorderData.DataTypeEnum DataType;
		public string ObjectName;
	}

	public Mission Mission;
	public int Seed;
	public Target[] Targets;

	public DemoRecorderData[] Data;

	public int GetNumTicks()
	{
		int ticks = 0;
		if(Data != null)
		{
			foreach(DemoRecorderData d in Data)
			{
				if(d.Ticks.Count > ticks)
					ticks = d.Ticks.Count;
			}
		}
		return ticks;
	}
}

/*
 * Describes one test mission, either a mission ID or freeplay settings, together with its bomb
 * seeds. ToString labels it by whichever source applies, and Clone makes a shallow copy.
 */
using Assets.Scripts.Settings;
using System;
using UnityEngine;

namespace Assets.Scripts.AutomatedTesting
{
	[Serializable]
	public class TestMissionData : ICloneable
	{
		public string MissionID;

		public FreeplaySettings FreeplaySettings;

		public bool OverrideBombSeed;

		/// <summary>
		/// Both seeds default to -1. The requested seed is printed only when OverrideBombSeed is
		/// true.
		/// </summary>
		public int RequestedBombSeed = -1;
		[HideInInspector]
		public int ActualBombSeed = -1;

		public override string ToString()
		{
			var missionString = string.Empty;
			// A null FreeplaySettings means the mission ID is shown. Otherwise the ID is ignored.
			if (FreeplaySettings == null)
			{
				missionString = string.Format("Mission: {0}", MissionID);
			}
			else
			{
				missionString = string.Format("Freeplay: {0}", FreeplaySettings.ToString());
			}
			if (OverrideBombSeed)
			{
				return string.Format("{0} RequestedBombSeed: {1} ActualBombSeed: {2}", missionString, RequestedBombSeed, ActualBombSeed);
			}
			return string.Format("{0} ActualBombSeed: {1}", missionString, ActualBombSeed);
		}

		public object Clone()
		{
			// A shallow copy: fields are copied as they stand, so referenced objects are shared
			// with the clone.
			return MemberwiseClone();
		}
	}
}

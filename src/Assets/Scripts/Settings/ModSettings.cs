/*
 * A serializable list of disabled mod paths, empty rather than null by default.
 */
using System;
using UnityEngine;
using log4net;
using Assets.Scripts.Platform;

namespace Assets.Scripts.Settings
{
	[Serializable]
	public class ModSettings
	{
		public string[] DisabledModPaths = new string[0];
	}
}

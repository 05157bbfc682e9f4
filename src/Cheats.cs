/*
 * Holds the enabled cheats in one lazily created shared instance: EnableCheat logs a warning and
 * adds to a set, and IsCheatEnabled tests that set.
 */
using System.Collections.Generic;
using log4net;

/// <summary>
/// Development cheats. All start disabled and stay so until EnableCheat is called.
/// </summary>
public class Cheats
{
	public enum CheatEnum
	{
		UnlockAllMissions,
		AllowInGameManual
	}

	protected static Cheats instance;
	protected static ILog logger = LogManager.GetLogger(typeof(Cheats));

	protected HashSet<CheatEnum> enabledCheats = new HashSet<CheatEnum>();

	protected Cheats()
	{
	}

	public static Cheats Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new Cheats();
			}

			return instance;
		}
	}

	public void EnableCheat(CheatEnum cheat)
	{
		logger.WarnFormat("Cheat enabled: {0}", cheat);
		// The set ignores repeats, so enabling a cheat twice logs twice but stores it once; no
		// code here removes a cheat.
		enabledCheats.Add(cheat);
	}

	public bool IsCheatEnabled(CheatEnum cheat)
	{
		return enabledCheats.Contains(cheat);
	}
}

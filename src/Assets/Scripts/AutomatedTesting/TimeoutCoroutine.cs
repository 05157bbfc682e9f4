/*
 * Creates a watchdog coroutine on the test manager. It logs an error with the creating call stack
 * once the given time elapses. Disposing it first stops the coroutine, so nothing is logged. It
 * suits a using block wrapped around a step that might hang.
 */
using System;
using System.Collections;
using System.Diagnostics;
using log4net;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.AutomatedTesting
{
	public class TimeoutCoroutine : IDisposable
	{
		protected static ILog logger = LogManager.GetLogger(typeof(TimeoutCoroutine));

		protected Coroutine timeoutCoroutine;
		protected string callingMethod;

		public TimeoutCoroutine(float time, bool useRealTime = false)
		{
			// Requires TestManager.Instance to be set. The coroutine runs on the manager, not on
			// this object.
			timeoutCoroutine = TestManager.Instance.StartCoroutine(DoTimeout(time, useRealTime));
			callingMethod = new System.Diagnostics.StackTrace().ToString();
		}

		protected IEnumerator DoTimeout(float time, bool useRealTime)
		{
			if(useRealTime)
			{
				yield return new WaitForSecondsRealtime(time);
			}
			else
			{
				yield return new WaitForSeconds(time);
			}
			// Expiry only logs. It does not stop or interrupt the guarded work.
			logger.ErrorFormat("Timeout coroutine started by {0} has expired! Time: {1} Realtime: {2}", callingMethod, time, useRealTime);
		}

		public void Dispose()
		{
			logger.DebugFormat("Disposing of timeout coroutine started by {0}", callingMethod);
			TestManager.Instance.StopCoroutine(timeoutCoroutine);
			timeoutCoroutine = null;
		}
	}
}

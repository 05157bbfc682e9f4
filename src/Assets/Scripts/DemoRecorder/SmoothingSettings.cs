using System;

namespace Assets.Scripts.DemoRecorder
{
	/// <summary>
	/// How demo playback eases a tracked object toward the recorded pose. A value type, so a
	/// playback controller always has settings (smoothing off by default).
	/// </summary>
	[Serializable]
	public struct SmoothingSettings
	{
		/// <summary>
		/// Off: the recorded pose is applied directly each tick.
		/// </summary>
		public bool SmoothingEnabled;

		/// <summary>
		/// Seconds the position takes to catch up (SmoothDamp's smooth time).
		/// </summary>
		public float SmoothingTime;

		/// <summary>
		/// Rotation slerp per second.
		/// </summary>
		public float SlerpAmount;
	}
}

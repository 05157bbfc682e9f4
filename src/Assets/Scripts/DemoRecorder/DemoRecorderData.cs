using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.DemoRecorder
{
	public struct TransformTick
	{
		/// <summary>
		/// Byte sizes: three floats and four floats.
		/// </summary>
		public Vector3 Position;		//12
		public Quaternion Rotation;		//16
	}

	/// <summary>
	/// The recorded data.
	/// </summary>
	public class DemoRecorderData : ScriptableObject
	{
		/// <summary>
		/// Playback matches recorded data to targets by this type, not by object name, so each type
		/// should appear once per project.
		/// </summary>
		public enum DataTypeEnum
		{
			// The transform data of the head-mounted display.
			HMD,
		}

		/// <summary>
		/// The type of data.
		/// </summary>
		public DataTypeEnum DataType;

		/// <summary>
		/// The tick index of when recording started in the demo.
		/// </summary>
		public int InitialTick;

		/// <summary>
		/// The ticks.
		/// </summary>
		public List<TransformTick> Ticks = new List<TransformTick>();
	}
}

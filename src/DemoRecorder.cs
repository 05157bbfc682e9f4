/*
 * Appends its GameObject's world pose to a DemoRecorderData on every physics step while recording.
 * The data object is created in Awake. StartRecording stamps the manager's tick on it, so playback
 * can line tick 0 up with the moment recording began.
 */
using UnityEngine;

public class DemoRecorder : MonoBehaviour
{
	public enum RecordingStateEnum
	{
		Stopped,
		Recording,
	}

	public RecordingStateEnum State;

	public Assets.Scripts.DemoRecorder.DemoRecorderData Data;

	// Use this for initialization
	void Awake ()
	{
		Data = ScriptableObject.CreateInstance<Assets.Scripts.DemoRecorder.DemoRecorderData>();
	}

	// Managing recording
	public void StartRecording(int initialTick)
	{
		// Playback subtracts this from the manager's CurrentTick to find the recorded index.
		Data.InitialTick = initialTick;

		ChangeState(RecordingStateEnum.Recording);
	}

	public void Stop()
	{
		ChangeState(RecordingStateEnum.Stopped);
	}

	protected void ChangeState(RecordingStateEnum newState)
	{
		if (State == newState)
			return;

		Debug.LogFormat("Changing state to {0}", newState);
		State = newState;
	}

	// Update is called once per frame
	public void FixedUpdate ()
	{
		switch (State)
		{
		case RecordingStateEnum.Stopped:
			break;
		case RecordingStateEnum.Recording:
			UpdateRecord();
			break;
		}
	}

	// Recording
	private void UpdateRecord()
	{
		// One tick is recorded per FixedUpdate, so list indices advance in step with the manager's
		// tick counter.
		Data.Ticks.Add(new Assets.Scripts.DemoRecorder.TransformTick()
		{
			Position = transform.position,
			Rotation = transform.rotation
		});
	}

	#region Misc
	public override string ToString ()
	{
		return string.Format ("{0} [{1}]", name, State);
	}
	#endregion
}

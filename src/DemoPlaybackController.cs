/*
 * Replays a recorded sequence of poses onto its GameObject, in step with a DemoRecorderManager's
 * CurrentTick. StartPlayback stores the manager, swaps VR camera components for a plain demo
 * camera when the data is HMD data, seeds the smoothing targets with the current pose and switches
 * to Playing. While Playing, each FixedUpdate reads the tick at CurrentTick minus InitialTick.
 * With smoothing off, it snaps the transform to that pose; with smoothing on, it only sets
 * targets, and Update eases the transform toward them every frame. Data and SmoothingSettings must
 * be assigned before playback starts.
 */
using UnityEngine;

using log4net;

using Assets.Scripts.DemoRecorder;
using Assets.Scripts.Stats;

public class DemoPlaybackController : MonoBehaviour
{
	public Assets.Scripts.DemoRecorder.DemoRecorderData Data;
	/// <summary>
	/// Update reads this every frame, so it must be assigned; the manager does this when it adds
	/// the component.
	/// </summary>
	public Assets.Scripts.DemoRecorder.SmoothingSettings SmoothingSettings;

	public enum PlaybackStateEnum
	{
		Stopped,
		Playing,
	}
	public PlaybackStateEnum State{ get; protected set; }

	protected DemoRecorderManager manager;
	protected Vector3 targetPosition;
	/// <summary>
	/// SmoothDamp state that carries the current speed from one frame to the next.
	/// </summary>
	protected Vector3 velocity;
	protected Quaternion targetRotation;

	void Awake ()
	{

	}

	public void StartPlayback(DemoRecorderManager manager)
	{
		this.manager = manager;

		// Make sure we're in a good state before we get the data
		switch(Data.DataType)
		{
		        case DemoRecorderData.DataTypeEnum.HMD:
			RemoveExistingCameraControls();
			break;
		}

		// Until the first recorded tick is reached, smoothing holds the current pose.
		targetPosition = transform.position;
		targetRotation = transform.rotation;

		ChangeState(PlaybackStateEnum.Playing);
	}

	void RemoveExistingCameraControls()
	{
		// Remove any VR controls on this object (and on its parents) and add a regular camera instead.

		if (Data.DataType == DemoRecorderData.DataTypeEnum.HMD)
		{
			// GetComponentInParent searches this object and its ancestors, so a rig or manager
			// higher up is removed too.
			OVRCameraRig ocr = GetComponentInParent<OVRCameraRig>();
			if (ocr != null)
				GameObject.Destroy(ocr);

			OVRManager om = GetComponentInParent<OVRManager>();
			if (om != null)
				GameObject.Destroy(om);

			Camera c = GetComponent<Camera>();
			if (c != null)
				GameObject.Destroy(c);

			AudioListener al = GetComponent<AudioListener>();
			if (al != null)
				GameObject.Destroy(al);

			// Instantiate a new camera, make it this object's child, and center it
			GameObject cameraPrefab = Resources.Load<GameObject>("All/Prefabs/DemoCamera");
			GameObject demoCamInstance = GameObject.Instantiate(cameraPrefab, Vector3.zero, Quaternion.identity);
			demoCamInstance.name = "DemoCamera";

			// Passing false keeps the local zero pose, so the new camera sits exactly at this
			// object's origin and follows it.
			demoCamInstance.transform.SetParent(transform, false);

			FixedCameraRig fcr = FindObjectOfType<FixedCameraRig>();
			if (fcr != null)
			{
				fcr.CenterCamera = demoCamInstance.GetComponent<Camera>();
				// Centring the fixed rig on the demo camera and disabling glance keeps the view
				// tied to the replayed head pose.
				fcr.AllowGlance = false;
			}
		}
	}

	public void Stop()
	{
		ChangeState(PlaybackStateEnum.Stopped);
	}

	protected void ChangeState(PlaybackStateEnum newState)
	{
		// Re-entering the current state does nothing.
		if (State == newState)
			return;

		State = newState;

		switch (State)
		{
		case PlaybackStateEnum.Stopped:
			break;
		case PlaybackStateEnum.Playing:
			break;
		}
	}

	public void FixedUpdate()
	{
		switch (State)
		{
		case PlaybackStateEnum.Stopped:
			break;
		case PlaybackStateEnum.Playing:
			UpdatePlayback();
			break;
		}
	}

	public void Update()
	{
		if (SmoothingSettings.SmoothingEnabled && State == PlaybackStateEnum.Playing)
		{
			// Position moves with a maximum speed of 10. Rotation closes SlerpAmount times
			// deltaTime of the remaining angle each frame, e.g. SlerpAmount 5 at 60 fps closes
			// about 8 percent per frame.
			transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, SmoothingSettings.SmoothingTime, 10, Time.deltaTime);
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, SmoothingSettings.SlerpAmount * Time.deltaTime);
		}
	}

	void OnDrawGizmosSelected()
	{
		Color oldColor = Gizmos.color;
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(transform.position, transform.position + transform.forward * 100);

		Gizmos.color = Color.red;
		// Red shows the pose playback is heading toward, and blue shows where the object faces
		// now.
		Gizmos.DrawLine(targetPosition, targetPosition + (targetRotation * Vector3.forward) * 100);

		Gizmos.color = oldColor;
	}

	#region Playback
	private void UpdatePlayback()
	{
		// Converts the shared clock to an index into this recording, e.g. CurrentTick 130 with
		// InitialTick 100 reads tick 30. Outside the recorded range the object keeps its last
		// pose.
		int currTick = manager.CurrentTick - Data.InitialTick;

		// Only recorded the ticks from initialTick on
		if (currTick < 0 || Data.Ticks.Count <= currTick)
			return;

		if (SmoothingSettings.SmoothingEnabled)
		{
			targetPosition = Data.Ticks[currTick].Position;
			targetRotation = Data.Ticks[currTick].Rotation;
		}
		else
		{
			transform.position = Data.Ticks[currTick].Position;
			transform.rotation = Data.Ticks[currTick].Rotation;
		}
	}
	#endregion

	#region Misc
	public override string ToString ()
	{
		return string.Format ("{0} [{1}]", name, State);
	}
	#endregion
}

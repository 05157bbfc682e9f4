/*
 * Turns this object about its local Y axis toward the angle for a BombGame.Direction, at
 * RotationSpeed degrees per second. Assigning a new TargetRotation records the start angle and
 * time and works out the end time. Update then interpolates between start and target each frame
 * until the target is reached.
 */
using UnityEngine;

public class Rotater : MonoBehaviour
{
	protected float targetEuler;

	protected float startEuler;

	protected float startSeconds;

	protected float endSeconds;

	protected BombGame.Direction targetRotation;

	public float RotationSpeed = 10.0f;

	public BombGame.Direction TargetRotation
	{
		get
		{
			return this.targetRotation;
		}
		set
		{
			// Assigning the current value again does nothing, so a turn already under way is not
			// restarted.
			if (this.targetRotation != value)
			{
				this.targetRotation = value;
				this.ConfigureTarget();
			}
		}
	}

	protected void ConfigureTarget()
	{
		this.startEuler = base.transform.localEulerAngles.y;
		this.startSeconds = Time.timeSinceLevelLoad;
		this.targetEuler = BombGame.Constants.EulerAngleFromRotation(this.TargetRotation);
		// Adding 360 is used when it gives the shorter turn. From 350 to 10 the plain delta is
		// 340, but 370 - 350 is 20, so the target becomes 370 and, at speed 10, the turn takes 2
		// seconds.
		if (Mathf.Abs(this.targetEuler - this.startEuler) > Mathf.Abs(this.targetEuler + 360f - this.startEuler))
		{
			this.targetEuler += 360f;
		}
		float angleDelta = this.targetEuler - this.startEuler;
		this.endSeconds = Mathf.Abs(angleDelta) / this.RotationSpeed + this.startSeconds;
	}

	private void Update()
	{
		if (this.startEuler != this.targetEuler)
		{
			// Progress goes past 1 after endSeconds. Mathf.Lerp clamps it, so the angle lands
			// exactly on targetEuler.
			float progress = (Time.timeSinceLevelLoad - this.startSeconds) / (this.endSeconds - this.startSeconds);
			Vector3 localEulerAngles = base.transform.localEulerAngles;
			localEulerAngles.y = Mathf.Lerp(this.startEuler, this.targetEuler, progress);
			base.transform.localEulerAngles = localEulerAngles;
			if (localEulerAngles.y == this.targetEuler)
			{
				// Once start equals target, later Updates skip the whole block until a new target
				// is set.
				this.startEuler = this.targetEuler;
				Rotater.Logger.Info("Rotater finished rotating to target: " + this.targetEuler);
			}
		}
	}

	protected static log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(Rotater));
}

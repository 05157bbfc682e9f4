/*
 * Slides this object back and forth along local X and places a cube five units out along a
 * followed transform's forward direction, so motion under the different update callbacks can be
 * compared. UpdateType chooses which of Update, FixedUpdate or LateUpdate drives DoUpdate; the
 * other two do nothing. With no transform assigned, DoUpdate picks up the platform player's active
 * center transform once it is available.
 */
using UnityEngine;

public class FollowCameraTest : MonoBehaviour
{
    public enum UpdateEnum
    { 
        FixedUpdate,
        Update,
        LateUpdate
    }

    public UpdateEnum UpdateType;
    public float Speed;
    public float Distance;

    public Transform TransformToFollow;
    public GameObject Cube;
    public bool Damp;

    /// <summary>
    /// Holds the travel direction between steps; it flips only after x passes the bound on that
    /// side.
    /// </summary>
    protected bool goingLeft;

    private void Update()
    {
        if (UpdateType == UpdateEnum.Update)
        {
            DoUpdate(Time.deltaTime);
        }
    }

    private void FixedUpdate()
    {
        if (UpdateType == UpdateEnum.FixedUpdate)
        {
            DoUpdate(Time.fixedDeltaTime);
        }
    }

    private void LateUpdate()
    {
        if (UpdateType == UpdateEnum.LateUpdate)
        {
            DoUpdate(Time.deltaTime);
        }
    }

    private void DoUpdate(float dt)
    {
        // With Speed 2 and dt 0.02 the object moves 0.04 units per step, so it passes ±Distance by
        // at most one step before turning.
        float amount = dt * Speed;
        if (goingLeft)
        {
            amount *= -1;
        }

        transform.localPosition = new Vector3(transform.localPosition.x + amount, transform.localPosition.y,
            transform.localPosition.z);
        if (goingLeft)
        {
            if (transform.localPosition.x < -Distance)
            {
                goingLeft = false;
            }
        }
        else
        {
            if (transform.localPosition.x > Distance)
            {
                goingLeft = true;
            }
        }

        Cube.GetComponent<MeshRenderer>().material.color = Color.red;

        if (TransformToFollow == null && Assets.Scripts.Platform.AbstractPlatformUtil.Instance != null && 
            Assets.Scripts.Platform.AbstractPlatformUtil.Instance.PlayerController != null && 
            Assets.Scripts.Platform.AbstractPlatformUtil.Instance.PlayerController.GetActiveCenterTransform() != null)
        {
            TransformToFollow = Assets.Scripts.Platform.AbstractPlatformUtil.Instance.PlayerController.GetActiveCenterTransform();
        }

        // Orient cube around transform forward
        if (TransformToFollow != null)
        {
            float distanceToOrient = 5f;
            if (Damp)
            {
                Quaternion desiredRotation = Quaternion.LookRotation(TransformToFollow.forward);
                // Force forward axis
                desiredRotation.x = 0;
                desiredRotation.z = 0;
                desiredRotation = Quaternion.Normalize(desiredRotation);

                Vector3 target = (desiredRotation * new Vector3(0, 0, 1)).normalized * distanceToOrient;
                Cube.transform.position = GetDamp(Cube.transform.position, target, .5f, Time.deltaTime);
            }
            else
            {
                // The undamped position uses the full forward vector, pitch included, measured
                // from the world origin.
                Cube.transform.position = TransformToFollow.forward * distanceToOrient;
            }
        }
    }

    protected Vector3 GetDamp(Vector3 source, Vector3 target, float smoothing, float dt)
    {
        // The factor 1 - smoothing^dt shrinks the gap by the smoothing ratio per second: with 0.5
        // and dt 1/60 it is about 0.0115 per frame, and after one second of frames half the
        // distance remains.
        return Vector3.Lerp(source, target, 1 - Mathf.Pow(smoothing, dt));
    }
}

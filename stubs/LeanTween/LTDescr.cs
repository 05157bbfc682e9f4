// Stand-in for LeanTween's LTDescr (one running tween: its target, easing, delay and callbacks).
using System;
using UnityEngine;

public class LTDescr
{
    internal enum Kind
    {
        Move,
        MoveLocal,
        MoveLocalY,
        RotateLocal,
        Scale,
        Float,
        Color,
        Vector
    }

    internal readonly Kind kind;
    internal readonly GameObject target;
    internal int id;
    internal bool active;
    internal Vector3 from;
    internal Vector3 to;
    internal Color fromColor;
    internal Color toColor;
    internal Action onComplete;

    // Slack for the sum of frame times, so a tween ends on the frame its time is reached.
    private const float Epsilon = 0.0001f;

    private readonly float time;
    private float delay;
    private float elapsed;
    private bool started;
    private bool paused;
    private LeanTweenType easeType = LeanTweenType.linear;
    private Action<float> onUpdateFloat;
    private Action<Color> onUpdateColor;
    private Action<Vector3> onUpdateVector3;

    internal LTDescr(Kind kind, GameObject target, Vector3 from, Vector3 to, float time)
    {
        this.kind = kind;
        this.target = target;
        this.from = from;
        this.to = to;
        this.time = time;
    }

    /// <summary>
    /// The id is just the tween's running number from LeanTween.Add, unlike LeanTween, whose
    /// uniqueId also packs a reuse counter into its upper bits.
    /// </summary>
    public int uniqueId
    {
        get { return id; }
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        this.easeType = easeType;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        onUpdateFloat = onUpdate;
        return this;
    }

    public LTDescr setOnUpdate(Action<Color> onUpdate)
    {
        onUpdateColor = onUpdate;
        return this;
    }

    public LTDescr setOnUpdate(Action<Vector3> onUpdate)
    {
        onUpdateVector3 = onUpdate;
        return this;
    }

    public LTDescr setOnUpdateColor(Action<Color> onUpdate)
    {
        onUpdateColor = onUpdate;
        return this;
    }

    public LTDescr pause()
    {
        paused = true;
        return this;
    }

    public LTDescr resume()
    {
        paused = false;
        return this;
    }

    public LTDescr cancel()
    {
        LeanTween.Remove(this);
        return this;
    }

    // Moves the tween on by dt seconds; true once it has reached its end.
    internal bool Advance(float dt)
    {
        if (paused)
        {
            return false;
        }
        elapsed += dt;
        if (elapsed + Epsilon < delay)
        {
            return false;
        }
        if (!started)
        {
            started = true;
            Begin();
        }
        float ratio = elapsed - delay + Epsilon >= time ? 1f : Mathf.Clamp01((elapsed - delay) / time);
        Apply(LTEasing.Evaluate(easeType, ratio));
        return ratio >= 1f;
    }

    private void Begin()
    {
        Transform transform = target.transform;
        switch (kind)
        {
            case Kind.Move:
                from = transform.position;
                break;
            case Kind.MoveLocal:
                from = transform.localPosition;
                break;
            case Kind.MoveLocalY:
                from = new Vector3(transform.localPosition.y, 0f, 0f);
                break;
            case Kind.RotateLocal:
                from = transform.localEulerAngles;
                to = new Vector3(ClosestAngle(from.x, to.x), ClosestAngle(from.y, to.y), ClosestAngle(from.z, to.z));
                break;
            case Kind.Scale:
                from = transform.localScale;
                break;
        }
    }

    private void Apply(float e)
    {
        if (kind == Kind.Color)
        {
            Color c = new Color(
                fromColor.r + (toColor.r - fromColor.r) * e,
                fromColor.g + (toColor.g - fromColor.g) * e,
                fromColor.b + (toColor.b - fromColor.b) * e,
                fromColor.a + (toColor.a - fromColor.a) * e);
            if (onUpdateColor != null)
            {
                onUpdateColor(c);
            }
            return;
        }

        Vector3 v = new Vector3(
            from.x + (to.x - from.x) * e,
            from.y + (to.y - from.y) * e,
            from.z + (to.z - from.z) * e);
        Transform transform = target.transform;
        switch (kind)
        {
            case Kind.Move:
                transform.position = v;
                break;
            case Kind.MoveLocal:
                transform.localPosition = v;
                break;
            case Kind.MoveLocalY:
                Vector3 local = transform.localPosition;
                local.y = v.x;
                transform.localPosition = local;
                break;
            case Kind.RotateLocal:
                transform.localEulerAngles = v;
                break;
            case Kind.Scale:
                transform.localScale = v;
                break;
        }
        if (onUpdateFloat != null)
        {
            onUpdateFloat(v.x);
        }
        if (onUpdateVector3 != null)
        {
            onUpdateVector3(v);
        }
    }

    // The target angle moved by whole turns to lie within 180 degrees of the start.
    private static float ClosestAngle(float fromAngle, float toAngle)
    {
        return fromAngle + Mathf.DeltaAngle(fromAngle, toAngle);
    }
}

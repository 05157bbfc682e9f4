// Stand-in for LeanTween's LeanTween class (starts, finds and cancels tweens; runs them each frame).
using System.Collections.Generic;
using UnityEngine;

public class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static int lastId;

    /// <summary>
    /// Here init only hooks the per-frame update, which Add does anyway, unlike LeanTween's init,
    /// which also builds its tween pool and the object that runs it.
    /// </summary>
    public static void init()
    {
        Hook();
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.Move, gameObject, Vector3.zero, to, time));
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.MoveLocal, gameObject, Vector3.zero, to, time));
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.MoveLocalY, gameObject, Vector3.zero, new Vector3(to, 0f, 0f), time));
    }

    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.RotateLocal, gameObject, Vector3.zero, to, time));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.Scale, gameObject, Vector3.zero, to, time));
    }

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.Float, gameObject, new Vector3(from, 0f, 0f), new Vector3(to, 0f, 0f), time));
    }

    public static LTDescr value(GameObject gameObject, Color from, Color to, float time)
    {
        LTDescr tween = new LTDescr(LTDescr.Kind.Color, gameObject, Vector3.zero, Vector3.zero, time);
        tween.fromColor = from;
        tween.toColor = to;
        return Add(tween);
    }

    public static LTDescr value(GameObject gameObject, System.Action<float> callOnUpdate, float from, float to, float time)
    {
        return value(gameObject, from, to, time).setOnUpdate(callOnUpdate);
    }

    public static LTDescr value(GameObject gameObject, System.Action<Color> callOnUpdate, Color from, Color to, float time)
    {
        return value(gameObject, from, to, time).setOnUpdate(callOnUpdate);
    }

    public static LTDescr value(GameObject gameObject, System.Action<Vector3> callOnUpdate, Vector3 from, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.Vector, gameObject, from, to, time)).setOnUpdate(callOnUpdate);
    }

    public static void cancel(GameObject gameObject)
    {
        foreach (LTDescr tween in tweens.FindAll(t => ReferenceEquals(t.target, gameObject)))
        {
            Remove(tween);
        }
    }

    public static bool isTweening(int uniqueId)
    {
        return tweens.Exists(t => t.uniqueId == uniqueId);
    }

    internal static void Remove(LTDescr tween)
    {
        tween.active = false;
        tweens.Remove(tween);
    }

    private static LTDescr Add(LTDescr tween)
    {
        Hook();
        tween.id = ++lastId;
        tween.active = true;
        tweens.Add(tween);
        return tween;
    }

    private static void Hook()
    {
        EngineStandIn.Engine.BeforeUpdate -= Update;
        EngineStandIn.Engine.BeforeUpdate += Update;
    }

    private static void Update()
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (!tween.active)
            {
                continue;
            }
            if (tween.target == null)
            {
                Remove(tween);
                continue;
            }
            if (tween.Advance(Time.deltaTime))
            {
                Remove(tween);
                if (tween.onComplete != null)
                {
                    tween.onComplete();
                }
            }
        }
    }
}

// Stand-in for LeanTween's easing functions (the curve of each LeanTweenType), internal helper.
using System;

internal static class LTEasing
{
    private const float BackOvershoot = 1.70158f;
    private static readonly float punchPeak = FindPunchPeak();

    internal static float Evaluate(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeInQuad:
                return t * t;
            case LeanTweenType.easeOutQuad:
                return t * (2f - t);
            case LeanTweenType.easeInOutQuad:
                return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            case LeanTweenType.easeInCubic:
                return t * t * t;
            case LeanTweenType.easeOutCubic:
                return Pow(t - 1f, 3) + 1f;
            case LeanTweenType.easeOutQuint:
                return Pow(t - 1f, 5) + 1f;
            case LeanTweenType.easeInSine:
                return 1f - (float)Math.Cos(t * Math.PI / 2.0);
            case LeanTweenType.easeInOutSine:
                return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
            case LeanTweenType.easeInBack:
                return t * t * ((BackOvershoot + 1f) * t - BackOvershoot);
            case LeanTweenType.easeOutBack:
                float u = t - 1f;
                return u * u * ((BackOvershoot + 1f) * u + BackOvershoot) + 1f;
            case LeanTweenType.punch:
                return Punch(t) / punchPeak;
            // Every other LeanTweenType, such as the elastic or bounce curves, falls back to
            // linear here, while LeanTween gives each its own curve.
            default:
                return t;
        }
    }

    private static float Pow(float x, int n)
    {
        return (float)Math.Pow(x, n);
    }

    // A shake that jumps out to its peak, swings back and forth with shrinking size, and ends at rest.
    private static float Punch(float t)
    {
        return (float)(Math.Sin(4.0 * Math.PI * t) * (1.0 - t) * (1.0 - t));
    }

    private static float FindPunchPeak()
    {
        float peak = 0f;
        for (int i = 0; i <= 1000; i++)
        {
            peak = Math.Max(peak, Punch(i / 1000f));
        }
        return peak;
    }
}

/*
 * Maps a 0–10 difficulty onto a needle angle and a red LED. Configure turns time per module and
 * mode flags into that value, and setting Difficulty tweens the needle and turns the LED off below
 * 6 or makes it blink faster as difficulty rises.
 */
using UnityEngine;

public class DifficultyIndicator : MonoBehaviour {

    public GameObject Needle;
    public AdjustableIntensityLED RedLED;
    public float MinDifficultyRotation, MaxDifficultyRotation;
    public float NeedleTime = .1f;
    public LeanTweenType TweenType = LeanTweenType.linear;

    protected float difficulty;
    public float Difficulty {
        get { return difficulty; }
        set {
            difficulty = value;
            // Difficulty 5 lands halfway between the two rotations, and values past 10 are clamped
            // to the max.
            var rotation = Mathf.Clamp(MinDifficultyRotation + (difficulty / 10) * (MaxDifficultyRotation - MinDifficultyRotation), MinDifficultyRotation, MaxDifficultyRotation);
            LeanTween.rotateLocal(Needle.gameObject, new Vector3(0, rotation, 0), NeedleTime).setEase(TweenType);
            if (difficulty < 6)
            {
                RedLED.SetIntensity(0f, .1f, true);
            } else
            {
                // Difficulty 6 gives a 0.3 s blink and difficulty 10 gives 0.1 s.
                var blinkDuration = Mathf.Clamp(.1f + (1f - (difficulty / 10)) * .5f, .1f, .5f);
                RedLED.Blink(blinkDuration, 1.0f);
            }
        }
    }

    public DifficultyIndicator() { }

    public void Configure(float secondsToSolve, int moduleCount, bool needyIncluded, bool hardcoreMode)
    {
        float difficultyMinutesPerModule = (secondsToSolve / 60f) / moduleCount;
        // One minute per module gives e − 1 ≈ 1.72, and half a minute gives about 6.39. A
        // moduleCount of 0 makes the minutes infinite and the result 0.
        float rawDifficulty = Mathf.Exp(1f / difficultyMinutesPerModule) - 1f;
        if (needyIncluded)
        {
            rawDifficulty += 1;
        }
        if (hardcoreMode)
        {
            rawDifficulty += 2;
        }
        float boundedDifficulty = Mathf.Clamp(rawDifficulty, 0, 10);
        Difficulty = boundedDifficulty;
    }
}

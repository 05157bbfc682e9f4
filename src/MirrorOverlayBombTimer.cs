using Assets.Scripts;
using TMPro;
using UnityEngine;

/// <summary>
/// Spectator overlay that shows the time left on the bomb of the running round, blank outside a
/// round or when the demo settings hide it.
/// </summary>
public class MirrorOverlayBombTimer : MonoBehaviour
{
    public TextMeshPro Text;

    protected void Update()
    {
        if (Text == null)
        {
            return;
        }
        Text.text = GetDisplayText();
    }

    protected string GetDisplayText()
    {
        if (DemoManager.Instance.Settings != null && DemoManager.Instance.Settings.HideTimerInMirrorOverlay)
        {
            return string.Empty;
        }
        if (SceneManager.Instance == null || SceneManager.Instance.GameplayState == null || SceneManager.Instance.CurrentState != SceneManager.State.Gameplay)
        {
            return string.Empty;
        }
        Bomb bomb = SceneManager.Instance.GameplayState.Bomb;
        if (bomb == null || bomb.GetTimer() == null)
        {
            return string.Empty;
        }
        TimerComponent timer = bomb.GetTimer();
        return timer.GetFormattedTime(timer.TimeRemaining, true);
    }
}

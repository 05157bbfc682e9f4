/*
 * Shows or hides this object's renderer when the environment lights switch. While enabled it
 * listens to the lights-off and lights-on events, and on enable it also syncs to the current
 * room's lighting. ShowOnLightsOn chooses whether the renderer is visible with the lights on or
 * off.
 */
using log4net;
using UnityEngine;
using Events;

public class HideOnLightsChange : MonoBehaviour
{
    protected static ILog logger = LogManager.GetLogger(typeof(HideOnLightsChange));

    [Tooltip("If true, disables renderer when the lights turn off, otherwise disables renderer when the lights turn on.")]
    public bool ShowOnLightsOn = true;

    /// <summary>
    /// Subscribing comes before the sync, so a lights change during the sync is also heard.
    /// </summary>
    protected virtual void OnEnable() {
        EnvironmentEvents.OnLightsOff += LightsOff;
        EnvironmentEvents.OnLightsOn += LightsOn;

        if (SceneManager.Instance != null) {
            Room room = SceneManager.Instance.CurrentRoom;
            if (room != null) {
                LightmapRoom lmRoom = room.GetComponent<LightmapRoom>();
                // Without a current room that has a LightmapRoom, no sync happens and the renderer
                // keeps its state until the next lights event.
                if (lmRoom != null) {
                    if (lmRoom.LightsOn) {
                        LightsOn(true);
                    } else {
                        LightsOff(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unsubscribing here matches OnEnable, so each enable adds exactly one handler per event.
    /// </summary>
    protected virtual void OnDisable() {
        EnvironmentEvents.OnLightsOff -= LightsOff;
        EnvironmentEvents.OnLightsOn -= LightsOn;
    }

    private void LightsOff(bool initialState) {
        if (GetComponent<Renderer>() != null) {
            // Lights off shows the renderer only when ShowOnLightsOn is false.
            this.GetComponent<Renderer>().enabled = !this.ShowOnLightsOn;
        } else {
            logger.Error("No renderer found for HideOnLightsOff script. A renderer is required.");
        }
    }
    private void LightsOn(bool initialState) {
        if (GetComponent<Renderer>() != null) {
            this.GetComponent<Renderer>().enabled = this.ShowOnLightsOn;
        } else {
            logger.Error("No renderer found for HideOnLightsOff script. A renderer is required.");
        }
    }

}

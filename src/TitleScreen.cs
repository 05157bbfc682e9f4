using Assets.Scripts.Platform;
using log4net;
using UnityEngine;

/// <summary>
/// The title scene's title: shows the objects that suit the current display mode (a headset or a
/// flat screen) and hides the others.
/// </summary>
public class TitleScreen : MonoBehaviour
{
	protected static ILog logger = LogManager.GetLogger(typeof(TitleScreen));

	public GameObject[] VROnlyObjects;
	public GameObject[] NonVROnlyObjects;

	public void Initialize()
	{
		bool isVR = AbstractPlatformUtil.Instance.IsVRMode();
		logger.InfoFormat("Initializing title screen (VR: {0}).", isVR);

		if (VROnlyObjects != null)
		{
			foreach (GameObject go in VROnlyObjects)
			{
				if (go != null)
				{
					go.SetActive(isVR);
				}
			}
		}

		if (NonVROnlyObjects != null)
		{
			foreach (GameObject go in NonVROnlyObjects)
			{
				if (go != null)
				{
					go.SetActive(!isVR);
				}
			}
		}

		gameObject.SetActive(true);
	}
}

/*
 * Abstract component base through which subclasses report and set their visibility.
 */
using UnityEngine;

namespace Assets.Scripts.Menu.ControlsTutorial
{
  public abstract class TutorialController : MonoBehaviour
  {
    public abstract bool GetVisible();
    public abstract void SetVisible(bool value);
  }
}

/*
 * A bomb component that holds the area where widgets are placed.
 */
using UnityEngine;

public class WidgetComponent : BombComponent
{
    public GameObject WidgetArea;
}

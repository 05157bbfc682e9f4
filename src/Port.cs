/*
 * Tags a port model with the port type it represents.
 */
using UnityEngine;

public class Port : MonoBehaviour
{
    public PortWidget.PortType PortType;
}

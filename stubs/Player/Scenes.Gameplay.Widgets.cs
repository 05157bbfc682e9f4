// The player's edgework widget prefabs (the serial number, batteries, indicators, port plates) and the widget generator.
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        #region Widgets

        /// <summary>The widget generator, a child of the bomb generator, with the serial number that every bomb has and the base widgets.</summary>
        private static WidgetGenerator BuildWidgetGenerator(GameObject parent)
        {
            WidgetGenerator generator = Make<WidgetGenerator>("WidgetGenerator", parent);
            generator.RequiredWidgets = new List<Widget> { BuildSerialNumberWidget() };
            generator.Widgets = new List<Widget> { BuildBatteryWidget(), BuildIndicatorWidget(), BuildPortWidget() };
            generator.Areas = new List<GameObject>();
            return generator;
        }

        private static Widget BuildSerialNumberWidget()
        {
            SerialNumberWidget widget = Make<SerialNumberWidget>("SerialNumberWidget");
            widget.SizeX = 2;
            widget.SizeZ = 1;
            widget.SerialText = MakePartText("Serial", widget.gameObject);
            return widget;
        }

        private static Widget BuildBatteryWidget()
        {
            BatteryWidget widget = Make<BatteryWidget>("BatteryWidget");
            widget.SizeX = 2;
            widget.SizeZ = 1;
            widget.Batteries = new List<GameObject> { Child("DoubleA", widget.gameObject), Child("DCell", widget.gameObject) };
            widget.Batteries[0].SetActive(false);
            widget.Batteries[1].SetActive(false);
            widget.LEDS = new List<GameObject> { Make<MeshRenderer>("LED", widget.gameObject).gameObject };
            return widget;
        }

        private static Widget BuildIndicatorWidget()
        {
            IndicatorWidget widget = Make<IndicatorWidget>("IndicatorWidget");
            widget.SizeX = 2;
            widget.SizeZ = 1;
            widget.LightGlow = Make<MeshRenderer>("Glow", widget.gameObject);
            widget.LabelText = Localized(MakePartText("Label", widget.gameObject));
            widget.LEDOff = Child("LEDOff", widget.gameObject);
            widget.LEDOn = Child("LEDOn", widget.gameObject);
            return widget;
        }

        /// <summary>A port plate with two groups of ports that may appear together.</summary>
        private static Widget BuildPortWidget()
        {
            PortWidget widget = Make<PortWidget>("PortWidget");
            widget.SizeX = 2;
            widget.SizeZ = 1;
            widget.PortGroups = new List<GameObject>
            {
                MakePortGroup(widget.gameObject, "GroupA", PortWidget.PortType.DVI, PortWidget.PortType.PS2, PortWidget.PortType.RJ45, PortWidget.PortType.StereoRCA),
                MakePortGroup(widget.gameObject, "GroupB", PortWidget.PortType.Parallel, PortWidget.PortType.Serial),
            };
            return widget;
        }

        private static GameObject MakePortGroup(GameObject parent, string name, params PortWidget.PortType[] types)
        {
            GameObject group = Child(name, parent);
            foreach (PortWidget.PortType type in types)
            {
                Make<Port>(type.ToString(), group).PortType = type;
            }
            return group;
        }

        #endregion
    }
}

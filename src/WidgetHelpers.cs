/*
 * Reads bomb facts back from the widgets through WidgetManager queries. Each helper sends one
 * query key to every widget, deserializes the JSON replies and pulls one field from each. A reply
 * that lacks the expected field is skipped by catching KeyNotFoundException. The battery,
 * indicator and port formats match what BatteryWidget, IndicatorWidget and PortWidget produce.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
public class WidgetHelpers
{
    /// <summary>
    /// These names must match the strings PortWidget writes into its ports reply, or lookups will
    /// not find them.
    /// </summary>
    public static Dictionary<PortWidget.PortType, string> PortMap = new Dictionary<PortWidget.PortType, string>
    {
        { PortWidget.PortType.DVI, "DVI" },
        { PortWidget.PortType.Parallel, "Parallel" },
        { PortWidget.PortType.PS2, "PS2" },
        { PortWidget.PortType.RJ45, "RJ45" },
        { PortWidget.PortType.Serial, "Serial" },
        { PortWidget.PortType.StereoRCA, "StereoRCA" }
    };


    /// <summary>
    /// Uses only the first reply. Returns an empty string when no widget answers or the reply has
    /// no serial field.
    /// </summary>
    public static string GetSerialNumber(WidgetManager widgetManager)
    {
        string result = string.Empty;
        List<string> serialNumbers = widgetManager.GetWidgetQueryResponses(KMBombInfo.QUERYKEY_GET_SERIAL_NUMBER, null);

        if (serialNumbers.Count > 0)
        {
            Dictionary<string, string> serialInfo = JsonConvert.DeserializeObject<Dictionary<string, string>>(serialNumbers[0]);
            try
            {
                result = serialInfo["serial"];
            }
            catch (KeyNotFoundException) { }
        }

        return result;
    }

    /// <summary>
    /// Sums over all replies: one DoubleA and one DCell holder give 3, and no battery widgets give
    /// 0.
    /// </summary>
    public static int GetTotalBatteries(WidgetManager widgetManager)
    {
        int totalBatteries = 0;
        List<string> batteryInfos = widgetManager.GetWidgetQueryResponses(KMBombInfo.QUERYKEY_GET_BATTERIES, null);

        foreach (string batteryInfo in batteryInfos)
        {
            Dictionary<string, int> battInfo = JsonConvert.DeserializeObject<Dictionary<string, int>>(batteryInfo);
            try
            {
                totalBatteries += battInfo["numbatteries"];
            }
            catch (KeyNotFoundException) { }
        }

        return totalBatteries;
    }

    public static bool HasLitIndicator(WidgetManager widgetManager, string label)
    {
        List<string> indicatorInfos = widgetManager.GetWidgetQueryResponses(KMBombInfo.QUERYKEY_GET_INDICATOR, null);

        foreach (string indicatorInfo in indicatorInfos)
        {
            Dictionary<string, string> ind = JsonConvert.DeserializeObject<Dictionary<string, string>>(indicatorInfo);
            try
            {
                // on is compared to "True", the text IndicatorWidget writes for a lit indicator.
                // One lit indicator with this label is enough to return true.
                if (ind["label"] == label && ind["on"] == "" + true)
                {
                    return true;
                }
            }
            catch (KeyNotFoundException) { }
        }

        return false;
    }

    /// <summary>
    /// Duplicates are kept if several indicators report the same label.
    /// </summary>
    public static List<string> GetIndicatorLabels(WidgetManager widgetManager)
    {
        List<string> labels = new List<string>();
        List<string> indicatorInfos = widgetManager.GetWidgetQueryResponses(KMBombInfo.QUERYKEY_GET_INDICATOR, null);

        foreach (string indicatorInfo in indicatorInfos)
        {
            Dictionary<string, string> ind = JsonConvert.DeserializeObject<Dictionary<string, string>>(indicatorInfo);
            try
            {
                labels.Add(ind["label"]);
            }
            catch (KeyNotFoundException) { }
        }

        return labels;
    }

    /// <summary>
    /// True when any port widget lists the type. A combined flag value that is not a key in PortMap
    /// throws KeyNotFoundException; the catch swallows it, so the result is false.
    /// </summary>
    public static bool IsPortPresent(WidgetManager widgetManager, PortWidget.PortType portType)
    {
        List<string> portListInfos = widgetManager.GetWidgetQueryResponses(KMBombInfo.QUERYKEY_GET_PORTS, null);

        foreach (string portListInfo in portListInfos)
        {
            Dictionary<string, List<string>> portList = JsonConvert.DeserializeObject<Dictionary<string, List<string>>>(portListInfo);
            try
            {
                if (portList["presentPorts"].Contains(PortMap[portType]))
                {
                    return true;
                }
            }
            catch (KeyNotFoundException) { }
        }

        return false;
    }

}

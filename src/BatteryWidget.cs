/*
 * Picks one battery model at random when the object wakes, shows it, and hides the LED renderers
 * until Activate turns them back on. The chosen model sets the battery count. GetQueryResponse
 * reports that count as JSON for the battery query, and WidgetHelpers.GetTotalBatteries sums it
 * across all widgets.
 */
using System.Collections.Generic;

public class BatteryWidget : Widget
{
    protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(BatteryWidget));

    public List<UnityEngine.GameObject> LEDS;
    public List<UnityEngine.GameObject> Batteries;

    protected BatteryTypeEnum batteryType;

    public enum BatteryTypeEnum
    {
        DoubleA,
        DCell
    }

    private void Awake()
    {
        // The integer Random.Range excludes its upper bound, so the index runs from 0 to
        // Batteries.Count-1. The enum is cast from that index, so Batteries must be ordered
        // DoubleA, then DCell.
        batteryType = (BatteryTypeEnum)UnityEngine.Random.Range(0, Batteries.Count);
        Batteries[(int)batteryType].SetActive(true);

        foreach (UnityEngine.GameObject go in LEDS)
        {
            if (go.GetComponent<UnityEngine.MeshRenderer>() != null)
            {
                go.GetComponent<UnityEngine.MeshRenderer>().enabled = false;
            }
        }

        logger.DebugFormat("Randomizing Battery Widget: {0}", GetNumberOfBatteries());
    }

    /// <summary>
    /// DoubleA counts as 2 batteries and DCell as 1; any other value gives 0.
    /// </summary>
    public int GetNumberOfBatteries()
    {
        switch (batteryType)
        {
            case BatteryTypeEnum.DoubleA:
                return 2;
            case BatteryTypeEnum.DCell:
                return 1;
        }
        return 0;
    }

    public override void Activate()
    {
        foreach (UnityEngine.GameObject go in LEDS)
        {
            if (go.GetComponent<UnityEngine.MeshRenderer>() != null)
            {
                go.GetComponent<UnityEngine.MeshRenderer>().enabled = true;
            }
        }
    }

    public override string GetQueryResponse(string queryKey, string queryInfo)
    {
        if (queryKey == KMBombInfo.QUERYKEY_GET_BATTERIES)
        {
            Dictionary<string, int> battInfo = new Dictionary<string, int>();
            battInfo.Add("numbatteries", GetNumberOfBatteries());

            // For a DoubleA holder this yields {"numbatteries":2}.
            string result = Newtonsoft.Json.JsonConvert.SerializeObject(battInfo);
            return result;
        }

        return null;
    }
}

/*
 * Shows a random subset of ports from one randomly chosen group and records which types are
 * visible. Awake collects the Port components under each group object. InitWidget then hides every
 * port, picks one group, and shows each of that group's ports on an even coin flip, ORing their
 * types into a bit set. IsPortPresent and the ports query both read that set; the query returns
 * JSON holding a list of type names.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class PortWidget : Widget
{
    protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(PortWidget));

    public List<GameObject> PortGroups;

    /// <summary>
    /// Each type is a separate bit, so a set of present types fits in one value; for example,
    /// DVI|PS2 = 5.
    /// </summary>
    [Flags]
    public enum PortType
    {
        DVI = 1,
        Parallel = 2,
        PS2 = 4,
        RJ45 = 8,
        Serial = 16,
        StereoRCA = 32
    }

    protected List<List<Port>> portsByGroup;
    protected PortType presentPorts;

    public virtual void Awake()
    {
        this.CreateValidPortCombinations();
    }

    /// <summary>
    /// Must run before SetRandomState, which indexes portsByGroup; Awake ensures this.
    /// </summary>
    protected void CreateValidPortCombinations()
    {
        this.portsByGroup = new List<List<Port>>();

        foreach (var group in PortGroups)
        {
            var ports = new List<Port>();

            foreach (var port in group.GetComponentsInChildren<Port>())
            {
                ports.Add(port);
            }

            portsByGroup.Add(ports);
        }

    }

    public override void InitWidget(WidgetManager widgetManager)
    {
        base.InitWidget(widgetManager);
        SetRandomState();
    }

    [ContextMenu("Randomize Ports!")]
    void SetRandomState()
    {
        foreach (List<Port> portGroup in this.portsByGroup)
        {
            foreach (Port port in portGroup)
            {
                port.gameObject.SetActive(false);
            }
        }

        // Only ports in this group can appear, and PortGroups must hold at least one group.
        List<Port> selcted = this.portsByGroup[UnityEngine.Random.Range(0, this.portsByGroup.Count)];
        // Cleared so that earlier randomizations leave no stale bits. The set stays empty if every
        // coin flip fails.
        this.presentPorts = 0;
        foreach (Port port in selcted)
        {
            if (UnityEngine.Random.value > 0.5f)
            {
                port.gameObject.SetActive(true);
                this.presentPorts |= port.PortType;
            }
        }
        logger.DebugFormat("Randomizing Port Widget: {0}", this.presentPorts);
    }

    public bool IsPortPresent(PortType port)
    {
        // True only if every bit of port is set; passing 0 always returns true.
        return (this.presentPorts & port) == port;
    }

    public override string GetQueryResponse(string queryKey, string queryInfo)
    {
        if (queryKey == KMBombInfo.QUERYKEY_GET_PORTS)
        {
            Dictionary<string, List<string>> portInfo = new Dictionary<string, List<string>>();

            List<string> ports = new List<string>();

            if (this.IsPortPresent(PortType.DVI))
            {
                ports.Add("DVI");
            }
            if (this.IsPortPresent(PortType.Parallel))
            {
                ports.Add("Parallel");
            }
            if (this.IsPortPresent(PortType.PS2))
            {
                ports.Add("PS2");
            }
            if (this.IsPortPresent(PortType.RJ45))
            {
                ports.Add("RJ45");
            }
            if (this.IsPortPresent(PortType.Serial))
            {
                ports.Add("Serial");
            }
            if (this.IsPortPresent(PortType.StereoRCA))
            {
                ports.Add("StereoRCA");
            }

            // Yields, for example, {"presentPorts":["DVI","Serial"]}, listed in enum order
            // whatever the order of ports in the group.
            portInfo.Add("presentPorts", ports);

            string result = JsonConvert.SerializeObject(portInfo);
            return result;
        }

        return null;
    }
}

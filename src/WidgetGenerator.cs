/*
 * Fills placement zones with widget instances. Init adds mod-provided widgets to the optional pool
 * and builds one zone per area. GenerateWidgets then places every required widget, followed by a
 * given number of randomly drawn optional ones. Each widget is instantiated, given a free zone,
 * and added to the manager before InitWidget runs, so its setup can query both itself and all
 * earlier widgets. A widget that finds no zone is destroyed and skipped. When the component starts
 * with areas assigned, it runs this flow itself with five optional widgets.
 */
using System.Collections.Generic;

public class WidgetGenerator : UnityEngine.MonoBehaviour
{
    protected static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(WidgetGenerator));

    public List<Widget> RequiredWidgets;
    public List<Widget> Widgets;

    public List<UnityEngine.GameObject> Areas;

    private List<WidgetZone> zones;

    public void Start()
    {
        if (Areas.Count > 0)
        {
            this.Init(Areas);
            GenerateWidgets(new WidgetManager(), 5);
        }
    }

    public void Init(List<UnityEngine.GameObject> areas)
    {
        foreach (ModWidget mw in ModManager.Instance.GetWidgets())
        {
            this.Widgets.Add(mw);
        }

        this.AddZones(areas);
    }

    public void GenerateWidgets(WidgetManager widgetManager, int optionalWidgetsToGenerate)
    {
        foreach (Widget requiredWidget in RequiredWidgets)
        {
            Widget instantiatedWidget = CreateWidget(requiredWidget);
            if (instantiatedWidget != null)
            {
                widgetManager.AddWidget(instantiatedWidget);
                instantiatedWidget.InitWidget(widgetManager);
            }
        }
        for (int i = 0; i < optionalWidgetsToGenerate; i++)
        {
            // An empty pool ends the loop. Draws are made with replacement, so one optional prefab
            // can be placed several times.
            if (Widgets.Count == 0)
            {
                break;
            }
            Widget instantiatedWidget = CreateWidget(this.Widgets[UnityEngine.Random.Range(0, Widgets.Count)]);
            if (instantiatedWidget != null)
            {
                widgetManager.AddWidget(instantiatedWidget);
                instantiatedWidget.InitWidget(widgetManager);
            }
        }
    }

    private WidgetZone GetZone(Widget widget)
    {
        // Takes the chosen zone out of the free list and splits it to fit the widget. It returns
        // the first piece and puts the leftover pieces back as free zones; when no split is made,
        // the whole zone is used.
        WidgetZone zone = WidgetZone.GetZone(this.zones, widget);
        if (zone == null)
        {
            return null;
        }
        this.zones.Remove(zone);
        List<WidgetZone> widgetZones = WidgetZone.SubdivideZoneForWidget(zone, widget);
        if (widgetZones != null)
        {
            this.zones.AddRange(widgetZones);
            this.zones.Remove(widgetZones[0]);
            return widgetZones[0];
        }
        return zone;
    }

    private Widget CreateWidget(Widget prefab)
    {
        Widget widget = UnityEngine.Object.Instantiate(prefab);
        WidgetZone zone = this.GetZone(widget);

        if (zone == null)
        {
            UnityEngine.Object.Destroy(widget.gameObject);
            return null;
        }

        // The rotation is set, then the widget is parented to the zone and given its local
        // position, and finally it is reparented to the zone's parent. Assigning transform.parent
        // keeps the world pose, so the widget stays in place and ends up as a sibling of the zone
        // object.
        widget.transform.rotation = zone.WorldRotation;
        widget.transform.parent = zone.Parent.transform;
        widget.transform.localPosition = zone.LocalPosition;

        widget.transform.parent = zone.Parent.transform.parent;

        logger.DebugFormat("Added widget: {0} at {1}, {2}", widget.GetType().Name, zone.X, zone.Z);
        return widget;
    }

    private void AddZones(List<UnityEngine.GameObject> areas)
    {
        this.zones = new List<WidgetZone>();
        foreach (UnityEngine.GameObject g in areas)
        {
            this.zones.Add(WidgetZone.CreateZone(g));
        }
    }
}

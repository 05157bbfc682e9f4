/*
 * Registry of the widgets on one bomb, kept both in insertion order and grouped by exact runtime
 * type. Queries, activation and listing run over all widgets in insertion order. GetBehavior
 * returns the first widget registered under a given type.
 */
using System.Collections.Generic;

public class WidgetManager
{
    protected static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(WidgetManager));

    private Dictionary<System.Type, List<Widget>> widgetMap;
    private List<Widget> widgets;

    public WidgetManager()
    {
        this.widgetMap = new Dictionary<System.Type, List<Widget>>();
        this.widgets = new List<Widget>();
    }

    public void AddWidget(Widget widget)
    {
        List<Widget> listWidgets;
        if (this.widgetMap.ContainsKey(widget.GetType()))
        {
            listWidgets = this.widgetMap[widget.GetType()];
        }
        else
        {
            listWidgets = new List<Widget>();
            this.widgetMap.Add(widget.GetType(), listWidgets);
        }
        listWidgets.Add(widget);
        this.widgets.Add(widget);
    }

    /// <summary>
    /// Looks up by exact runtime type, so a subclass instance is not found under its base type.
    /// Returns null when no widget of that type is registered.
    /// </summary>
    public T GetBehavior<T>() where T : Widget
    {
        if (!this.widgetMap.ContainsKey(typeof(T)))
        {
            return null;
        }
        List<Widget> listWidgets = this.widgetMap[typeof(T)];

        if (listWidgets == null || listWidgets.Count == 0)
        {
            return null;
        }

        return (T)listWidgets[0];
    }

    public void ActivateAllWidgets()
    {
        foreach (Widget widget in this.widgets)
        {
            widget.Activate();
        }
    }

    /// <summary>
    /// Returns the internal list itself, so changes made by callers affect the registry.
    /// </summary>
    public List<Widget> GetWidgets()
    {
        return this.widgets;
    }

    /// <summary>
    /// Null and empty replies are dropped, so a widget that does not handle a key adds nothing; the
    /// result is empty when no widget answers.
    /// </summary>
    public List<string> GetWidgetQueryResponses(string queryKey, string queryInfo)
    {
        List<string> responses = new List<string>();

        foreach (Widget widget in GetWidgets())
        {
            string queryResponse = widget.GetQueryResponse(queryKey, queryInfo);
            if (queryResponse != null && queryResponse != string.Empty)
            {
                responses.Add(queryResponse);
            }
        }

        return responses;
    }
}

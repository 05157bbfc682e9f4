/*
 * Gives each indicator a label that no indicator already registered with the WidgetManager is
 * using, plus a random lit state, and reports both as JSON for the indicator query. InitWidget
 * must run before Activate. InitWidget picks the label, shows the LED as off and stores On;
 * Activate then lights the LED to match. Known labels are localized through a parallel list of
 * terms, while the fallback label is written directly into the text.
 */
using System.Collections.Generic;

using TMPro;
using Newtonsoft.Json;
public class IndicatorWidget : Widget
{
    protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(IndicatorWidget));

    public UnityEngine.Renderer LightGlow;
    public TextMeshPro LabelText;

    /// <summary>
    /// Labels and Terms are parallel lists: the term at an index localizes the label at the same
    /// index, so both must keep the same length and order.
    /// </summary>
    public static List<string> Labels = new List<string>
    {
        "SND",
        "CLR",
        "CAR",
        "IND",
        "FRQ",
        "SIG",
        "NSA",
        "MSA",
        "TRN",
        "BOB",
        "FRK"
    };
    public static List<string> Terms = new List<string>
    {
        "IndicatorWidget/LABEL1",
        "IndicatorWidget/LABEL2",
        "IndicatorWidget/LABEL3",
        "IndicatorWidget/LABEL4",
        "IndicatorWidget/LABEL5",
        "IndicatorWidget/LABEL6",
        "IndicatorWidget/LABEL7",
        "IndicatorWidget/LABEL8",
        "IndicatorWidget/LABEL9",
        "IndicatorWidget/LABEL10",
        "IndicatorWidget/LABEL11"
    };

    public UnityEngine.GameObject LEDOff;
    public UnityEngine.GameObject LEDOn;

    public bool On { get; protected set; }
    public string Label { get; protected set; }

    public override void InitWidget(WidgetManager widgetManager)
    {
        List<string> choices = new List<string>(Labels);
        // Labels already reported by indicators in the manager; each one is removed from the
        // choices so no two indicators share a label.
        List<string> unavailableLabels = WidgetHelpers.GetIndicatorLabels(widgetManager);

        foreach (string label in unavailableLabels)
        {
            if (choices.Contains(label))
            {
                choices.Remove(label);
            }
        }

        if (choices.Count > 0)
        {
            Label = choices[UnityEngine.Random.Range(0, choices.Count)];
        }
        else
        {
            // When all eleven labels are taken, NLL is used. It is not in Labels, so it is shown
            // as raw text below.
            Label = "NLL";
        }

        this.SetLED(false);
        int labelIndex = Labels.IndexOf(this.Label);
        if (labelIndex >= 0)
        {
            string term = Terms[labelIndex];
            Localization.SetTerm(term, LabelText.gameObject);
        }
        else
        {
            LabelText.text = this.Label;
        }
        // Lit with a probability of about 60 percent, since only values above 0.4 turn it on.
        this.On = UnityEngine.Random.value > 0.4f ? true : false;
        logger.DebugFormat("Randomizing Indicator Widget: {0} {1}", (this.On ? "lit" : "unlit"), this.Label);
    }

    protected void SetLED(bool on)
    {
        this.LEDOff.SetActive(!on);
        this.LEDOn.SetActive(on);

        this.LightGlow.enabled = on;
    }

    public override void Activate()
    {
        this.SetLED(this.On);
    }

    public override string GetQueryResponse(string queryKey, string queryInfo)
    {
        if (queryKey == KMBombInfo.QUERYKEY_GET_INDICATOR)
        {
            Dictionary<string, string> indicatorInfo = new Dictionary<string, string>();
            indicatorInfo.Add("label", this.Label);
            // The concatenation gives "True" or "False", the form that
            // WidgetHelpers.HasLitIndicator compares against.
            indicatorInfo.Add("on", "" + this.On);

            string result = JsonConvert.SerializeObject(indicatorInfo);
            return result;
        }

        return null;
    }
}

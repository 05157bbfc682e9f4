using System.Collections.Generic;

using TMPro;
using Newtonsoft.Json;
public class SerialNumberWidget : Widget
{
    protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SerialNumberWidget));

    /// <summary>
    /// A serial is five of these, then one digit, so the rules that read its last digit always
    /// find one there. For example "AB3XZ8".
    /// </summary>
    protected static readonly string Characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
    protected static readonly string Digits = "0123456789";

    public TextMeshPro SerialText;

    public string SerialNumber { get; protected set; }

    public override void InitWidget(WidgetManager widgetManager)
    {
        // Drawn from the engine's Random, which the bomb generator seeds, so a seed keeps its serial.
        string serial = string.Empty;
        for (int i = 0; i < 5; i++)
        {
            serial += Characters[UnityEngine.Random.Range(0, Characters.Length)];
        }
        serial += Digits[UnityEngine.Random.Range(0, Digits.Length)];

        this.SerialNumber = serial;
        this.SerialText.text = serial;
        logger.DebugFormat("Randomizing Serial Number Widget: {0}", this.SerialNumber);
    }

    /// <summary>
    /// Answers with JSON like {"serial":"AB3XZ8"}, which WidgetHelpers.GetSerialNumber reads.
    /// </summary>
    public override string GetQueryResponse(string queryKey, string queryInfo)
    {
        if (queryKey == KMBombInfo.QUERYKEY_GET_SERIAL_NUMBER)
        {
            Dictionary<string, string> serialInfo = new Dictionary<string, string>();
            serialInfo.Add("serial", this.SerialNumber);

            string result = JsonConvert.SerializeObject(serialInfo);
            return result;
        }

        return null;
    }
}

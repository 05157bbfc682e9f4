// Stand-in for TMPro.TextMeshProUGUI (text drawn on a UI canvas).
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}

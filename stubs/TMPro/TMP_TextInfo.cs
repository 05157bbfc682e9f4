// Stand-in for TMPro.TMP_TextInfo (layout facts of a text component, read after a mesh update).
namespace TMPro
{
    public class TMP_TextInfo
    {
        public int lineCount;
    }
}

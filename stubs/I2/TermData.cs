// Stand-in for I2.Loc.TermData (I2 Localization plug-in): one term and its text in each language of its source.
namespace I2.Loc
{
    public class TermData
    {
        public string Term = string.Empty;
        public eTermType TermType = eTermType.Text;
        public string[] Languages = new string[0];
    }
}

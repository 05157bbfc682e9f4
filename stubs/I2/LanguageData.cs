// Stand-in for I2.Loc.LanguageData (I2 Localization plug-in): a language's name and code in a source.
namespace I2.Loc
{
    public class LanguageData
    {
        public string Name;
        public string Code;
    }
}

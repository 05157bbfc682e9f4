// Stand-in for I2.Loc.eSpreadsheetUpdateMode (I2 Localization plug-in).
namespace I2.Loc
{
    public enum eSpreadsheetUpdateMode
    {
        Replace
    }
}

// Stand-in for I2.Loc.ILocalizationParamsManager (I2 Localization plug-in).
namespace I2.Loc
{
    public interface ILocalizationParamsManager
    {
        string GetParameterValue(string Param);
    }
}

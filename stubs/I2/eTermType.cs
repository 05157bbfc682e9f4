// Stand-in for I2.Loc.eTermType (I2 Localization plug-in).
namespace I2.Loc
{
    public enum eTermType
    {
        Text,
        Texture
    }
}

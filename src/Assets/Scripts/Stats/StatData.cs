/*
 * Holds one stat's current integer value; Stats keys these by stat name.
 */
namespace Assets.Scripts.Stats
{
    public class StatData
    {
        public int IntValue;
    }
}

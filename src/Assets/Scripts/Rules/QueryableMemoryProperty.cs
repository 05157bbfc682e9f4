/*
 * Defines a memory-component query that checks whether the display shows a given digit.
 */
namespace Assets.Scripts.Rules
{
    public class QueryableMemoryProperty : QueryableProperty
    {
        public static QueryableMemoryProperty IsDisplayDigit = new QueryableMemoryProperty()
        {
            Name = "isDisplayDigit",
            Text = "the display is {displaydigit}",

            QueryFunc = (comp, args) =>
            {
                // A component that is not a MemoryComponent gives false. Otherwise args must hold
                // a boxed int under "displaydigit", and 4 matches only the display text "4".
                var isDigit = false;
                var mem = comp as MemoryComponent;
                if (mem != null)
                {
                    int digit = (int)args["displaydigit"];

                    if (mem.DisplayText.text.Equals(digit.ToString()))
                        isDigit = true;
                }

                return isDigit;
            }
        };
    }
}

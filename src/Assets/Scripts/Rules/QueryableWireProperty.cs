/*
 * Declares the queryable facts about a wire component as shared static instances. Each has a Name
 * used in JSON, a Text template whose {color} slot matches the "color" argument, and a QueryFunc
 * that answers it for a component. Three of them compare the count from CountOfColor, while
 * LastWireIsColor inspects the final wire.
 */
using System;
using BombGame;

namespace Assets.Scripts.Rules
{
    /// <summary>
    /// Questions about the wires of a wire module, by colour.
    /// </summary>
    public class QueryableWireProperty : QueryableProperty
    {
        public static QueryableWireProperty NoWiresOfColor = new QueryableWireProperty()
        {
            Name = "noWiresOfColor",
            Text = "there are no {color} wires",
            QueryFunc = (comp, args) => CountOfColor(comp, args) == 0
        };

        public static QueryableWireProperty ExactlyOneWireOfColor = new QueryableWireProperty()
        {
            Name = "exactlyOneWireOfColor",
            Text = "there is exactly one {color} wire",
            QueryFunc = (comp, args) => CountOfColor(comp, args) == 1
        };

        public static QueryableWireProperty MoreThanOneWireOfColor = new QueryableWireProperty()
        {
            Name = "moreThanOneWireOfColor",
            Text = "there is more than one {color} wire",
            QueryFunc = (comp, args) => CountOfColor(comp, args) > 1
        };

        public static QueryableWireProperty LastWireIsColor = new QueryableWireProperty()
        {
            Name = "lastWireIsColor",
            Text = "the last wire is {color}",
            QueryFunc = (comp, args) =>
            {
                var wires = comp as WireSetComponent;
                return wires != null && wires.WireCount > 0 && wires.GetColorOfWireIndex(wires.WireCount - 1) == GetColor(args);
            }
        };

        /// <summary>
        /// Static fields initialise in declaration order, so All must stay below the four instances
        /// or it would hold nulls.
        /// </summary>
        public static readonly QueryableWireProperty[] All = { NoWiresOfColor, ExactlyOneWireOfColor, MoreThanOneWireOfColor, LastWireIsColor };

        /// <summary>
        /// The "color" argument, which may come back from JSON as a number.
        /// </summary>
        protected static WireColor GetColor(System.Collections.Generic.Dictionary<string, object> args)
        {
            // Convert.ToInt32 accepts an int, a long or a numeric string; a missing "color" key
            // throws.
            return (WireColor)Convert.ToInt32(args["color"]);
        }

        protected static int CountOfColor(BombComponent comp, System.Collections.Generic.Dictionary<string, object> args)
        {
            var wires = comp as WireSetComponent;
            // For a component that is not a WireSetComponent this returns -1, which makes the
            // zero, exactly-one and more-than-one checks all false.
            return wires != null ? wires.GetColorCount(GetColor(args)) : -1;
        }
    }
}

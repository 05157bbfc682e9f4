/*
 * Static entry point that passes JSON text directly to JSONNode.Parse.
 */
namespace OVRSimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}

// Stand-in for OVRSimpleJSON.JSONNode (Oculus integration's JSON reader): a parsed JSON value.
using Newtonsoft.Json.Linq;

namespace OVRSimpleJSON
{
    public class JSONNode
    {
        private readonly JToken token;

        private JSONNode(JToken token)
        {
            this.token = token;
        }

        public static JSONNode Parse(string aJSON)
        {
            return new JSONNode(JToken.Parse(aJSON));
        }
    }
}

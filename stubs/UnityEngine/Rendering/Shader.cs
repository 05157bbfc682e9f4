// Stand-in for UnityEngine.Shader (engine rendering): shaders found by name.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();

        private Shader()
        {
        }

        // The game's shaders all ship with it, so every name resolves; one object per name.
        public static Shader Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            Shader shader;
            if (!byName.TryGetValue(name, out shader) || shader == null)
            {
                shader = new Shader();
                shader.name = name;
                byName[name] = shader;
            }
            return shader;
        }
    }
}

// Stand-in for UnityEngine.SceneManagement.Scene (engine core): a loaded scene, by handle.
using System.Collections.Generic;
using EngineStandIn;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Wraps only an int handle; name, load state and build index come from Engine, and roots are
    /// live unparented objects carrying the same handle.
    /// </summary>
    public struct Scene
    {
        internal int handle;

        internal Scene(int handle)
        {
            this.handle = handle;
        }

        public string name
        {
            get { return Engine.SceneName(handle); }
        }

        public bool isLoaded
        {
            get { return Engine.SceneLoaded(handle); }
        }

        public int buildIndex
        {
            get { return Engine.SceneBuildIndex(handle); }
        }

        public bool IsValid()
        {
            return handle != 0;
        }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in Engine.LiveGameObjects())
            {
                if (go.transform.parent == null && go.sceneRef.handle == handle)
                {
                    roots.Add(go);
                }
            }
            return roots.ToArray();
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.handle == b.handle;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.handle != b.handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene && ((Scene)other).handle == handle;
        }

        public override int GetHashCode()
        {
            return handle;
        }
    }
}

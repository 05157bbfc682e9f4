// Stand-in for UnityEngine.Animator (engine animation): parameters and the requested state kept; no clip plays.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        private Dictionary<string, bool> bools;
        private Dictionary<string, float> floats;
        private Dictionary<string, int> ints;
        private HashSet<string> triggers;

        internal string currentState;

        public void SetBool(string name, bool value)
        {
            Bools()[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return Bools().TryGetValue(name, out value) && value;
        }

        public void SetFloat(string name, float value)
        {
            Floats()[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            return Floats().TryGetValue(name, out value) ? value : 0f;
        }

        public void SetInteger(string name, int value)
        {
            Ints()[name] = value;
        }

        // With no state machine to take it, a trigger stays set until reset.
        public void SetTrigger(string name)
        {
            Triggers().Add(name);
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            currentState = stateName;
        }

        // Made on first use: runtime parameters are not copied by Instantiate, as in the engine.
        private Dictionary<string, bool> Bools()
        {
            return bools ?? (bools = new Dictionary<string, bool>());
        }

        private Dictionary<string, float> Floats()
        {
            return floats ?? (floats = new Dictionary<string, float>());
        }

        private Dictionary<string, int> Ints()
        {
            return ints ?? (ints = new Dictionary<string, int>());
        }

        private HashSet<string> Triggers()
        {
            return triggers ?? (triggers = new HashSet<string>());
        }
    }
}

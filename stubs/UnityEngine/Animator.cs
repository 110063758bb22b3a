// Stand-in for Unity's Animator, written for this project (Unity is not available here).
// It keeps what it is told so a host can read it: the state played and the parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1f;
        public bool logWarnings = true;

        // Host-facing: the last state passed to Play, and every state played in order.
        public string CurrentState = "";
        public List<string> PlayedStates = new List<string>();

        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, int> ints = new Dictionary<string, int>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        HashSet<string> triggers = new HashSet<string>();

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            CurrentState = stateName;
            PlayedStates.Add(stateName);
        }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }

        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
        public int GetInteger(string name) { return ints.TryGetValue(name, out int v) ? v : 0; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
        // Host-facing: whether a trigger is set and not yet reset.
        public bool IsTriggerSet(string name) { return triggers.Contains(name); }
    }
}

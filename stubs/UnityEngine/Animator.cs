// Stand-in for Unity (not Unity itself): an Animator as state only, run by a controller that the host
// gives it. A state is entered on a trigger or a bool, sends its animation events (method names sent to
// the Animator's GameObject) at their times, and at its end moves to its next state. Time runs at
// deltaTime x speed; a disabled Animator does not run, and a trigger stays set until a state takes it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController
    {
        public class Node
        {
            public string name, on, next;
            public string[] from;
            public float length;
            public GameObject activatesAtEnd;
            public List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();
        }

        public readonly List<Node> states = new List<Node>();

        // The first state added is the default one. 'on' names the trigger or bool that enters it, from
        // any state or only from those in 'from'; a null 'next' holds the state.
        public RuntimeAnimatorController State(string name, float length = 0f, string next = null, string on = null,
            string from = null, params object[] events)
        {
            Node s = new Node { name = name, length = length, next = next, on = on, from = from == null ? null : from.Split(',') };
            for (int i = 0; i + 1 < events.Length; i += 2)
                s.events.Add(new KeyValuePair<float, string>(System.Convert.ToSingle(events[i]), (string)events[i + 1]));
            states.Add(s);
            return this;
        }

        public RuntimeAnimatorController ActivatesAtEnd(GameObject target)
        {
            states.Last().activatesAtEnd = target;
            return this;
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) { return state == name; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;

        RuntimeAnimatorController.Node current;
        float time;
        int nextEvent;
        bool ended;
        HashSet<string> triggers = new HashSet<string>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        internal override void Copied()
        {
            current = null;
            triggers = new HashSet<string>();
            bools = new Dictionary<string, bool>();
        }

        public void SetTrigger(string name) { triggers.Add(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public int GetLayerIndex(string layerName) { return layerName == "Base Layer" ? 0 : -1; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(Current == null ? null : Current.name); }

        // The state's name, for the host's display.
        public string stateName { get { return Current == null ? null : Current.name; } }

        RuntimeAnimatorController.Node Current
        {
            get
            {
                if (current == null && runtimeAnimatorController != null && runtimeAnimatorController.states.Count > 0)
                    Enter(runtimeAnimatorController.states[0]);
                return current;
            }
        }

        void Enter(RuntimeAnimatorController.Node state)
        {
            current = state;
            time = 0f;
            nextEvent = 0;
            ended = false;
        }

        internal void Step(float dt)
        {
            if (Current == null) return;
            foreach (RuntimeAnimatorController.Node s in runtimeAnimatorController.states)
            {
                if (s.on == null || (s.from != null && !s.from.Contains(current.name))) continue;
                bool value;
                if (triggers.Remove(s.on) || (bools.TryGetValue(s.on, out value) && value && current != s))
                {
                    Enter(s);
                    break;
                }
            }
            RuntimeAnimatorController.Node state = current;
            time += dt * speed;
            while (current == state && nextEvent < state.events.Count && state.events[nextEvent].Key <= time)
                gameObject.SendMessage(state.events[nextEvent++].Value);
            if (current != state || ended || time < state.length) return;
            ended = true;
            if (state.activatesAtEnd != null) state.activatesAtEnd.SetActive(true);
            if (state.next != null) Enter(runtimeAnimatorController.states.First(s => s.name == state.next));
        }
    }
}

// Stand-in for the Unity engine's Animator, AnimatorStateInfo and StateMachineBehaviour: the
// animator keeps the bools and triggers it is given, reports as its state the first bool that is
// on (or its default state), and calls its behaviours' OnStateUpdate every frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string name;
        public bool IsName(string name) => this.name == name;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        public string defaultState = "Idle";
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly HashSet<string> triggers = new HashSet<string>();
        public readonly List<string> firedTriggers = new List<string>();

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetTrigger(string name) { triggers.Add(name); firedTriggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { name = bools.Where(b => b.Value).Select(b => b.Key).FirstOrDefault() ?? defaultState };

        void Update()
        {
            foreach (var b in behaviours) b.OnStateUpdate(this, GetCurrentAnimatorStateInfo(0), 0);
        }
    }
}

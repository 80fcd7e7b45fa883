// Stand-in for the Unity engine: Animator, plain. It holds the state it was asked to play; nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>The state last given to Play.</summary>
        internal string PlayingState { get; private set; }

        public void Play(string stateName) { PlayingState = stateName; }

        /// <summary>The triggers set and not yet taken by a transition (none is taken: there is no controller).</summary>
        internal HashSet<string> Triggers { get; } = new HashSet<string>();

        public void SetTrigger(string name) { Triggers.Add(name); }
    }
}

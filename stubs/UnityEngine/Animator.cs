// Stand-in for the Unity engine: Animator, plain. It holds the state it was asked to play; nothing is animated.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>The state last given to Play.</summary>
        internal string PlayingState { get; private set; }

        public void Play(string stateName) { PlayingState = stateName; }
    }
}

// Stand-in for the Unity engine: Animator, plain: there is no controller, and nothing is animated.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>Plays the state: there is no controller here, nothing is played.</summary>
        public void Play(string stateName) { }

        /// <summary>Sets the trigger: there is no controller here to take it.</summary>
        public void SetTrigger(string name) { }
    }
}

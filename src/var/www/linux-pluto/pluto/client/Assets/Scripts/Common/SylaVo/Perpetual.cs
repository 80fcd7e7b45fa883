/*
 * Static callers use one shared GameObject, named PerpetualObject, to run coroutines and hold
 * added components. The static constructor builds it on the first use of any static member.
 * DontDestroyOnLoad keeps it across scene loads, so coroutines started through it keep running
 * after a scene change.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SylaVo.Core
{
    /// <summary>
    /// DontDestroy が付与された MonoBehaviour を１つだけ生成します。
    /// </summary>
    public class Perpetual : MonoBehaviour
    {
        private static GameObject _object;
        private static Perpetual _behaviour;

        private Perpetual()
        {
            // singleton
        }

        /// <summary>
        /// Runs once, before the first static call. This guarantees _object and _behaviour exist by
        /// the time AddComponent or StartCoroutine use them.
        /// </summary>
        static Perpetual()
        {
            _object = new GameObject();
            _behaviour = _object.AddComponent<Perpetual>();
            _behaviour.Initialize(_object);
        }

        public static T AddComponent<T>() where T : Component
        {
            return _object.AddComponent<T>();
        }

        public static Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            return ((MonoBehaviour)_behaviour).StartCoroutine(routine);
        }

        private void Initialize(GameObject obj)
        {
            obj.name = "PerpetualObject";
            DontDestroyOnLoad(obj);
        }
    }
}

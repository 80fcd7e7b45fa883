/*
 * Shows the raid awakening effect outside battle. Awake keeps the component from the scene object
 * named "RaidMenuData". Generate switches on the serialized effect object and starts its
 * RaidAwakeSSA with the raid bundle cache, a centred position and a draw offset of 100. Destroy
 * tells that component to tear the effect down. Neither call does anything when no effect object
 * is assigned.
 */
using UnityEngine;

namespace Pluto
{
    namespace Raid
    {
        /// <summary>
        /// Raid用覚醒演出
        /// </summary>
        public class GenerateAwakeSSA : MonoBehaviour
        {
            RaidMenuData _raidMenuData;

            [SerializeField]
            GameObject _ssaBase;

            Vector3 _ssaIconPos = new Vector3(0, 0, 0);
            int _ssaIconDrawOfs = 100;

            void Awake()
            {
                _raidMenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
            }

            public void Generate()
            {
                if (_ssaBase != null)
                {
                    // Activated before starting, so the effect component runs on an active object.
                    _ssaBase.SetActive(true);
                    RaidAwakeSSA ssa = _ssaBase.GetComponent<RaidAwakeSSA>();
                    ssa.SetAwakeSSAStart(_raidMenuData.RaidBundle.GetCache(), _ssaIconPos, _ssaIconDrawOfs);
                }
            }

            public void Destroy()
            {
                if (_ssaBase != null)
                {
                    RaidAwakeSSA ssa = _ssaBase.GetComponent<RaidAwakeSSA>();
                    ssa.DestroyAwakeSSA();
                }
            }

            void Start()
            {
            }

            void Update()
            {
            }
        }
    }
}

/*
 * Shows the raid battle awakening effect on demand. Awake finds the scene object named
 * "RaidMenuData" and keeps its component. Generate then switches on the serialized effect object
 * and starts its RaidBattleAwakeSSA component with the raid bundle cache, a centred icon position
 * and a draw offset of 100. Destroy asks the same component to tear the effect down. Awake must
 * have run before Generate, because Generate reads the stored menu data.
 */
using UnityEngine;

namespace Pluto
{
    namespace Raid
    {
        /// <summary>
        /// Raid用覚醒演出(バトル)
        /// </summary>
        public class GenerateBattleAwakeSSA : MonoBehaviour
        {
            RaidMenuData _raidMenuData;

            [SerializeField]
            GameObject _ssaBase;

            /// <summary>
            /// Icon position and draw offset passed to the effect: centred, drawn 100 above the
            /// base queue.
            /// </summary>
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
                    // The object is switched on before its component is started, so the effect
                    // runs on an active object.
                    _ssaBase.SetActive(true);
                    RaidBattleAwakeSSA ssa = _ssaBase.GetComponent<RaidBattleAwakeSSA>();
                    ssa.SetBattleAwakeSSAStart(_raidMenuData.RaidBundle.GetCache(), _ssaIconPos, _ssaIconDrawOfs);
                }
            }

            public void Destroy()
            {
                if (_ssaBase != null)
                {
                    RaidBattleAwakeSSA ssa = _ssaBase.GetComponent<RaidBattleAwakeSSA>();
                    ssa.DestroyBattleAwakeSSA();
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

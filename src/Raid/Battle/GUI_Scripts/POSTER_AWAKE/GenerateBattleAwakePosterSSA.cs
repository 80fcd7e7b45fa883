/*
 * Starts the raid battle effect for winning an awakening poster trophy. Awake keeps the scene's
 * "RaidMenuData" component. Generate switches on the serialized effect object and starts its
 * RaidBattleAwakePosterSSA through SetClearSSAStart. It passes the raid bundle cache, an icon
 * offset of (-100, 53) and a draw offset of 20. Unlike the awakening generators, it has no
 * teardown method.
 */
using UnityEngine;

namespace Pluto
{
    namespace Raid
    {
        /// <summary>
        /// Raid用覚醒ポスタートロフィー獲得演出(バトル)
        /// </summary>
        public class GenerateBattleAwakePosterSSA : MonoBehaviour
        {
            RaidMenuData _raidMenuData;

            [SerializeField]
            GameObject _ssaBase;

            /// <summary>
            /// The icon sits left of and above the effect's centre and uses a smaller draw offset
            /// than the awakening effect.
            /// </summary>
            Vector3 _ssaIconPos = new Vector3(-100, 53, 0);
            int _ssaIconDrawOfs = 20;

            void Awake()
            {
                _raidMenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
            }

            public void Generate()
            {
                if (_ssaBase != null)
                {
                    _ssaBase.SetActive(true);
                    RaidBattleAwakePosterSSA ssa = _ssaBase.GetComponent<RaidBattleAwakePosterSSA>();
                    ssa.SetClearSSAStart(_raidMenuData.RaidBundle.GetCache(), _ssaIconPos, _ssaIconDrawOfs);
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

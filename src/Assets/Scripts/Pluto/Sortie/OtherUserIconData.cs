/*
 * Attaches one assistant entry and one monster to a UI object so other code can read which user or
 * monster an icon represents. Both fields start as new instances, not null.
 */
using UnityEngine;

namespace Pluto.Sortie
{
    public class OtherUserIconData : MonoBehaviour
    {
        private SortieData.AssistantData
            _otherUserData = new SortieData.AssistantData();

        private Pluto.Model.Monster
            _monsterData = new Pluto.Model.Monster();

        public SortieData.AssistantData OtherUserData
        {
            get
            {
                return _otherUserData;
            }
            set
            {
                _otherUserData = value;
            }
        }
        public Pluto.Model.Monster MonsterData
        {
            get
            {
                return _monsterData;
            }
            set
            {
                _monsterData = value;
            }
        }
    }
}

using UnityEngine;

namespace Pluto.Menu
{
    public class DetailsOnClick : MonoBehaviour
    {
        SceneMonsterBox monsterData = null;
        private bool _btnOn = false;
        [SerializeField]
        private string _seName;

        void Start()
        {
            monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
        }
        /// <summary>
        /// MonsterBoxDetailsBack
        /// 説明：「modelさん一覧」から「詳細」に戻る
        /// </summary>
        public void OnBackBtnClick()
        {
            if (_btnOn) return;

            TweenScale animeback = monsterData.SetBtnClickAnime(this.gameObject, true);
            EventDelegate.Add(animeback.onFinished, OnBackBtnClickEnd);

            monsterData.SePlay(_seName);

            _btnOn = true;
        }
        void OnBackBtnClickEnd()
        {
            if (!_btnOn) return;

            monsterData.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS;

            if (monsterData.DetaileMonsterObj != null)
            {
                DestroyImmediate(monsterData.DetaileMonsterObj, true);
                monsterData.DetaileMonsterObj = null;
            }

            monsterData.SetMaskDisp(false);
            monsterData.PartyMemberUpdateFlag = true;
            monsterData.MonsterMenuUpdateFlag = monsterData.PartyUpdateFlag = true;

            _btnOn = false;
        }

    }

}

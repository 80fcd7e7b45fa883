/*
 * Builds the icon grid of a dialog listing the selected monsters whose Rarity is 3 or more. When
 * Update sees the SceneMonsterBox's RareIconUpdateFlag, it clears it and destroys the old icons.
 * It then rebuilds them under the dialog's Base child, sizes and opens the dialog, moves its
 * message and calls SetMaskDisp(false). Icons go five to a row, 110 units apart.
 */
using UnityEngine;
using System.Collections.Generic;
using Pluto.Model;

namespace Pluto.Menu
{
    public class RareIconCreate : MonoBehaviour
    {
        [SerializeField]
        private GameObject _iconObject;
        [SerializeField]
        private GameObject _dialogObject;
        /// <summary>
        /// Can be assigned through MonsterData before Start; Start looks it up only when nothing
        /// was assigned.
        /// </summary>
        private SceneMonsterBox _monsterData = null;
        private List<GameObject> _monsterIconList = new List<GameObject>();

        //初期位置
        private Vector3 _monsterIconPos = new Vector3(-220.0f, 50.0f, 0.0f);
        //表示モンスター数（行と列）
        private int _monsterIconLineNum = 5;
        //アイコン間の距離
        private float _monsterIconXOfs = 110.0f;
        /// <summary>
        /// Top row y when there are six or more icons; fewer use _monsterIconPos.y, 50.
        /// </summary>
        private float _monsterIconY = 100.0f;
        private float _monsterMojiStartY = -20.0f;
        private float _monsterMojiStartY2 = -80.0f;
        private int _dialogWSize = 600;
        private int _dialogHSize = 420;
        private int _dialogHSize2 = 320;

        public SceneMonsterBox MonsterData
        {
            set
            {
                this._monsterData = value;
            }
        }

        void Start()
        {
            if (_monsterData == null)
            {
                _monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
            }
        }

        private void IconCreate()
        {
            MonsterBoxCommon monsterBoxCommon = _monsterData.GetComponent<MonsterBoxCommon>();

            GameObject base_obj = this._dialogObject.transform.FindChild("Base").gameObject;
            List<Monster> rare_list = new List<Monster>();
            long listNum = 0;

            foreach (Monster bm in this._monsterData.SelectMonsters)
            {
                if (bm.Rarity >= 3)
                {
                    rare_list.Add(bm);
                }
            }
            listNum = rare_list.Count;

            int j = 0;
            Vector3 pos = Vector3.zero;
            // Start x: five or more icons begin at -220. Two to four are centred, e.g. three give
            // (3-1)*-55 = -110, so icons sit at -110, 0 and 110. One starts at 0, and with none
            // the dialog still opens, empty.
            if (listNum >= 5)
            {
                pos.x = this._monsterIconPos.x;
            }
            else if (listNum > 1)
            {
                pos.x = (listNum - 1) * -55.0f;
            }

            if (listNum >= 6)
            {
                pos.y = this._monsterIconY;
            }
            else
            {
                pos.y = this._monsterIconPos.y;
            }
            for (long i = 0; i < listNum; i++)
            {
                Monster basMonstre = rare_list[(int)i];

                //モンスター
                GameObject iconObject = NGUITools.AddChild(base_obj, this._iconObject);
                MonsterIconData iconData = iconObject.GetComponent<MonsterIconData>();
                monsterBoxCommon.MonsterIconSetSprite(iconData.GoBase, basMonstre, 400);
                iconObject.transform.localPosition = pos;
                iconData.BaseMonster = basMonstre;

                //アイコンリスト保存
                this._monsterIconList.Add(iconObject);

                //アイコン位置設定
                pos.x += this._monsterIconXOfs;
                j++;
                // After every fifth icon, x returns to -220 and y drops by 110. For example, seven
                // icons give five at y 100 and two at y -10.
                if (j >= this._monsterIconLineNum)
                {
                    j = 0;
                    pos.x = this._monsterIconPos.x;
                    pos.y -= this._monsterIconXOfs;
                }
            }

            //ダイアログの設定
            DialogCommon dig = this._dialogObject.GetComponent<DialogCommon>();
            dig.Width = this._dialogWSize;
            // Six or more icons means a second row, so the 420 height is used here and the lower
            // message y, -80, below.
            if (listNum >= 6)
            {
                dig.Height = this._dialogHSize;
            }
            else
            {
                dig.Height = this._dialogHSize2;
            }
            dig.Open();

            //文字列の設定
            GameObject mess_obj = this._dialogObject.transform.FindChild("Base/Message").gameObject;
            pos = mess_obj.transform.localPosition;
            if (listNum <= 5)
            {
                pos.y = this._monsterMojiStartY;
            }
            else
            {
                pos.y = this._monsterMojiStartY2;
            }
            mess_obj.transform.localPosition = pos;
        }

        private void DelIcon()
        {
            foreach (GameObject iconObj in this._monsterIconList)
            {
                // Removed at once rather than at frame end, because IconCreate adds the new set in
                // the same Update.
                DestroyImmediate(iconObj, true);
            }

            this._monsterIconList.Clear();
        }

        void Update()
        {
            if (this._monsterData != null && this._monsterData.RareIconUpdateFlag)
            {
                this._monsterData.RareIconUpdateFlag = false;
                DelIcon();
                IconCreate();
                this._monsterData.SetMaskDisp(false);
            }
        }
    }
}

/*
 * Builds the icon grid of a dialog showing every monster in the SceneMonsterBox's SelectMonsters,
 * and passes SellCoinNum and SellGeaNum to the dialog as message arguments. Update reacts to the
 * same RareIconUpdateFlag that RareIconCreate polls. When set, it clears the flag, destroys the
 * old icons, rebuilds them under the dialog's Base child, sizes and opens the dialog, moves its
 * message and calls SetMaskDisp(false). The layout matches RareIconCreate, except for dialog
 * heights of 460 and 360.
 */
using UnityEngine;
using System.Collections.Generic;
using Pluto.Model;

namespace Pluto.Menu
{
    public class SellIconCreate : MonoBehaviour
    {
        [SerializeField]
        private GameObject _iconObject;
        [SerializeField]
        private GameObject _dialogObject;
        private SceneMonsterBox _monsterData = null;
        private List<GameObject> _monsterIconList = new List<GameObject>();

        //初期位置
        private Vector3 _monsterIconPos = new Vector3(-220.0f, 50.0f, 0.0f);
        //表示モンスター数（行と列）
        private int _monsterIconLineNum = 5;
        //アイコン間の距離
        private float _monsterIconXOfs = 110.0f;
        private float _monsterIconY = 100.0f;
        private float _monsterMojiStartY = -20.0f;
        private float _monsterMojiStartY2 = -80.0f;
        private int _dialogWSize = 600;
        private int _dialogHSize = 460;
        private int _dialogHSize2 = 360;

        void Start()
        {
            if (_monsterData == null)
            {
                // There is no setter here, so this lookup is the only way the MonsterBox is found.
                _monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
            }
        }

        private void IconCreate()
        {
            MonsterBoxCommon monsterBoxCommon = _monsterData.GetComponent<MonsterBoxCommon>();

            GameObject base_obj = this._dialogObject.transform.FindChild("Base").gameObject;
            List<Monster> sell_list = new List<Monster>();
            long listNum = 0;

            foreach (Monster bm in this._monsterData.SelectMonsters)
            {
                // No filter, so every selected monster gets an icon.
                sell_list.Add(bm);
            }
            listNum = sell_list.Count;

            int j = 0;
            float ofs_x = 0;
            float ofs_y = 0;
            // Start x: five or more icons begin at -220. Two to four are centred, e.g. four give
            // (4-1)*-55 = -165, so icons sit at -165, -55, 55 and 165. One or none start at 0.
            if (listNum >= 5)
            {
                ofs_x = this._monsterIconPos.x;
            }
            else if (listNum > 1)
            {
                ofs_x = (listNum - 1) * -55.0f;
            }
            else
            {
                ofs_x = 0;
            }

            if (listNum >= 6)
            {
                ofs_y = this._monsterIconY;
            }
            else
            {
                ofs_y = this._monsterIconPos.y;
            }
            for (long i = 0; i < listNum; i++)
            {
                Monster basMonstre = sell_list[(int)i];

                //モンスター
                GameObject iconObject = NGUITools.AddChild(base_obj, this._iconObject);
                iconObject.transform.localPosition = new Vector3(ofs_x, ofs_y, 0.0f);
                MonsterIconData iconData = iconObject.GetComponent<MonsterIconData>();
                iconData.BaseMonster = basMonstre;

                //アイコンリスト保存
                this._monsterIconList.Add(iconObject);
                monsterBoxCommon.MonsterIconSetSprite(iconData.GoBase, basMonstre, 400);

                //アイコン位置設定
                ofs_x += this._monsterIconXOfs;
                j++;
                // After every fifth icon, x returns to -220 and y drops by 110, the horizontal
                // spacing reused as row pitch. For example, six icons give five at y 100 and one
                // at y -10.
                if (j >= this._monsterIconLineNum)
                {
                    j = 0;
                    ofs_x = this._monsterIconPos.x;
                    ofs_y -= this._monsterIconXOfs;
                }
            }

            //ダイアログの設定
            DialogCommon dig = this._dialogObject.GetComponent<DialogCommon>();
            dig.Width = this._dialogWSize;
            // Cleared first so that reopening the dialog does not keep the previous arguments;
            // they are added as SellCoinNum, then SellGeaNum.
            dig.MessageArgs.Clear();
            dig.MessageArgs.Add(this._monsterData.SellCoinNum.ToString());
            dig.MessageArgs.Add(this._monsterData.SellGeaNum.ToString());
            // Six or more icons means a second row, so the taller 460 height is used; the message
            // moves down to -80 in the same case.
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
            if (listNum <= 5)
            {
                ofs_y = this._monsterMojiStartY;
            }
            else
            {
                ofs_y = this._monsterMojiStartY2;
            }
            GameObject mess_obj = this._dialogObject.transform.FindChild("Base/Message").gameObject;
            Vector3 pos = mess_obj.transform.localPosition;
            // Only the message's y is changed; x and z keep their scene values.
            pos.y = ofs_y;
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

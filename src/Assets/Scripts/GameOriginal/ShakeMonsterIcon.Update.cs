/*
 * Per-frame update of a monster icon. When reserveUpdate is set it redraws once: InfoSet and the
 * sprite are shown only when memberMonster is set, and the monster's atlas and sprite name are
 * swapped in. It then checks for a long press on every frame.
 */
using UnityEngine;

namespace Pluto.Menu
{
    // アイコンの毎フレームの処理: 予約された表示 (画像と情報) の更新と、長押しの判定
    public partial class ShakeMonsterIcon
    {
        private void Update()
        {
            if (reserveUpdate)
            {
                // The flag is cleared first, so each request redraws once; an icon without an
                // InfoSet child throws on the next line.
                reserveUpdate = false;
                GameObject setObj = gameObject.transform.FindChild("InfoSet").gameObject;
                setObj.SetActive(memberMonster != null);
                // アイコン画像: 空の枠は無効
                UISprite sprite = GetComponent<UISprite>();
                sprite.enabled = memberMonster != null;
                if (memberMonster != null)
                {
                    GameObject atlasObj = GameHelper.GetMonsetrIconAtlas(memberMonster.MonsterModelId);
                    // If no atlas is found, the current atlas stays and only the sprite name
                    // changes.
                    if (atlasObj != null)
                    {
                        sprite.atlas = atlasObj.GetComponent<UIAtlas>();
                    }
                    sprite.spriteName = GameHelper.GenerateMonsterIconName(memberMonster.MonsterModelId, true);
                    updateSortInfo();
                }
            }
            updateHoldBtn();
        }
    }
}

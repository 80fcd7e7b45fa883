using UnityEngine;

namespace Pluto.Menu
{
    // アイコンの毎フレームの処理: 予約された表示の更新と、長押しの判定
    public partial class ShakeMonsterIcon
    {
        private void Update()
        {
            if (reserveUpdate)
            {
                reserveUpdate = false;
                GameObject setObj = gameObject.transform.FindChild("InfoSet").gameObject;
                setObj.SetActive(memberMonster != null);
                if (memberMonster != null)
                {
                    updateSortInfo();
                }
            }
            updateHoldBtn();
        }
    }
}

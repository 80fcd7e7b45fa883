/*
 * Sets this object's UISprite to the raid point item icon once, in the first LateUpdate after
 * Start.
 */
using UnityEngine;
using Pack = GameHelper;	// 変更時は必ずファイル内でReplace ( PackName -> Pack )これがないとサバイバル側にコピーした時不正なクラス参照となる

namespace Pluto.Raid{
	public class RaidMenuRaidCoinIcn : MonoBehaviour {
		
		GameObject coin;
		
		bool updateIcn;
		
		// Use this for initialization
		void Start () {
			coin = gameObject;
		}
		
		// Update is called once per frame
		void Update () {
		}
		void LateUpdate() {
            if (!updateIcn){
				ItemIconChange("TMB_point_raid_1", coin);
				updateIcn = true;
			}
        }
		
		public void ItemIconChange(string modelID, GameObject icon)
        {
            UISprite isp = icon.GetComponent<UISprite>();
            GameObject atlasObject = GameHelper.GetItemIconAtlas(modelID);
            if (atlasObject != null){
                isp.atlas = atlasObject.GetComponent<UIAtlas>();
            }
            // The sprite's atlas is checked after assignment, so if no atlas object is found but
            // the sprite already has one, the sprite name is still set on that existing atlas.
            if (isp.atlas != null){
                isp.spriteName = GameHelper.GenerateItemIconName(modelID, true);
            }
        }
	}
}

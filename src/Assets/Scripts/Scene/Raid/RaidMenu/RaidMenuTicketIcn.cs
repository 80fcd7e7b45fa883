/*
 * Sets this object's UISprite to the raid-ticket item icon once, on the first LateUpdate after
 * Start has stored the object.
 */
using UnityEngine;

namespace Pluto.Raid
{
	public class RaidMenuTicketIcn : MonoBehaviour
	{
		private GameObject ticket;
		private bool updateIcn = false;
		
		// Use this for initialization
		private void Start()
		{
			ticket = this.gameObject;
			
		}
		
		// Update is called once per frame
		private void Update()
		{
			
		}
		
		private void LateUpdate()
		{
			if(updateIcn == false)
			{
				ItemIconChange("TMB_ticket_raid", ticket);
				
				updateIcn = true;
			}
			
		}
		
		// アイテムのアイコン変更
		// 引数          アイテムのマスタのID, アイコンが付いてるGameObject
		public void ItemIconChange( string modelID, GameObject icon )
		{
			UISprite uis = icon.GetComponent<UISprite>();
			
			GameObject obj = GameHelper.GetItemIconAtlas(modelID);
			if(obj != null)
			{
				uis.atlas = obj.GetComponent<UIAtlas>();
			}
			// The atlas is replaced only when one is found. The sprite name is still set if the
			// sprite already had an atlas.
			if(uis.atlas != null)
			{
				uis.spriteName = GameHelper.GenerateItemIconName(modelID, true);
			}
		}
	}
}

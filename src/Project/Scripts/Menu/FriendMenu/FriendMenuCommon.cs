/*
 * Shared friend-menu helpers: they rebuild a grid by destroying its cell objects and asking its
 * GenerateFriendRequestList component to create them again, swap a list icon's atlas and sprite
 * for a model ID, and force a single tint onto an icon. Both rebuild methods size their delete
 * loop from FriendMenuData's FriendRequestList, which Awake looks up by object name, so they must
 * run after Awake.
 */
using UnityEngine;

namespace Pluto.Menu
{
	public class FriendMenuCommon : MonoBehaviour
	{
		// ==================
		// Private Variables.
		// ==================
		FriendMenuData _friendmenuData;
		/// <summary>
		/// Holds whichever grid component was rebuilt last, and each rebuild overwrites it.
		/// </summary>
		GenerateFriendRequestList _requestlistgrid;
		
		
		// =============
		// Event method.
		// =============
		void Awake()
        {
			_friendmenuData = GameObject.Find ("FriendMenuData").GetComponent<FriendMenuData> ();
		}

		public void RefreshRequestList()
		{
			GameObject child = GameObject.Find("FriendRequestListGrid");
			Transform t = child.transform;
			
			// グリッドを配置しているゲームオブジェクトを削除
			for(int i = _friendmenuData.FriendRequestList.Count; i > 0; i--)
			{
				// Deletes children from the last index down: with a Count of 3 it destroys
				// children 2, 1 and 0. The grid must hold at least Count children, because
				// GetChild throws on an out-of-range index.
				NGUITools.Destroy(t.GetChild(i - 1).gameObject);
			}
			
			_requestlistgrid = GameObject.Find ("FriendRequestListGrid").GetComponent<GenerateFriendRequestList> ();
			_requestlistgrid.CreateCell();
		}
		public void RefreshList()
		{
			GameObject child = GameObject.Find("FriendListInGameGrid");
			Transform t = child.transform;

			for(int i = _friendmenuData.FriendRequestList.Count; i > 0; i--)
			{
				NGUITools.Destroy(t.GetChild(i - 1).gameObject);
			}
			
			_requestlistgrid = GameObject.Find ("FriendListInGameGrid").GetComponent<GenerateFriendRequestList> ();
			_requestlistgrid.CreateCell();
		}
		/// <summary>
		/// リストのアイコンを切り替える
		/// </summary>
		/// <param name="modelID"></param>
		/// <param name="icon"></param>
		public void IconChange(string modelID, GameObject icon)
		{
			UISprite _friendicon = icon.GetComponent<UISprite>();
			
			// The atlas is replaced only when the lookup finds one. Otherwise the sprite keeps its
			// current atlas, and the sprite name is set only if that atlas is not null.
			GameObject iconatlasobj = GameHelper.GetMonsetrIconAtlas(modelID);
			if(iconatlasobj != null)
			{
				_friendicon.atlas = iconatlasobj.GetComponent<UIAtlas>();
			}
			if(_friendicon.atlas != null)
			{
				_friendicon.spriteName = GameHelper.GenerateMonsterIconName(modelID, true);
			}
		}
		
		/// <summary>
		/// モンスターアイコンの色を変える
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="color"></param>
		public void IconSetColor(GameObject obj, Color color)
		{
			UIButtonColor buttoncolor = obj.GetComponent<UIButtonColor> ();
			if (buttoncolor != null)
			{
				// Setting default, hover and pressed to the same color keeps the button tint from
				// changing on interaction.
				buttoncolor.defaultColor = buttoncolor.hover = buttoncolor.pressed = color;
			}
			TweenColor scontweencolor = obj.GetComponent<TweenColor> ();
			if (scontweencolor != null)
			{
				// With from equal to to, a running tween cannot shift the color.
				scontweencolor.to = scontweencolor.from = color;
			}
			// There is no null check, so obj must carry a UISprite.
			UISprite sprite = obj.transform.GetComponent<UISprite> ();
			UIWidget widget = sprite.GetComponent<UIWidget> ();
			widget.color = color;
		}
	}
}

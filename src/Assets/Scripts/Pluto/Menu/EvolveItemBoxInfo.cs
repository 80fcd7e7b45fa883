/*
 * Lays out the player's evolution items on this object. Start resolves the shared SceneMonsterBox
 * and builds the icons once, and Update rebuilds them whenever EvolveIconUpdateFlag is raised.
 * Each item in Director.GameData.EvolveItems gets an icon and a count label. The slot comes from
 * GetItemMaterialId, whose result indexes both position tables.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pluto.Menu
{
	public class EvolveItemBoxInfo : MonoBehaviour
	{
		[SerializeField] private GameObject _iconObject;

		private SceneMonsterBox _monsterData = null;
		
		// 進化素材アイコンの表示座標
		private float[] _evolveIconPosX = new float[] { -337, -337, -338, // モンスター進化素材１
														-235, -235, -235, // モンスター進化素材２
														-132, -132, -133, // モンスター進化素材３
														 -30,  -30,  -30, // モンスター進化素材４
														  72,   72,   72, // モンスター進化素材５
														 208,  208,  -59, };// モンスター進化素材６、７、入手

		private float[] _evolveIconPosY = new float[] { -231, -119, -8, // モンスター進化素材１
														-231, -119, -8, // モンスター進化素材２
														-231, -119, -8, // モンスター進化素材３
														-231, -119, -8, // モンスター進化素材４
														-231, -119, -8, // モンスター進化素材５
														-119, -8, 119, };// モンスター進化素材６、７、入手
		
		/// <summary>
		/// These are the count label offsets. Y is fixed below the icon, while x moves right by 9
		/// for each digit after the first.
		/// </summary>
		private float _evolveItemNumPosYOfs = -40.0f;
		private float _evolveItemNumPosXOfs = 9.0f;

		private List<GameObject> _evolveIconList = new List<GameObject>();

		private void Start()
		{
			// モンスターのデータ取得用
			if ( _monsterData == null )
			{
				_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
			}
			
			IconCreate();
		}
		
		private void IconCreate()
		{
			GameObject parentObj = base.gameObject;
			
			// 追加前のリストをクリア
			_evolveIconList.Clear();
			
			// ユーザーの所持進化アイテムを検索
			foreach ( Pluto.Model.Item item in Director.GameData.EvolveItems )
			{
				int itemMaterialId = _monsterData.GetItemMaterialId( item.ItemId );

				GameObject monsterIconObj = NGUITools.AddChild( parentObj, _iconObject );
				_evolveIconList.Add(monsterIconObj);
				monsterIconObj.name = item.ItemId;
				
				// アイコン配置
				MonsterIconData monsterIconData = monsterIconObj.GetComponent<MonsterIconData>();
	    		int i = itemMaterialId;
				Vector3 pos = monsterIconObj.transform.localPosition;
				pos.x = _evolveIconPosX[i];
				pos.y = _evolveIconPosY[i];
				monsterIconObj.transform.localPosition = pos;
				
				UISprite sprite = monsterIconData.GoBase.GetComponent<UISprite>();
				GameObject atlasObj = GameHelper.GetItemIconAtlas( item.ItemModel );
				if (atlasObj != null)
				{
					sprite.atlas = atlasObj.GetComponent<UIAtlas>();
				}
				if (sprite.atlas != null)
				{
					sprite.spriteName = GameHelper.GenerateItemIconName(item.ItemModel, true);
				}
				
				UIButton button = monsterIconData.GoBase.GetComponent<UIButton>();
				if ( button != null )
				{
					button.normalSprite = sprite.spriteName;
				}
						
				UIWidget widget = sprite.GetComponent<UIWidget>();
				if(widget != null)	
				{
					widget.width = widget.height = 100;	
				}

				GameObject itemNumObj = monsterIconData.GoNumber;

				NguiSimpleNumber nguiNumber = itemNumObj.GetComponent<NguiSimpleNumber>();
				pos = itemNumObj.transform.localPosition;
				pos.x = 0.0f;
				pos.y = _evolveItemNumPosYOfs;
				// Counts of 9999 or more are capped at 9999 and drawn in light red, with x = 9 × 4
				// = 36. Smaller counts use x = 9 × (digits − 1): 123 gives 18 and 7 gives 0.
				if( item.Count >= 9999L )
				{
			        // アイテム個数表示(9999以上表示要請)
					nguiNumber.Value = 9999;
					nguiNumber.Color = new Color( 1.0f, 0.4f, 0.4f );
					pos.x = _evolveItemNumPosXOfs * 4;
				}
				else
				{
			        // アイテム個数表示
					nguiNumber.Value = (int)item.Count;
					nguiNumber.Color = Color.white;
					pos.x = _evolveItemNumPosXOfs * (item.Count.ToString().Length - 1);
				}
				// プリンアイコンはAの位置にしたいためずらす。
				if ( itemMaterialId == 15 || itemMaterialId == 16 ) {
					pos.x += 2;
				}
				// For material ids 15 and 16 this position already includes the extra 2 added to
				// the digit offset.
				itemNumObj.transform.localPosition = pos;
			}
		}		
		
		private void IconDel()
		{
			foreach( GameObject obj in _evolveIconList )
			{
				Object.DestroyImmediate( obj, true );
			}
			
			_evolveIconList.Clear();
		}
		
		private void Update()
		{
			if( _monsterData != null )
			{
				if( _monsterData.EvolveIconUpdateFlag )
				{
					_monsterData.EvolveIconUpdateFlag = false;
					// The old icons are destroyed first. IconCreate only clears the list, so
					// without this step the previous objects would stay in the scene.
					IconDel();
					IconCreate();
				}
			}
		}
	}
}

/*
 * Shows the dialog for an evolution pickup. When the shared SceneMonsterBox raises
 * EvolveGetItemUpdateFlag, Update clears the flag, destroys the previous icons and calls
 * IconCreate. IconCreate puts the item icon on the right, the arrow in the middle and the monster
 * icon on the left, all under the dialog's Base child. It then fills the message arguments and
 * opens the dialog with Message hidden. Update afterwards resizes the dialog and moves its
 * children before showing Message again, so the layout is applied after Open.
 */
using System.Collections.Generic;
using Pluto.Model;
using UnityEngine;

namespace Pluto.Menu
{
	public class EvolveGetIconCreate : MonoBehaviour
	{
		[SerializeField] private GameObject _evolveObject;
		[SerializeField] private GameObject _iconObject;
		[SerializeField] private GameObject _dialogObject;
		[SerializeField] private GameObject _arrowObject;
		
		/// <summary>
		/// This can be assigned through MonsterData before Start; otherwise Start looks up the
		/// MonsterBox object. Update does nothing while it is null.
		/// </summary>
		private SceneMonsterBox _monsterData = null;
		private Vector3 _evolveIconPos = new Vector3( 100, 65 ,0 );
		private Vector3 _monsterIconPos = new Vector3( -100, 65 ,0 );
		private Vector3 _arrowIconPos = new Vector3( 0, 65 ,0 );
		
		/// <summary>
		/// The three tables below are parallel. A single EvolveGetItemId indexes the monster icon
		/// name here, its name key and the item name key, so an entry added to one table needs
		/// matching entries at the same index in the others.
		/// </summary>
		private readonly string[] _monsterName = new string[] {
			"M8200_1_r2", "M8200_1_r3", "M8200_1_r4",
			"M8200_2_r2", "M8200_2_r3", "M8200_2_r4",
			"M8200_3_r2", "M8200_3_r3", "M8200_3_r4",
			"M8200_4_r2", "M8200_4_r3", "M8200_4_r4",
			"M8200_5_r2", "M8200_5_r3", "M8200_5_r4",
			"M8210_5_r3", "M8210_5_r4", "M8210_5_r5",
		};
		
		private readonly string[] _monsterNameId = new string[] {
			"mName_M8200_1_r2", "mName_M8200_1_r3", "mName_M8200_1_r4",
			"mName_M8200_2_r2", "mName_M8200_2_r3", "mName_M8200_2_r4",
			"mName_M8200_3_r2", "mName_M8200_3_r3", "mName_M8200_3_r4",
			"mName_M8200_4_r2", "mName_M8200_4_r3", "mName_M8200_4_r4",
			"mName_M8200_5_r2", "mName_M8200_5_r3", "mName_M8200_5_r4",
			"mName_M8210_5_r3", "mName_M8210_5_r4", "mName_M8210_5_r5",
		};

		private readonly string[] _itemNameId = new string[] {
			"itemName_100", "itemName_101", "itemName_102",
			"itemName_200", "itemName_201", "itemName_202",
			"itemName_300", "itemName_301", "itemName_302",
			"itemName_400", "itemName_401", "itemName_402",
			"itemName_500", "itemName_501", "itemName_502",
			"itemName_600", "itemName_601", "itemName_602",
		};
		
		/// <summary>
		/// This holds the two icons created per showing so DelIcon can destroy them. The arrow is
		/// reused and is never stored here.
		/// </summary>
		private List<GameObject> _monsterIconList = new List<GameObject>();	

		public SceneMonsterBox MonsterData {
			get { return _monsterData; }
			set { _monsterData = value; }
		}

		private void Start()
		{
			if( _monsterData == null )
			{
				_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
			}
		}

		private void IconCreate()
		{		
			GameObject parentObj = _dialogObject.transform.FindChild( "Base" ).gameObject;
			
			GameObject monsterIconObj = NGUITools.AddChild( parentObj, _evolveObject );
			monsterIconObj.transform.localPosition = _evolveIconPos;
			MonsterIconData monsterIconData = monsterIconObj.GetComponent<MonsterIconData>();
			
			UISprite sprite = monsterIconData.GoBase.GetComponent<UISprite>();
			GameObject atlasObj = GameHelper.GetItemIconAtlas(_monsterData.SelectEvolveItemName);
			// The atlas is replaced only when one is found for the item. The sprite name is then
			// set only if the sprite has an atlas, which may be the one the prefab already had.
			if (atlasObj != null)
			{
				sprite.atlas = atlasObj.GetComponent<UIAtlas>();
			}
			if (sprite.atlas != null)
			{
				sprite.spriteName = GameHelper.GenerateItemIconName(_monsterData.SelectEvolveItemName, true);
			}
			
			UIWidget widget = sprite.GetComponent<UIWidget>();
			if(widget != null)	
			{
				widget.width = widget.height = 100;	
			}
			
			_monsterIconList.Add( monsterIconObj );
			
			// 矢印アイコンの表示
			_arrowObject.transform.localPosition = _arrowIconPos;
			_arrowObject.SetActive( true );
			
			// 進化先基本モンスターアイコンの表示
			monsterIconObj = NGUITools.AddChild( parentObj, _iconObject );
			monsterIconData = monsterIconObj.GetComponent<MonsterIconData>();
			// Only x and y are overwritten here, so the prefab's own z is kept.
			Vector3 pos = monsterIconData.transform.localPosition;
			pos.x = _monsterIconPos.x;
			pos.y = _monsterIconPos.y;
			monsterIconData.transform.localPosition = pos;

			sprite = monsterIconData.GoBase.GetComponent<UISprite>();
			atlasObj = GameHelper.GetMonsetrIconAtlas( _monsterName[ _monsterData.EvolveGetItemId ] );
			if (atlasObj != null)
			{
				sprite.atlas = atlasObj.GetComponent<UIAtlas>();
			}
			if (sprite.atlas != null)
			{
				sprite.spriteName = GameHelper.GenerateMonsterIconName(_monsterName[ _monsterData.EvolveGetItemId ], true);
			}
			
			UIButton button = monsterIconData.GoBase.GetComponent<UIButton>();
			if (button != null)
			{
				// This keeps the button's normal-state sprite equal to the monster sprite just
				// chosen.
				button.normalSprite = sprite.spriteName;
			}

			_monsterIconList.Add( monsterIconObj );
			
			// ダイアログ表示
			DialogCommon dialogCom = _dialogObject.GetComponent<DialogCommon>();
			// ダイアログメッセージ作成(ローカライズ)
			dialogCom.SetMessageArgs( new string[] { 
				Localized.Text(_itemNameId[_monsterData.EvolveGetItemId]),
				Localized.Text(_monsterNameId[_monsterData.EvolveGetItemId])
			 });			
			
			// ダイアログ用に調整
			UISprite baseSprite = _dialogObject.transform.FindChild( "Base" ).GetComponent<UISprite>();
			GameObject msgObj = baseSprite.transform.FindChild( "Message" ).gameObject;
			// Message stays hidden through Open. Update reactivates it only after the dialog has
			// been resized and its children moved.
			msgObj.SetActive( false );
			dialogCom.Open();
		}
		
		private void DelIcon()
		{
			foreach( GameObject obj in _monsterIconList )
			{
				// DestroyImmediate removes the old icons at once, so they are gone before
				// IconCreate adds new ones to the same parent in this frame.
				Object.DestroyImmediate( obj, true );
			}
			
			_monsterIconList.Clear();
		}
		
		private void Update()
		{
			if( _monsterData != null )
			{
				if( _monsterData.EvolveGetItemUpdateFlag )
				{
					// The flag is cleared first, so each request triggers exactly one rebuild.
					_monsterData.EvolveGetItemUpdateFlag = false;
					DelIcon();
					IconCreate();
					
					// ダイアログ用に調整
					UISprite dialogBase = _dialogObject.transform.FindChild( "Base" ).GetComponent<UISprite>();
					UISprite title = dialogBase.transform.FindChild("Title").GetComponent<UISprite>();
					Transform message = dialogBase.transform.FindChild("Message");
					UILabel messageLabel = message.GetComponent<UILabel>();
					Transform yesBtn = dialogBase.transform.FindChild("Yes");
					
					// These sizes and positions override the dialog prefab's layout for this
					// message and are applied after IconCreate has opened the dialog.
					dialogBase.width = 750;
					dialogBase.height = 400;
					title.width = 750;
					title.transform.localPosition = new Vector3( 0, 180 ,0 );
					message.transform.localPosition = new Vector3( 0, 215 ,0 );
					messageLabel.spacingY = 20;
					yesBtn.transform.localPosition = new Vector3( 0, -186 ,0 );
					message.gameObject.SetActive( true );
				}
			}
		}
	}
}

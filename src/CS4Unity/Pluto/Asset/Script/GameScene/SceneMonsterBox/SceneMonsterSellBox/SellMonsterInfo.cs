/*
 * Builds the sell-summary panel under this object from a prefab in Start, then, on each frame
 * where the shared SceneMonsterBox's SellInfoUpdateFlag is set, copies the sell coin and gear
 * totals into the panel's labels and enables the reset button's collider only when monsters are
 * selected. Start must run before Update, since Update reads both _monsterData and the clone.
 * SlidInfoResetPos moves this object back to a fixed local position chosen by screen height.
 */
using UnityEngine;

namespace Pluto
{
	namespace Menu
	{	
		// ==============================================================
		// Name : SceneItemSellBoxの売却モンスター情報
		// Desc : 
		// ==============================================================
		public class SellMonsterInfo : MonoBehaviour 
		{
			// ----------
			//	private 変数
			// ----------
			// 監視しているモンスター管理箱
			private SceneMonsterBox _monsterData;
			
			// 売却表示枠
			private GameObject _sellMonsterPanelCloneObj;
			/// <summary>
			/// Prefab that Start instantiates as a child; Update edits only the clone, never this
			/// asset.
			/// </summary>
			[SerializeField]
			private GameObject _sellMonsterPanelObj;
			
			// Iosのiphoneとipadのサイズ差
			private float _ipadOfsY = -76;
            /// <summary>
            /// Y offsets used by SlidInfoResetPos: the first for a screen height of 767 to 769, the
            /// second for any other height.
            /// </summary>
            private float _ipadOfsY2 = -12;
	
	
			// ===============================================================
			// Name : Start
			// Desc : 初期化処理
			// ===============================================================
			void Start () 
			{
				// 売却箱取得
				_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
				_sellMonsterPanelCloneObj = NGUITools.AddChild(gameObject , _sellMonsterPanelObj);
				// The clone is renamed back to the prefab's name.
				_sellMonsterPanelCloneObj.name = _sellMonsterPanelObj.name;
	
				// Raising the flag here makes the first Update fill the labels with whatever
				// totals already exist.
				_monsterData.SellInfoUpdateFlag = true;
			}
	

			// ===================================================================================
			//	Name : Update
			//	Desc : 選択中のカウント数やゴールド数の表示更新
			// ===================================================================================
			void Update()
			{	
				// 更新フラグがOnになっている場合はUIを更新
				if(_monsterData.SellInfoUpdateFlag)
				{
					// 売却情報更新
					_monsterData.PowerUpMatUpdateFlag = false;
					
					// Children are looked up by name each time the flag is set, so renaming them
					// in the prefab makes FindChild return null here.
					UILabel label = _sellMonsterPanelCloneObj.transform.FindChild("InfoCoinFont").gameObject.GetComponent<UILabel>();
					label.text = _monsterData.SellCoinNum.ToString();
					label = _sellMonsterPanelCloneObj.transform.FindChild("InfoGeaFont").gameObject.GetComponent<UILabel>();
					label.text = _monsterData.SellGeaNum.ToString();
					
					BoxCollider sellResetBtn = _sellMonsterPanelCloneObj.transform.FindChild("ResetBtn").GetComponent<BoxCollider>();
					// With the collider disabled the reset button cannot be clicked while the sell
					// list is empty.
					if(_monsterData.SelectMonsters.Count == 0)
					{
						sellResetBtn.enabled = false;
					}
					else {
						sellResetBtn.enabled = true;	
					}
				}
			}
			
			
			// ===================================================================================
			//	Name : SlidInfoResetPos
			//	Desc : 売却情報の表示座標初期化
			// ===================================================================================
			public void SlidInfoResetPos()
			{
				// 現在のベースの座標取得
				GameObject baseObj = gameObject;
				
				Vector3 pos = baseObj.transform.localPosition;
	
				pos.x = 0;
				// A tolerance of one pixel around 768 selects the first offset; for example,
				// height 768 gives y = -76, while height 1136 gives y = -12.
				pos.y = Director.ScreenHeight >= 767 && Director.ScreenHeight <= 769 ? _ipadOfsY : _ipadOfsY2; 
				pos.z = 0;
				
				baseObj.transform.localPosition = pos;
			}
		}

	}
}

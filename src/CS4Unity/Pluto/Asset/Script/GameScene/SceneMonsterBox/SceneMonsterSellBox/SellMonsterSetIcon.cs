/*
 * Makes one monster icon a toggle for the sell list held on SceneMonsterBox. A click on an
 * eligible, unlocked, unlisted monster appends it to SelectMonsters and its icon to SelectNumObj,
 * adds its coin and gear values to the totals, shows a numbered badge and dims the icon. A click
 * on a listed icon subtracts those values, restores the icon and has SceneMonsterBox renumber the
 * rest. _targetListId tells the two cases apart, and ResetIcon runs the removal path without a
 * sound. Both paths raise SellInfoUpdateFlag so the summary panel refreshes.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Pluto
{
	namespace Menu
	{
		// ==============================================================
		// Name : SceneItemSellBoxの売却モンスターアイコン振り分け
		// Desc : 生成済みのアイコンの挙動を設定
		// ============================================================== 
		public class SellMonsterSetIcon : MonoBehaviour 
		{
			// ----------
			//	public 変数 (インスペクタ上に表示)
			// ----------
			[SerializeField]
			private MonsterIconData _iconData;
	
			
			// ----------
			//	private 変数
			// ----------
			[SerializeField]
			private string _seName = string.Empty;
			
			// 基底箱
			private SceneMonsterBox _monsterData;
			
			// 対象箱
			Pluto.Model.Monster targetMonster;
			/// <summary>
			/// -1 means the icon is not in the sell list; otherwise it holds the 1-based position
			/// given when the monster was added, so the third pick gets 3.
			/// </summary>
			int _targetListId = -1;
			
			// ----------
			//	Setter Getter
			// ----------
			public SceneMonsterBox MonsterData
			{
				get{ return _monsterData;}
				// Setting this before Start lets Start skip the scene lookup.
				set{ _monsterData = value;}
			}
			public Pluto.Model.Monster TargetMonster
			{
				get{ return targetMonster;}
				set{ targetMonster = value;}
			}
			
			public int TargetListId
			{
				get{ return _targetListId;}
				set { _targetListId = value;}
			}
	
	
			// ------------------------------------------------------------------------
			// Name : Start
			// Desc : 初期化処理
			// ------------------------------------------------------------------------
			void Start ()
			{
				
				// ベースオブジェ
				if( _monsterData == null )
				{
					_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
				}
				
			}
	

			// ------------------------------------------------------------------------
			// Name : OnClickIcon
			// Desc : モンスターアイコンクリック
			// ------------------------------------------------------------------------
			public void OnClickIcon()
			{
				// 売却対象にできないモンスターの場合はスキップ
				if(!_monsterData.PowerUpUseMonster(_iconData.BaseMonster.Id) || _iconData.BaseMonster.Locked)
				{
					// Ineligible or locked monsters get no sound and no flag update.
					return;
				}
			
				// 売却リストに載って無いかを判断
				if(_targetListId == -1 && _monsterData.SelectMonsters.Count < Rules.MaxSellCount)
				{
					targetMonster = _iconData.BaseMonster;
					
					// 売却情報最大数を超えない事を確認して売却リストに登録
					_monsterData.SelectMonsters.Add(targetMonster);
					// 売却リストに載っているオブジェを登録
					_monsterData.SelectNumObj.Add(gameObject);
					
					// 選択リスト番目で番号を取得
					_targetListId = _monsterData.SelectMonsters.Count ;
					
					// Removal subtracts the values of the stored targetMonster, which is this same
					// monster, so adding and then removing restores the totals.
					_monsterData.SellCoinNum += Rules.ComputeSellCoins(targetMonster);
					_monsterData.SellGeaNum+= targetMonster.Gear;
					
					// 売却リストに載って居る場合はアイコンの選択中表示をONにする
					_iconData.GoSelectBG.SetActive(true);
					_iconData.GoSelectNo.SetActive(true);
					
					//サイズ取得のためにアトラスが絡むので、激遅
					UISprite goSelectNo =  _iconData.GoSelectNo.GetComponent<UISprite>();
					
					if(_monsterData.SelectMonsters.Count > Rules.MaxSellCount)
					{
						goSelectNo.spriteName = "icon_select_" + "1";
					}
					else {
						// The badge sprite is named after the new count, so the third selection
						// shows "icon_select_3".
						goSelectNo.spriteName = "icon_select_" + _monsterData.SelectMonsters.Count;
					}
					
					UIWidget goWidget = goSelectNo.GetComponent<UIWidget>();
					if(goWidget != null){						
						UISpriteData sData = goSelectNo.atlas.GetSprite( goSelectNo.spriteName );
						// The badge is sized to 80% of the sprite's atlas size, floored; for
						// example, a 50x40 sprite gives a 40x32 widget.
						goWidget.width = Mathf.FloorToInt(sData.width *0.8f);
						goWidget.height= Mathf.FloorToInt(sData.height *0.8f); 
					}
					
					// アイコン色を暗くする
					TweenColor tweenColor = gameObject.GetComponent<TweenColor>();
					UIButtonColor buttonColor = gameObject.GetComponent<UIButtonColor>();
					// Every button state and both tween endpoints get the same dark grey, so
					// hovering or pressing does not brighten a selected icon.
					buttonColor.defaultColor = buttonColor.hover =buttonColor.pressed = tweenColor.to = tweenColor.from = new Color(0.3f ,0.3f , 0.3f);
				
					goSelectNo =  gameObject.GetComponent<UISprite>();
					goWidget = goSelectNo.GetComponent<UIWidget>();
					
					goWidget.color = new Color(0.3f ,0.3f , 0.3f);
				}
				// 対象がまだ売却箱に表示されてる状態の場合は売却リストから外して
				else if(_targetListId != -1)
				{
					// Uses the stored targetMonster rather than re-reading _iconData, so the
					// amounts subtracted match the amounts added.
					_monsterData.SellCoinNum -= Rules.ComputeSellCoins(targetMonster);
					_monsterData.SellGeaNum-= targetMonster.Gear;
				
					// モンスターボックス登録モンスターリセット
					MonsterBoxCommon monster = _monsterData.GetComponent<MonsterBoxCommon>();
					monster.MonsterIconSetDefault(gameObject);
					
					_monsterData.SelectMonsters.Remove(targetMonster);
					_monsterData.SelectNumObj.Remove(gameObject);
					// Receives the removed position after the lists have shrunk, so
					// SceneMonsterBox can renumber the icons that followed it.
					_monsterData.SellSelectNumObjSort(_targetListId);
	
					_targetListId = -1;
				}
				
				// 売却情報更新フラグをオン
				_monsterData.SellInfoUpdateFlag = true;
				
				
				// クリック音
				_monsterData.SePlay(_seName);
			}
			
			// ===================================================================================
			//	Name : ResetIcon
			//	Desc : 売却リストに選択中のアイコンを登録解除
			// ===================================================================================
			public void ResetIcon()
			{
				// 売却リストに入って無い場合はスキップ
				if(_targetListId == -1) return;
				
				// 売却合成コイン処理
				_monsterData.SellCoinNum -= Rules.ComputeSellCoins(targetMonster);
				_monsterData.SellGeaNum-= targetMonster.Gear;
				
				// モンスターボックス登録モンスターリセット
				MonsterBoxCommon monster = _monsterData.GetComponent<MonsterBoxCommon>();
				monster.MonsterIconSetDefault(gameObject);
				
				_monsterData.SelectMonsters.Remove(targetMonster);
				_monsterData.SelectNumObj.Remove(gameObject);
				// Same removal order as the click path: totals first, then the icon, then the
				// lists, then renumbering.
				_monsterData.SellSelectNumObjSort(_targetListId);
	
				_targetListId = -1;
				
				// 売却情報更新フラグをオン
				_monsterData.SellInfoUpdateFlag = true;
			}
		}
		
	}
}

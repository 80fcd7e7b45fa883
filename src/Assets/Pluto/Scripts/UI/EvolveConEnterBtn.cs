/*
 * Builds the enter button's state for the selected monster on request, not every frame: Update
 * acts only while the shared SceneMonsterBox has EnterBtnUpdateFlag set, and clears the flag
 * before doing the work. It checks the monster's level against its max level, then the player's
 * coins, then six evolution item slots. The first check that fails hides the navi base and
 * PowerUpBtn, shows NotPowerUpIcon and NotMatFont with that check's localized message, and moves
 * ExclamationIcon to the left of the text. If every check passes, the failure children are hidden,
 * PowerUpBtn is shown and the navi icon is started from the monster bundle cache. Start must have
 * found the "MonsterBox" object before any of this runs.
 */
using System;
using UnityEngine;

namespace Pluto.Menu
{
	public class EvolveConEnterBtn : MonoBehaviour
	{
		/// <summary>
		/// Found in Start by the scene object name "MonsterBox". Update does nothing while this is
		/// null.
		/// </summary>
		Pluto.Menu.SceneMonsterBox	_monsterData;

		[SerializeField]
		GameObject					_naviBase;
		/// <summary>
		/// Used only when evolution is possible, as the position passed to SetNaviIconStart along
		/// with _naviIconDrawOfs.
		/// </summary>
		Vector3						_naviIconPos = new Vector3(-176.0f, -240.0f, 0.0f);				//案内オブジェクト表示位置
		int							_naviIconDrawOfs = 15;											//案内オブジェクトＯＦＦＳ
		
		/// <summary>
		/// Step per character, negative so the exclamation mark moves further left as the message
		/// gets longer.
		/// </summary>
		float						_mojiOfsX = -12.0f;												//マークのＯｆｆｓ量

		void Start()
		{
			//ボックスベース取得
			_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
		}
		void Update()
		{
			if(_monsterData == null)
			{
				return;
			}
			//合成用の設定をする
			if ( _monsterData.EnterBtnUpdateFlag == true )
			{
				//リソース読み込みを終わらせる
				_monsterData.EnterBtnUpdateFlag = false;
				
				GameObject obj = null;
				GameObject obj_work = null;
				Vector3 vec = new Vector3(0.0f, 0.0f, 0.0f);
				UILocalize locale = null;
				
				//必要アイテムチェック
				Pluto.Model.Item item1 = Director.GameData.GetEvolveItemId(_monsterData.SelectMonster.EvolutionItemId1);
				// All six items are looked up before branching, but only the max-level branch
				// reads them. A slot whose lookup returns null is never counted as short.
				Pluto.Model.Item item2 = Director.GameData.GetEvolveItemId(_monsterData.SelectMonster.EvolutionItemId2);
				Pluto.Model.Item item3 = Director.GameData.GetEvolveItemId(_monsterData.SelectMonster.EvolutionItemId3);
				Pluto.Model.Item item4 = Director.GameData.GetEvolveItemId(_monsterData.SelectMonster.EvolutionItemId4);
				Pluto.Model.Item item5 = Director.GameData.GetEvolveItemId(_monsterData.SelectMonster.EvolutionItemId5);
				Pluto.Model.Item item6 = Director.GameData.GetEvolveItemId(_monsterData.SelectMonster.EvolutionItemId6);

				// Level is checked first. Below max level shows MO_50, and coins and items are not
				// checked at all.
				if (_monsterData.SelectMonster.Level < _monsterData.SelectMonster.MaxLevel)
				{
					//案内オブジェクトの表示を切る
					if (_naviBase != null)
					{
						_naviBase.SetActive(false);
					}
				
					//超進化不可能なので、超進化できないスプライトに入れ替える
					//進化スプライトの表示を切る
					base.transform.FindChild("PowerUpBtn").gameObject.SetActive(false);
					//超進化できないスプライトの表示をＯＮ
					base.transform.FindChild("NotPowerUpIcon").gameObject.SetActive(true);
					obj = base.transform.FindChild("NotMatFont").gameObject;
					obj.SetActive(true);

					//メッセージ表示
					locale = obj.GetComponent<UILocalize>();
					locale.key = "MO_50";		//進化Lvに到達していない場合
					locale.value = Localized.Text(locale.key);

					//左にメッセージがある場合は
					//ビックリマーク
					UILabel label = obj.GetComponent<UILabel>();
					obj_work = base.transform.FindChild("ExclamationIcon").gameObject;
					obj_work.SetActive(true);
					vec = obj_work.transform.localPosition;
					// Example: a 10-character message gives (10 + 2) * -12 = -144, so the mark
					// sits 144 units left of NotMatFont's x.
					vec.x = (label.text.Length + 2) * this._mojiOfsX + obj.transform.localPosition.x;
					obj_work.transform.localPosition = vec;
					
				}
				else
				{
					//ゲームコインチェック
					gv.User my = UniqueComponent<gv>.Instance.My;
					// With no user data the coin check is skipped and the item check still runs.
					if (my != null)
					{
						// Having zero coins fails even when EvolutionCoin is 0.
						if (_monsterData.SelectMonster.EvolutionCoin > my.Coin ||
							my.Coin == 0)
						{
							//案内オブジェクトの表示を切る
							if (_naviBase != null)
							{
								_naviBase.SetActive(false);
							}

							//超進化不可能なので、超進化できないスプライトに入れ替える
							//進化スプライトの表示を切る
							base.transform.FindChild("PowerUpBtn").gameObject.SetActive(false);
							//超進化できないスプライトの表示をＯＮ
							base.transform.FindChild("NotPowerUpIcon").gameObject.SetActive(true);
							obj = base.transform.FindChild("NotMatFont").gameObject;
							obj.SetActive(true);
							
							//メッセージ表示
							locale = obj.GetComponent<UILocalize>();
							locale.key = "MO_81";		//ゲームコインが足りない場合
							locale.value = Localized.Text(locale.key);
							
							//左にメッセージがある場合は
							//ビックリマーク
							UILabel label = obj.GetComponent<UILabel>();
							obj_work = base.transform.FindChild("ExclamationIcon").gameObject;
							obj_work.SetActive(true);
							vec = obj_work.transform.localPosition;
							vec.x = (label.text.Length + 2) * this._mojiOfsX + obj.transform.localPosition.x;
							obj_work.transform.localPosition = vec;
							
							// Returning here skips the item check, so only the coin message is
							// shown.
							return;
						}
					}
					
					//合成アイテム必要数と現在の所持数を比較する
					//アイテムが足りない場合超進化不可能なので、超進化できないスプライトに入れ替える
					if( (item1 != null && item1.Count < _monsterData.SelectMonster.EvolutionItemCount1 && _monsterData.SelectMonster.EvolutionItemCount1 != 0) ||
					    (item2 != null && item2.Count < _monsterData.SelectMonster.EvolutionItemCount2 && _monsterData.SelectMonster.EvolutionItemCount2 != 0) ||
					    (item3 != null && item3.Count < _monsterData.SelectMonster.EvolutionItemCount3 && _monsterData.SelectMonster.EvolutionItemCount3 != 0) ||
					    (item4 != null && item4.Count < _monsterData.SelectMonster.EvolutionItemCount4 && _monsterData.SelectMonster.EvolutionItemCount4 != 0) ||
					    (item5 != null && item5.Count < _monsterData.SelectMonster.EvolutionItemCount5 && _monsterData.SelectMonster.EvolutionItemCount5 != 0) ||
					    (item6 != null && item6.Count < _monsterData.SelectMonster.EvolutionItemCount6 && _monsterData.SelectMonster.EvolutionItemCount6 != 0))
					{
						//案内オブジェクトの表示を切る
						if (_naviBase != null)
						{
							_naviBase.SetActive(false);
						}
					
						//超進化不可能なので、超進化できないスプライトに入れ替える
						//進化スプライトの表示を切る
						base.transform.FindChild("PowerUpBtn").gameObject.SetActive(false);
						//超進化できないスプライトの表示をＯＮ
						base.transform.FindChild("NotPowerUpIcon").gameObject.SetActive(true);
						obj = base.transform.FindChild("NotMatFont").gameObject;
						obj.SetActive(true);
						
						//メッセージ表示
						locale = obj.GetComponent<UILocalize>();
						// Shown when any slot has a found item, a non-zero required count and
						// fewer held than required. Example: required 3, held 2 fails, while
						// required 0 never fails.
						locale.key = "MO_82";
						locale.value = Localized.Text(locale.key);

						//左にメッセージがある場合は
						//ビックリマーク
						UILabel label = obj.GetComponent<UILabel>();
						obj_work = base.transform.FindChild("ExclamationIcon").gameObject;
						obj_work.SetActive(true);
						vec = obj_work.transform.localPosition;
						vec.x = (label.text.Length + 2) * this._mojiOfsX + obj.transform.localPosition.x;
						obj_work.transform.localPosition = vec;
					}
					else
					{
						//超進化可能なので、超進化できるスプライトに入れ替える
						//超進化スプライトの表示をＯＮ
						base.transform.FindChild("PowerUpBtn").gameObject.SetActive(true);
						//超進化できないスプライトの表示を切る
						base.transform.FindChild("NotPowerUpIcon").gameObject.SetActive(false);
						//メッセージ切る
						base.transform.FindChild("NotMatFont").gameObject.SetActive(false);
						//ビックリマーク切る
						base.transform.FindChild("ExclamationIcon").gameObject.SetActive(false);
						
						//案内オブジェクトの表示をＯＮ
						if (_naviBase != null)
						{
							// Shown only in the ready state. Every failure branch above turns it
							// off.
							_naviBase.SetActive(true);
							
							//案内コンポーネント化
							NaviIconCreate navi = _naviBase.GetComponent<NaviIconCreate>();
							// Starts the navi icon with the monster bundle's cache, _naviIconPos
							// and _naviIconDrawOfs. This requires a NaviIconCreate component on
							// _naviBase.
							navi.SetNaviIconStart(this._monsterData.MonsterBundle.GetCache(), this._naviIconPos, this._naviIconDrawOfs);
						}
					}
				}
			}
		}
	}
}

/*
 * Builds and refreshes an evolution confirmation panel for the monster currently selected in a
 * SceneMonsterBox found by name. Start clones a background prefab and a base prefab under this
 * object. ItemCreate then places six material slots on the base clone and fills each one through
 * EvolveIconChange, using the selected monster's six evolution item ids and counts. Whenever the
 * box raises EvolveIconUpdateFlag, Update clears it and redraws the base monster icon, level,
 * marks, lock state, coin cost and rarity stars. It then rebuilds the slots with ItemDel followed
 * by ItemCreate, and blinks the cost label with alternating color tweens while the coins fall
 * short.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Pluto.Model;

namespace Pluto.Menu
{
	public class EvolveBaseMonster : MonoBehaviour
	{
		/// <summary>
		/// Set in Start from the scene object named MonsterBox; Update skips the refresh until it
		/// is assigned.
		/// </summary>
		Pluto.Menu.SceneMonsterBox		_monsterData;
		/// <summary>
		/// Prefab cloned once per material slot in ItemCreate.
		/// </summary>
		public GameObject				_iconObject;
		/// <summary>
		/// Position of the first slot; each later slot moves right by _evolveIconXOfs, so the six
		/// slots sit at x = -254, -154, -54, 46, 146 and 246, all at y = 130.
		/// </summary>
		Vector3							_evolveIconPos = new Vector3(-254.0f, 130.0f, 0.0f);							//合成アイコン位置
		int 							_evolveIconLineNum = 6;														//合成アイコン表示数
		float							_evolveIconXOfs = 100.0f;													//合成アイコン表示Ｘ座標オフセット値
		float							_evolveItemXOfs = 7.0f;														//合成数字X座標オフセット量
		float 							_evolveItemArrowXOfs = -1.0f;
		float 							_evolveItemArrowXOfs2 = -7.0f;
		int 							_bgMatXOfs = 12;
		/// <summary>
		/// X position of the shortage number, indexed by the number of digits in the shortage minus
		/// one.
		/// </summary>
		float[]							_evolveNotItemXOfs = { 44.0f, 44.0f, 44.0f, 44.0f };
		/// <summary>
		/// Holds the slots made by ItemCreate so ItemDel can destroy them before a rebuild.
		/// </summary>
		List<GameObject>				_itemList = new List<GameObject>();											//合成アイテムオブジェクト

		bool							_costOverFlag = false;														//世界の産みの親の代金が足りないフラグ false = 足りる true = 足りない

		GameObject						_costOverObj = null;														//点滅用の足りない場合のオブジェクト
		/// <summary>
		/// Counts down by Director.DeltaTime in Update; the blink only advances while this is above
		/// zero, so setting it to zero stops the blink.
		/// </summary>
		float							_delayTime = 0.0f;															//点滅ディレイタイム
		float							_switchTime = 0.4f;															//点滅時にきりかわる時間
		/// <summary>
		/// Chooses the tween direction and flips at each switch, so successive tweens run from
		/// light red to white and then back again.
		/// </summary>
		bool							_delayFlag = false;															//点滅スイッチ用

		[SerializeField]
		GameObject						_evolveConfirmBgObj = null;													//合成確認背景ＢＧオブジェクト
		[SerializeField]
		GameObject						_evolveConfirmBaseObj = null;												//合成確認背景ベースオブジェクト
		/// <summary>
		/// Working copies made in Start; every child lookup in this class goes through these
		/// clones, not through the serialized prefabs.
		/// </summary>
		GameObject						_evolveConfirmBgCloneObj = null;
		GameObject						_evolveConfirmBaseCloneObj = null;

		void Start()
		{
			//ボックスベース取得
			_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
			
			//合成背景クローン
			_evolveConfirmBgCloneObj = NGUITools.AddChild(this.gameObject, _evolveConfirmBgObj);
			_evolveConfirmBgCloneObj.name = _evolveConfirmBgObj.name;

			//合成背景ベースクローン
			_evolveConfirmBaseCloneObj = NGUITools.AddChild(this.gameObject, _evolveConfirmBaseObj);
			_evolveConfirmBaseCloneObj.name = _evolveConfirmBaseObj.name;

			// ItemCreate must run after the base clone exists, because it parents the slots to
			// that clone and looks them up there.
			ItemCreate();
		}
		/// <summary>
		/// Slot n is paired with EvolutionItemIdn, EvolutionItemCountn and the marker NoEvolven, so
		/// the order of the six calls below matches the slot names.
		/// </summary>
		void ItemCreate()
		{
			GameObject obj = _evolveConfirmBaseCloneObj;
			float X = _evolveIconPos.x;
			for (int i = 0; i < _evolveIconLineNum; i ++)
			{
				GameObject cloneObj = NGUITools.AddChild(obj, this._iconObject);
				cloneObj.name = "EvolveIcon" + (i + 1).ToString();
				Vector3 scale = cloneObj.transform.localPosition;
				scale.x = X;
				scale.y = _evolveIconPos.y;
				cloneObj.transform.localPosition = scale;
				X += _evolveIconXOfs;
				this._itemList.Add(cloneObj);
				// Slots start hidden; only EvolveIconChange turns on those that have a material to
				// show.
				cloneObj.SetActive(false);
			}

			Pluto.Model.Item targetItem = Director.GameData.GetEvolveItemId(_monsterData.SelectMonster.EvolutionItemId1);
			EvolveIconChange(1, targetItem, "EvolveIcon1", _monsterData.SelectMonster.EvolutionItemId1, _monsterData.SelectMonster.EvolutionItemCount1);
			targetItem = Director.GameData.GetEvolveItemId(_monsterData.SelectMonster.EvolutionItemId2);
			EvolveIconChange(2, targetItem, "EvolveIcon2", _monsterData.SelectMonster.EvolutionItemId2, _monsterData.SelectMonster.EvolutionItemCount2);
			targetItem = Director.GameData.GetEvolveItemId(_monsterData.SelectMonster.EvolutionItemId3);
			EvolveIconChange(3, targetItem, "EvolveIcon3", _monsterData.SelectMonster.EvolutionItemId3, _monsterData.SelectMonster.EvolutionItemCount3);
			targetItem = Director.GameData.GetEvolveItemId(_monsterData.SelectMonster.EvolutionItemId4);
			EvolveIconChange(4, targetItem, "EvolveIcon4", _monsterData.SelectMonster.EvolutionItemId4, _monsterData.SelectMonster.EvolutionItemCount4);
			targetItem = Director.GameData.GetEvolveItemId(_monsterData.SelectMonster.EvolutionItemId5);
			EvolveIconChange(5, targetItem, "EvolveIcon5", _monsterData.SelectMonster.EvolutionItemId5, _monsterData.SelectMonster.EvolutionItemCount5);
			targetItem = Director.GameData.GetEvolveItemId(_monsterData.SelectMonster.EvolutionItemId6);
			EvolveIconChange(6, targetItem, "EvolveIcon6", _monsterData.SelectMonster.EvolutionItemId6, _monsterData.SelectMonster.EvolutionItemCount6);

		}
		/// <summary>
		/// Destroys every slot in _itemList at once and empties the list, so the ItemCreate that
		/// follows does not add a second set of EvolveIcon children.
		/// </summary>
		void ItemDel()
		{
			foreach (GameObject list in this._itemList)
			{
				GameObject.DestroyImmediate(list, true);
			}
			this._itemList.Clear();
		}
		void Update()
		{
			//合成用の設定をする
			if ( _monsterData != null && _monsterData.EvolveIconUpdateFlag == true )
			{
				//リソース読み込みを終わらせる
				_monsterData.EvolveIconUpdateFlag = false;
				//ベースモンスターをセット
				MonsterBoxCommon comp = _monsterData.GetComponent<MonsterBoxCommon>();
				// The base icon also stores the selected monster in its MonsterIconData as
				// BaseMonster.
				GameObject bbj = _evolveConfirmBaseCloneObj.transform.FindChild("MonsterIcon").gameObject;
				comp.MonsterIconSetSprite(bbj, _monsterData.SelectMonster);
				bbj.GetComponent<MonsterIconData>().BaseMonster = _monsterData.SelectMonster;
				//ＬＶ表示をする
				comp.MonsterIconLevelSet(_evolveConfirmBaseCloneObj.transform.FindChild("MonsterIcon/MonsterLvFont").gameObject,
										 _evolveConfirmBaseCloneObj.transform.FindChild("MonsterIcon/MonsterLvNumFont").gameObject,
										 _monsterData.SelectMonster);
				//マークセット
				bbj = _evolveConfirmBaseCloneObj.transform.FindChild("MonsterIcon/RightIcon").gameObject;
				comp.MonsterIconRightSetSprite(bbj, _monsterData.SelectMonster);
				//ロック状態セット
				bbj = _evolveConfirmBaseCloneObj.transform.FindChild("MonsterIcon/LockedIcon").gameObject;
				comp.MonsterIconLockedSetSprite(bbj, _monsterData.SelectMonster);
				//合成コストFontの設定をする。世界の産みの親が足りないか足りるかで色を変える
				//合成や超進化時は色が赤くなり点滅する。世界の産みの親がないのも同様
				_costOverFlag = false;
				_delayTime = 0.0f;
				UILabel label = _evolveConfirmBaseCloneObj.transform.FindChild("NeedCoinFont").gameObject.GetComponent<UILabel>();
				long coinCost = _monsterData.SelectMonster.EvolutionCoin;
				// When the mix cost event is open, Object2 is read as a rate per ten thousand and
				// the cost is scaled and rounded up; with Object2 "8000" and a base cost of 1001,
				// the cost becomes ceiling(800.8) = 801.
				if (this._monsterData.MonsterEventOpenCheck(this._monsterData.EventInfoMixCostEvolve))
				{
					double work = float.Parse(this._monsterData.EventInfoMixCostEvolve.Object2) / 10000.0f;
					coinCost = (long)Math.Ceiling(coinCost * work);
				}
				label.text = coinCost.ToString();
				_costOverObj = _evolveConfirmBaseCloneObj.transform.FindChild("NeedCoinFont").gameObject;
				// Short coins set the blink flag and arm the timer, so the first tween starts
				// after one _switchTime.
				if (UniqueComponent<gv>.Instance.My != null && UniqueComponent<gv>.Instance.My.Coin < coinCost)
				{
					_costOverFlag = true;
					_delayTime = _switchTime;
				}
				else
				{
					// With enough coins the label turns yellow, and any TweenColor left from an
					// earlier blink is removed so it cannot keep recoloring the label.
					label.color = new Color(1.0f, 1.0f, 0.0f);
					if (_costOverObj.GetComponents<TweenColor>() != null)
					{
						TweenColor[] atmTweenSet = _costOverObj.GetComponents<TweenColor>();
						foreach (TweenColor tweenColor in atmTweenSet)
						{
							GameObject.DestroyImmediate(tweenColor, true);
						}
					}
				}

				// i carries over from the first loop into the second, so stars 1 through Rarity
				// are shown and the rest up to 9 are hidden; Rarity 4 shows IconStar1 to IconStar4
				// and hides IconStar5 to IconStar9.
				int i = 1;
				for (; i < _monsterData.SelectMonster.Rarity + 1; ++i)
				{
					_evolveConfirmBaseCloneObj.transform.FindChild("IconStar" + i.ToString()).gameObject.SetActive(true);
				}
				for (; i <= 9; ++i)
				{
					_evolveConfirmBaseCloneObj.transform.FindChild("IconStar" + i.ToString()).gameObject.SetActive(false);
				}

				// Rebuilding the slots picks up the material needs of the newly selected monster.
				ItemDel();
				ItemCreate();
			}
			// Each time the timer reaches zero it flips _delayFlag and rearms to _switchTime, but
			// a tween starts only while the coins are short.
			if (_delayTime > 0.0f)
			{
				_delayTime -= Director.DeltaTime;
				if (_delayTime <= 0.0f)
				{
					if (_costOverFlag == true)
					{
						if (_delayFlag == true)
						{
							// The tween lasts just under _switchTime (0.39 seconds), so it ends
							// before the next one starts on the same label.
							TweenColor color = TweenColor.Begin(_costOverObj, _switchTime - 0.01f, new Color(1.0f, 1.0f, 1.0f));
							color.from = new Color(1.0f, 0.6f, 0.6f);
							color.method = UITweener.Method.BounceIn;
						}
						else
						{
							TweenColor color = TweenColor.Begin(_costOverObj, _switchTime - 0.01f, new Color(1.0f, 0.6f, 0.6f));
							color.from = new Color(1.0f, 1.0f, 1.0f);
							color.method = UITweener.Method.BounceIn;
						}
					}
					_delayFlag = !_delayFlag;
					_delayTime = _switchTime;
				}
			}
		}
		/// <summary>
		/// 必要素材が足りているか、足りていないかどうかで、画像の表示非表示をかえる。
		/// 個数等の表示にも影響あり
		/// </summary>
		private void EvolveIconChange(int id, Pluto.Model.Item item, string obj_name, string item_name, long count)
		{
			// A null item hides the slot and shows the NoEvolve marker whose suffix is id; a zero
			// or negative count gets the same result in the last branch.
			if (item == null)
			{
				GameHelper.Log("item null");
				GameObject icon = _evolveConfirmBaseCloneObj.transform.FindChild(obj_name).gameObject;
				//必要アイテムがないので対象オブジェクトは非表示
				icon.SetActive(false);
				//×表示をＯＮにセットする
				_evolveConfirmBaseCloneObj.transform.FindChild("NoEvolve" + id.ToString()).gameObject.SetActive(true);
				return;
			}
			if (count > 0)
			{
				//表示
				GameObject item_obj = _evolveConfirmBaseCloneObj.transform.FindChild(obj_name).gameObject;
				item_obj.SetActive(true);

				//アイコンアルファスプライト作成 + サイズ変更
				GameObject obj = item_obj.transform.FindChild("Icon").gameObject;
				UISprite sprite = obj.GetComponent<UISprite>();
				// The atlas is replaced only when one is found; the sprite name is set only if the
				// sprite ends up with some atlas, either the new one or the one it already had.
				GameObject model_atlas = GameHelper.GetItemIconAtlas(item.ItemModel);
				if (model_atlas != null)
				{
					sprite.atlas = model_atlas.GetComponent<UIAtlas>();
				}

				if (sprite.atlas != null)
				{
					sprite.spriteName = GameHelper.GenerateItemIconName(item.ItemModel, true);
				}

				//ヒット判定
				GameObject hit = item_obj.transform.FindChild("Button").gameObject;
				// The hit object takes the item id as its name and shows the same icon sprite as
				// the slot.
				hit.name = item.ItemId;
				hit.transform.GetComponent<UISprite>().spriteName = GameHelper.GenerateItemIconName(item.ItemModel, true);
				
				//widthとheightを100にしておく
				UIWidget widget = sprite.GetComponent<UIWidget>();
				if (widget != null)
				{
					widget.width = widget.height = 100;
				}
				
				obj = item_obj.transform.FindChild("NeedNumFont").gameObject;
				//必要アイテム数をセット
				obj.GetComponent<UILabel>().text = "×" + count.ToString();

				UILabel font_work = obj.GetComponent<UILabel>();
				// The background widens for each character past two; "×12" has length 3, so the
				// width grows by (3 - 2) * 12 = 12 and x moves left by 1 * (12 / 2) = 6, keeping
				// the box centered on its old position.
				if (font_work.text.Length > 2)
				{
					obj = item_obj.transform.FindChild("BgMaterial").gameObject;
					sprite = obj.GetComponent<UISprite>();
					widget = sprite.GetComponent<UIWidget>();
					widget.width += (font_work.text.Length - 2) * this._bgMatXOfs;
					Vector3 vec_work = obj.transform.localPosition;
					vec_work.x -= (font_work.text.Length - 2) * (this._bgMatXOfs / 2);
					obj.transform.localPosition = vec_work; 
				}

				// With enough owned, the slot shows the owned count, an arrow and the amount left
				// after use; owning 10 with 3 needed shows 10 and 7.
				if (item.Count >= count)
				{
					obj = item_obj.transform.FindChild("NowNumFont").gameObject;
					//現在保持数
					obj.GetComponent<UILabel>().text = item.Count.ToString();

					item_obj.transform.FindChild("SubNumFont").gameObject.SetActive(true);
					obj = item_obj.transform.FindChild("SubNumFont").gameObject;
					//合成できる数をセット
					obj.GetComponent<UILabel>().text = (item.Count - count).ToString();
					Vector3 vec = obj.transform.localPosition;
					vec.x = this._evolveItemXOfs;
					obj.transform.localPosition = vec; 
					
					obj = item_obj.transform.FindChild("arrow").gameObject;
					UILabel label = obj.GetComponent<UILabel>();
					label.text = Strings.RIGHT_ARROW;
					label.MakePixelPerfect();
					label.transform.localPosition = new Vector3(label.transform.localPosition.x, -61.0f, label.transform.localPosition.z);
					vec = obj.transform.localPosition;
					vec.x = this._evolveItemArrowXOfs;
					obj.transform.localPosition = vec;
				}
				else
				{
					// When short, the slot shows only the missing amount in light red; needing 5
					// while owning 2 shows 3, and its single digit picks _evolveNotItemXOfs[0] =
					// 44.
					obj = item_obj.transform.FindChild("NowNumFont").gameObject;
					//現在不足数
					obj.GetComponent<UILabel>().text = "[FF9999]" + (count - item.Count).ToString() + "[-]";
					Vector3 vec = obj.transform.localPosition;
					vec.x = this._evolveNotItemXOfs[(count - item.Count).ToString().Length - 1];
					obj.transform.localPosition = vec; 

					item_obj.transform.FindChild("SubNumFont").gameObject.SetActive(false);
					obj = item_obj.transform.FindChild("arrow").gameObject;
					UILabel label = obj.GetComponent<UILabel>();
					label.text = string.Format("[FF9999]{0}[-]", Localization.Get("MO_45"));
					label.MakePixelPerfect();
					label.transform.localPosition = new Vector3(label.transform.localPosition.x, -63.0f, label.transform.localPosition.z);
					vec = obj.transform.localPosition;
					vec.x = this._evolveItemArrowXOfs2;
					obj.transform.localPosition = vec;
				}
				//×表示をＯＦＦにセットする
				_evolveConfirmBaseCloneObj.transform.FindChild("NoEvolve" + id.ToString()).gameObject.SetActive(false);
			}
			else
			{
				// A count of zero or below is treated like a missing item, so the slot is hidden.
				GameObject obj = _evolveConfirmBaseCloneObj.transform.FindChild(obj_name).gameObject;
				//必要アイテムがないので対象オブジェクトは非表示
				obj.SetActive(false);
				//×表示をＯＮにセットする
				_evolveConfirmBaseCloneObj.transform.FindChild("NoEvolve" + id.ToString()).gameObject.SetActive(true);
			}
		}
		
	}
}

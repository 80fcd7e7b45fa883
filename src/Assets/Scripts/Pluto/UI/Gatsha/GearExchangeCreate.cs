/*
 * Builds a vertical, scrollable list of gear-exchange entries under an NGUI panel, from the lineup
 * held by a GatshaData object that Start finds by name. Update polls GatshaData.IconUpdateFlag;
 * when it is set, Update clears it, ItemDel destroys the entries built so far, and ItemCreate
 * rebuilds them. ItemCreate makes two passes over the same lineup. The first builds bonus entries
 * with up to four gift icons, placed by the SetMonsterIcon and SetItemIcon overloads that take a
 * position; the second builds normal entries with one icon each. Every entry, and the filler
 * objects that follow the last one, is stacked down from a shared y cursor and recorded in
 * _scrollIconList so the next rebuild can remove it.
 */
using UnityEngine;
using System.Collections.Generic;
using Dalledex.Gatsha;
namespace Pluto.Gatsha
{
	public class GearExchangeCreate : MonoBehaviour
	{
		/// <summary>
		/// Template cloned for each normal entry in the second pass of ItemCreate.
		/// </summary>
		[SerializeField]
		private GameObject _goItemNormal;		// コピー元
		/// <summary>
		/// Template cloned for each bonus entry in the first pass; its BounsBg child is where the
		/// positioned SetMonsterIcon and SetItemIcon overloads attach gift icons.
		/// </summary>
		[SerializeField]
		private GameObject _goItemBouns;		// コピー元
		
		/// <summary>
		/// Prefab added once per monster gift of a bonus entry; it must contain Icon, with
		/// LevelFont and LevelNumFont/NguiNumberPrefab beneath it.
		/// </summary>
		[SerializeField]
		private GameObject _monsterIcon;
		
		/// <summary>
		/// Prefab added once per item gift of a bonus entry; it must contain Icon with a NumFont
		/// label beneath it.
		/// </summary>
		[SerializeField]
		private GameObject _itemIcon;

		/// <summary>
		/// Filler appended after the last entry: six copies when no entry was built, otherwise two,
		/// each spaced by _hitOfsY.
		/// </summary>
		[SerializeField]
		private GameObject _hitObj;

		/// <summary>
		/// Set only in Start, and Update does nothing while it is null, so ItemCreate cannot run
		/// before Start.
		/// </summary>
		private GatshaData _gatshaData;
		
		/// <summary>
		/// Only top-level entries and fillers are recorded here; gift icons are their children and
		/// are destroyed along with them.
		/// </summary>
		private List<GameObject> _scrollIconList = new List<GameObject>();//表示しているアイコン

		/// <summary>
		/// Local position of the first entry; each later entry is placed lower because the y steps
		/// added to the cursor are negative.
		/// </summary>
		private Vector3 _startItemPos =  new Vector3(0, 80, 0);
		
		//スクロールさせる所
		private Vector3[] _addIconPos = new Vector3[]
		{
			new Vector3(-65, 68, 0),
			new Vector3(-123, 68, 0),
			new Vector3(-181, 68, 0),
			new Vector3(-239, 68, 0),
		};

		/// <summary>
		/// All four position arrays are read at the same index, addcnt, the number of extra gift
		/// slots in use, so one index gives one layout. For example, with two extra gifts the main
		/// gift sits at x -181, extra gift 1 at -65 and extra gift 2 at 51.
		/// </summary>
		private Vector3[] _addIconPos1 = new Vector3[]
		{
			new Vector3(-65, 68, 0),
			new Vector3(-7, 68, 0),
			new Vector3(-65, 68, 0),
			new Vector3(-123, 68, 0),
		};

		private Vector3[] _addIconPos2 = new Vector3[]
		{
			new Vector3(-65, 68, 0),
			new Vector3(-7, 68, 0),
			new Vector3(51, 68, 0),
			new Vector3(-7, 68, 0),
		};

		private Vector3[] _addIconPos3 = new Vector3[]
		{
			new Vector3(-65, 68, 0),
			new Vector3(-7, 68, 0),
			new Vector3(51, 68, 0),
			new Vector3(167, 68, 0),
		};

		/// <summary>
		/// Cursor step after a bonus entry; it is larger than the normal step because the bonus
		/// template is taller.
		/// </summary>
		private float _itemBounsOfsY = -210f + 0f;
		private float _itemOfsY = -126f + 0f;
		/// <summary>
		/// Cursor step between filler objects.
		/// </summary>
		private float _hitOfsY = -70f + 0f;

		/// <summary>
		/// Horizontal shift per digit of the price beyond the first. A price of 300 has three
		/// digits, so the number and the gem icon both move 2 × -13 = -26.
		/// </summary>
		private float _priceNumOfsX = -13f;
		
		/// <summary>
		/// Horizontal shift per character of the time-unit label, used to place the remaining-time
		/// number to its left.
		/// </summary>
		private float _timeFontOfsX = -20f;
		
		// Use this for initialization
		void Start () 
		{
			// Requires an active scene object named GatshaData that carries the component;
			// otherwise the list is never built.
			_gatshaData = GameObject.Find("GatshaData").GetComponent<GatshaData>();
		}
		
		//ガシャのアイコンの生成
		private void ItemCreate()
		{
			// Puts the parent panel back at a fixed position and clip offset on each rebuild, so
			// the scroll view starts again from its top.
			gameObject.transform.parent.localPosition = new Vector3(-67, -34, 0);
			UIPanel panel = gameObject.transform.parent.gameObject.GetComponent<UIPanel>();
			panel.clipOffset = new Vector2(0, -92);	
			Vector3 iconStatrPos = _startItemPos;
			UILabel label;
			Vector3 panda;
			// Counts the entries built in both passes; only whether it is zero matters, because
			// that chooses between six and two filler objects.
			int j = 0;
			
			 for (int i=0; i < _gatshaData.GearChangeLineupList.Count; ++i) {
            	Pluto.Model.ShopLineup shopLineup = _gatshaData.GearChangeLineupList [i];
				int addcnt = 0;
				// Entries with no remaining count are skipped in both passes and never shown.
				if (shopLineup.LastCount == 0) {
					continue;
				}
				// Bonus pass: only entries whose BonusIconId is not the string "0" are built here,
				// so bonus entries always appear above normal ones.
				if(shopLineup.BonusIconId != "0"){
					addcnt = 0;
					j++;
					// addcnt counts the extra gift slots that hold a monster or an item, from 0 to
					// 3, and becomes the index into the position arrays.
					if(shopLineup.AddGiftType1 ==  gv.GiftType.Monster || shopLineup.AddGiftType1 ==  gv.GiftType.Item) {
						addcnt++;
					}
					if(shopLineup.AddGiftType2 ==  gv.GiftType.Monster || shopLineup.AddGiftType2 ==  gv.GiftType.Item) {
						addcnt++;
					}
					if(shopLineup.AddGiftType3 ==  gv.GiftType.Monster || shopLineup.AddGiftType3 ==  gv.GiftType.Item) {
						addcnt++;
					}
					//お得な有効期限と数量も表示されるタイプ(a)
					GameObject baseIcon = NGUITools.AddChild(gameObject, _goItemBouns);
					baseIcon.transform.localPosition = iconStatrPos;
					
					GameObject gem = baseIcon.transform.FindChild("BounsBg/PriceBG/GemNumFont").gameObject;
					label = gem.GetComponent<UILabel>();
					label.text = shopLineup.Price.ToString();
					panda = gem.transform.localPosition;
					// Moves the price number left by one step for each digit beyond the first; the
					// gem icon below is moved by the same amount.
					panda.x += (shopLineup.Price.ToString().Length-1)*_priceNumOfsX;
					gem.transform.localPosition = panda;
					gem = baseIcon.transform.FindChild("BounsBg/PriceBG/GemIcon").gameObject;
					panda = gem.transform.localPosition;
					panda.x += (shopLineup.Price.ToString().Length-1)*_priceNumOfsX;
					gem.transform.localPosition = panda;
					_gatshaData.SetGearIcon(gem);
					
					label = baseIcon.transform.FindChild("BounsBg/BounsTitle").gameObject.GetComponent<UILabel>();
					label.text = Localized.Text(shopLineup.Name);
					
					if(shopLineup.TimeLimit) {
						GameObject tmp = baseIcon.transform.FindChild("BounsBg/RestTimeFont").gameObject;
						GameObject tmp1 = baseIcon.transform.FindChild("BounsBg/RestClockNumFont").gameObject;
						GameObject tmp2 = baseIcon.transform.FindChild("BounsBg/RestClockFont").gameObject;
						tmp.SetActive(true);
						tmp1.SetActive(true);
						tmp2.SetActive(true);
						
						label = tmp1.GetComponent<UILabel>();
						
						UILabel timebutton = tmp2.GetComponent<UILabel>();
						UILocalize localize = tmp2.GetComponent<UILocalize>();
						// Remaining time is measured against the server time held by gv, not the
						// device clock.
						System.TimeSpan restTime = shopLineup.LastTime - UniqueComponent<gv>.Instance.Now.ServerTime;
						// Picks the largest whole unit. 1 day 5 hours shows 1 with the day key; 5
						// hours 30 minutes shows 5 with the hour key; 40 minutes shows 40 with the
						// minute key. A LastTime already past gives zero or negative parts, so it
						// falls through to 0 minutes.
						if( restTime.Days > 0 ) {
							label.text = restTime.Days.ToString();
							localize.key = "QU_11";//あと！日！
						}
						else if( restTime.Hours > 0 ) {
							label.text = ((int)restTime.TotalHours).ToString();
							localize.key = "GA_12";//あと！時間！
						}
						else {
							//あと余りの時間！
							int restMinutes = restTime.Minutes >= 0 ? restTime.Minutes : 0;
							label.text = restMinutes.ToString();
							localize.key = "GA_13";//あと余りの時間！
						}
						localize.value = Localized.Text(localize.key);
						
						// Lays the labels out leftward from the unit label: the number goes one
						// _timeFontOfsX per unit-label character to its left, and the leading text
						// a further _priceNumOfsX per digit. A 2-character unit and 2 digits put
						// them at -40 and -66.
						panda = tmp2.transform.localPosition;
						panda.x += timebutton.text.Length*_timeFontOfsX;
						tmp1.transform.localPosition = panda;
						
						panda.x += label.text.Length*_priceNumOfsX;
						tmp.transform.localPosition = panda;
					}
					else {
						GameObject tmp = baseIcon.transform.FindChild("BounsBg/RestTimeFont").gameObject;
						GameObject tmp1 = baseIcon.transform.FindChild("BounsBg/RestClockNumFont").gameObject;
						GameObject tmp2 = baseIcon.transform.FindChild("BounsBg/RestClockFont").gameObject;
						tmp.SetActive(false);
						tmp1.SetActive(false);
						tmp2.SetActive(false);
					}
					
					// The remaining-count row is shown only for count-limited entries with a
					// positive LastCount; otherwise all three of its labels are hidden.
					if(shopLineup.CountLimit && shopLineup.LastCount > 0) {
						GameObject tmp = baseIcon.transform.FindChild("BounsBg/RestFont").gameObject;
						GameObject tmp1 = baseIcon.transform.FindChild("BounsBg/RestTimesNumFont").gameObject;
						GameObject tmp2 = baseIcon.transform.FindChild("BounsBg/RestTimesFont").gameObject;
						tmp.SetActive(true);
						tmp1.SetActive(true);
						tmp2.SetActive(true);
						
						label = baseIcon.transform.FindChild("BounsBg/RestTimesNumFont").gameObject.GetComponent<UILabel>();
						label.text = shopLineup.LastCount.ToString();
					}
					else {
						GameObject tmp = baseIcon.transform.FindChild("BounsBg/RestFont").gameObject;
						GameObject tmp1 = baseIcon.transform.FindChild("BounsBg/RestTimesNumFont").gameObject;
						GameObject tmp2 = baseIcon.transform.FindChild("BounsBg/RestTimesFont").gameObject;
						tmp.SetActive(false);
						tmp1.SetActive(false);
						tmp2.SetActive(false);
					}
					
					// Each entry's exchange button receives the data source and its own lineup.
					baseIcon.transform.FindChild("BounsBg/PriceBG").gameObject.GetComponent<GemChangeBtnClick>().ShopData = _gatshaData;
					baseIcon.transform.FindChild("BounsBg/PriceBG").gameObject.GetComponent<GemChangeBtnClick>().ChangeData = shopLineup;
					
					//上側
					if(shopLineup.GiftType == gv.GiftType.Monster) {
						SetMonsterIcon(baseIcon, shopLineup.GiftModelId, shopLineup.GiftMonsterLevel, _addIconPos[addcnt]);
					}
					else if(shopLineup.GiftType ==  gv.GiftType.Item) {
						SetItemIcon(baseIcon, shopLineup.GiftModelId, shopLineup.GiftCount,  _addIconPos[addcnt]);
					}
					if(shopLineup.AddGiftType1 ==  gv.GiftType.Monster) {
						SetMonsterIcon(baseIcon,shopLineup.AddGiftModelId1, shopLineup.AddGiftMonsterLevel1,  _addIconPos1[addcnt]);
					}
					else if(shopLineup.AddGiftType1 ==  gv.GiftType.Item) {
						SetItemIcon(baseIcon,shopLineup.AddGiftModelId1, shopLineup.AddGiftCount1,  _addIconPos1[addcnt]);
					}
					if(shopLineup.AddGiftType2 ==  gv.GiftType.Monster) {
						SetMonsterIcon(baseIcon,shopLineup.AddGiftModelId2, shopLineup.AddGiftMonsterLevel2,  _addIconPos2[addcnt]);
					}
					else if(shopLineup.AddGiftType2 ==  gv.GiftType.Item) {
						SetItemIcon(baseIcon,shopLineup.AddGiftModelId2, shopLineup.AddGiftCount2,  _addIconPos2[addcnt]);
					}
					if(shopLineup.AddGiftType3 ==  gv.GiftType.Monster) {
						SetMonsterIcon(baseIcon, shopLineup.AddGiftModelId3, shopLineup.AddGiftMonsterLevel3,  _addIconPos3[addcnt]);
					}
					else if(shopLineup.AddGiftType3 ==  gv.GiftType.Item) {
						SetItemIcon(baseIcon, shopLineup.AddGiftModelId3, shopLineup.AddGiftCount3,  _addIconPos3[addcnt]);
					}
					
					_scrollIconList.Add (baseIcon);
					// Moves the cursor below this bonus entry, ready for the next entry.
					iconStatrPos.y += _itemBounsOfsY;////iconStatrPos.yの値を加算(_itemBounsOfsY)
				}
			}
			
			 for (int i=0; i < _gatshaData.GearChangeLineupList.Count; ++i) {
            	Pluto.Model.ShopLineup shopLineup = _gatshaData.GearChangeLineupList [i];
				if (shopLineup.LastCount == 0) {
					continue;
				}
				// Bonus entries were already built in the first pass.
				if(shopLineup.BonusIconId != "0"){
					continue;
				}
				
				//通常(a,b,c)
				
				GameObject baseIcon = NGUITools.AddChild(gameObject, _goItemNormal);
				baseIcon.name = _goItemNormal.name;	
				baseIcon.transform.localPosition = iconStatrPos;
				
				
				GameObject gem = baseIcon.transform.FindChild("ExchangeBtn/GemNumFont").gameObject;
				label = gem.GetComponent<UILabel>();
				label.text = shopLineup.Price.ToString();
				panda = gem.transform.localPosition;
				panda.x += (shopLineup.Price.ToString().Length-1)*_priceNumOfsX;
				gem.transform.localPosition = panda;
				gem = baseIcon.transform.FindChild("ExchangeBtn/GemIcon").gameObject;
				panda = gem.transform.localPosition;
				panda.x += (shopLineup.Price.ToString().Length-1)*_priceNumOfsX;
				gem.transform.localPosition = panda;
				_gatshaData.SetGearIcon(gem);
				
				label = baseIcon.transform.FindChild("ItemExtFont").gameObject.GetComponent<UILabel>();
				label.text = Localized.Text (shopLineup.Description);
				
				label = baseIcon.transform.FindChild("ItemTitleFont").gameObject.GetComponent<UILabel>();
				label.text = Localized.Text(shopLineup.Name);
				gem = baseIcon.transform.FindChild("ItemTitleNumFont").gameObject;
				// Places the level or count label after the title: 26 units per character counted
				// by GetFullSizeCharNum, plus 14 for each other character and one more. A title of
				// 3 such characters and 2 others moves it 26×3 + 14×3 = 120.
				int fullchar = _gatshaData.GetFullSizeCharNum(label.text);
				panda = gem.transform.localPosition;
				panda.x += 26*fullchar;
				panda.x += 14*(label.text.Length-fullchar+1);
				gem.transform.localPosition = panda;
				
				// A gift that is not a monster is always shown as an item here, unlike the bonus
				// pass, which adds nothing for other types.
				if(shopLineup.GiftType == gv.GiftType.Monster) {
					gem.SetActive(true);
					UILabel label2 = gem.GetComponent<UILabel>();
					label2.text = "Lv."+shopLineup.GiftMonsterLevel.ToString();
					// This overload fills the entry's own ItemIcon sprite instead of adding a
					// prefab; the level appears in the title row set just above.
					SetMonsterIcon(baseIcon, shopLineup.GiftModelId);
				}
				else {
					gem.SetActive(true);
					UILabel label2 = gem.GetComponent<UILabel>();
					label2.text = "x"+shopLineup.GiftCount.ToString();
					SetItemIcon(baseIcon, shopLineup.GiftModelId);
				}
					
				if(shopLineup.TimeLimit) {
					GameObject tmp = baseIcon.transform.FindChild("RestTimeFont").gameObject;
					GameObject tmp1 = baseIcon.transform.FindChild("RestClockNumFont").gameObject;
					GameObject tmp2 = baseIcon.transform.FindChild("RestClockFont").gameObject;
					tmp.SetActive(true);
					tmp1.SetActive(true);
					tmp2.SetActive(true);
					
					label = tmp1.GetComponent<UILabel>();
					
					UILabel timebutton = tmp2.GetComponent<UILabel>();
					UILocalize localize = tmp2.GetComponent<UILocalize>();
					System.TimeSpan restTime = shopLineup.LastTime - UniqueComponent<gv>.Instance.Now.ServerTime;
					if( restTime.Days > 0 ) {
						label.text = restTime.Days.ToString();
						localize.key = "QU_11";//あと！日！
					}
					else if( restTime.Hours > 0 ) {
						label.text = ((int)restTime.TotalHours).ToString();
						localize.key = "GA_12";//あと！時間！
					}
					else {
						//あと余りの時間！
						int restMinutes = restTime.Minutes >= 0 ? restTime.Minutes : 0;
						label.text = restMinutes.ToString();
						localize.key = "GA_13";//あと余りの時間！
					}
					localize.value = Localized.Text(localize.key);
					
					panda = tmp2.transform.localPosition;
					panda.x += timebutton.text.Length*_timeFontOfsX;
					tmp1.transform.localPosition = panda;
					
					panda.x += label.text.Length*_priceNumOfsX;
					tmp.transform.localPosition = panda;
				}
				else {
					GameObject tmp = baseIcon.transform.FindChild("RestTimeFont").gameObject;
					GameObject tmp1 = baseIcon.transform.FindChild("RestClockNumFont").gameObject;
					GameObject tmp2 = baseIcon.transform.FindChild("RestClockFont").gameObject;
					tmp.SetActive(false);
					tmp1.SetActive(false);
					tmp2.SetActive(false);
				}
				
				if(shopLineup.CountLimit && shopLineup.LastCount > 0) {
					GameObject tmp = baseIcon.transform.FindChild("RestFont").gameObject;
					GameObject tmp1 = baseIcon.transform.FindChild("RestTimesNumFont").gameObject;
					GameObject tmp2 = baseIcon.transform.FindChild("RestTimesFont").gameObject;
					tmp.SetActive(true);
					tmp1.SetActive(true);
					tmp2.SetActive(true);
					
					label = tmp1.GetComponent<UILabel>();
					label.text = shopLineup.LastCount.ToString();
				}
				else {
					GameObject tmp = baseIcon.transform.FindChild("RestFont").gameObject;
					GameObject tmp1 = baseIcon.transform.FindChild("RestTimesNumFont").gameObject;
					GameObject tmp2 = baseIcon.transform.FindChild("RestTimesFont").gameObject;
					tmp.SetActive(false);
					tmp1.SetActive(false);
					tmp2.SetActive(false);
				}
				
				baseIcon.transform.FindChild("ExchangeBtn").gameObject.GetComponent<GemChangeBtnClick>().ShopData = _gatshaData;
				baseIcon.transform.FindChild("ExchangeBtn").gameObject.GetComponent<GemChangeBtnClick>().ChangeData = shopLineup;
				
				_scrollIconList.Add (baseIcon);
				iconStatrPos.y += _itemOfsY;////iconStatrPos.yの値を加算(_itemOfsY)
				j++;
			}
			
			// Removes the step added after the last normal entry and moves down by the filler step
			// instead. When only bonus entries or no entries were built, _itemOfsY is still added
			// back; with no entries, the first filler sits at 80 + 126 - 70 = 136.
			iconStatrPos.y -= _itemOfsY;////iconStatrPos.yの値を加算(_hitOfsY)
			iconStatrPos.y += _hitOfsY;
			int hitnum = 6;
			
			// No entries at all gives six fillers; otherwise two.
			if(j <= 0) {
				for(int i=0; i<hitnum; i++) {
					GameObject hit = NGUITools.AddChild(gameObject, _hitObj);
					hit.transform.localPosition = iconStatrPos;
					_scrollIconList.Add (hit);
					iconStatrPos.y += _hitOfsY;
				}
			}
			else {
				hitnum = 2;

				for(int i=0; i<hitnum; i++) {
					GameObject hit = NGUITools.AddChild(gameObject, _hitObj);
					hit.transform.localPosition = iconStatrPos;
					_scrollIconList.Add (hit);
					iconStatrPos.y += _hitOfsY;
				}
			}
		}
		
		/// <summary>
		/// Adds a monster icon under the entry's BounsBg at pos, so clone must be a bonus entry.
		/// The atlas is replaced only when GameHelper returns one; the sprite name is set only if
		/// the sprite then has an atlas, whether new or from the prefab.
		/// </summary>
		void SetMonsterIcon(GameObject clone, string monster, long lv, Vector3 pos)
		{
			GameObject backgroundicon = clone.transform.FindChild("BounsBg").gameObject;
		
			GameObject baseIcon = NGUITools.AddChild(backgroundicon, _monsterIcon);
			baseIcon.transform.localPosition = pos;
			
			//モンスターアイコンの画像
			GameObject _icon = baseIcon.transform.FindChild("Icon").gameObject;
			UISprite sprite = _icon.GetComponent<UISprite>();
			
			GameObject tmpatlas = GameHelper.GetMonsetrIconAtlas(monster);
			if(tmpatlas != null) {
				sprite.atlas = tmpatlas.GetComponent<UIAtlas>();
			}
			
			if(sprite.atlas != null) {
				sprite.spriteName = GameHelper.GenerateMonsterIconName(monster, true);
			}
			
			GameObject lvConGo = _icon.transform.FindChild("LevelFont").gameObject;
			GameObject tmp = _icon.transform.FindChild("LevelNumFont").gameObject;
		
			
			NguiSimpleNumber lv2 =  tmp.transform.FindChild("NguiNumberPrefab").gameObject.GetComponent<NguiSimpleNumber>();
			sprite = lvConGo.GetComponent<UISprite>();
			sprite.spriteName = "icon_lv";
			sprite.width = 35;
			// Levels below 10 place the Lv badge at x 18; all others at x 2.
			if(lv < 10) {
				lvConGo.transform.localPosition = new Vector3(18f, -39f, 1f);
			}
			else {
				lvConGo.transform.localPosition = new Vector3(2, -39, 1f);
			}
			lv2.Digits = 2;
			lv2.Color = new Color(1, 1, 1);
			// lv is narrowed from long to int for display.
			lv2.Value = (int)lv;
			
			tmp.SetActive(true);
		}
		
		/// <summary>
		/// Fills the ItemIcon sprite already inside a normal entry, using the same atlas rule as
		/// the positioned overload, and shows no level.
		/// </summary>
		void SetMonsterIcon(GameObject clone, string monster)
		{
			GameObject _icon = clone.transform.FindChild("ItemIcon").gameObject;
			UISprite sprite = _icon.GetComponent<UISprite>();
			
			GameObject tmpatlas = GameHelper.GetMonsetrIconAtlas(monster);
			if(tmpatlas != null) {
				sprite.atlas = tmpatlas.GetComponent<UIAtlas>();
			}
			
			if(sprite.atlas != null) {
				sprite.spriteName = GameHelper.GenerateMonsterIconName(monster, true);
			}
		}
		
		/// <summary>
		/// Adds an item icon under the entry's BounsBg at pos. Unlike monsters, the item id itself
		/// is used as the sprite name, and a count label reads "x" followed by cnt.
		/// </summary>
		void SetItemIcon(GameObject clone, string item, long cnt, Vector3 pos) 
		{
			GameObject backgroundicon = clone.transform.FindChild("BounsBg").gameObject;
		
			GameObject baseIcon = NGUITools.AddChild(backgroundicon, _itemIcon);
			baseIcon.transform.localPosition = pos;
			//アイテムのアイコン画像
			GameObject _icon = baseIcon.transform.FindChild("Icon").gameObject;
			UISprite sprite = _icon.GetComponent<UISprite>();
			
			GameObject tmpatlas = GameHelper.GetItemIconAtlas(item);
			if(tmpatlas != null) {
				sprite.atlas = tmpatlas.GetComponent<UIAtlas>();
			}
			
			if(sprite.atlas != null) {
				sprite.spriteName = item;
			}
			
			//数量のラベル
			GameObject numbericon = _icon.transform.FindChild("NumFont").gameObject;
				
			UILabel label = numbericon.GetComponent<UILabel>();
			
			label.text = "x"+cnt.ToString();
			
			UIWidget _widget = sprite.GetComponent<UIWidget>();
			if( _widget != null ){
				// Forces the icon to 100 by 100 whatever sprite was chosen.
				_widget.width = _widget.height = 100;
			}
		}
		
		/// <summary>
		/// Fills the ItemIcon sprite already inside a normal entry and shows no count; ItemCreate
		/// writes the count to the title row.
		/// </summary>
		void SetItemIcon(GameObject clone, string item)
		{
			GameObject _icon = clone.transform.FindChild("ItemIcon").gameObject;
			UISprite sprite = _icon.GetComponent<UISprite>();
			
			GameObject tmpatlas = GameHelper.GetItemIconAtlas(item);
			if(tmpatlas != null) {
				sprite.atlas = tmpatlas.GetComponent<UIAtlas>();
			}
			
			if(sprite.atlas != null) {
				sprite.spriteName = item;
			}
			
			UIWidget _widget = sprite.GetComponent<UIWidget>();
			if( _widget != null ){
				_widget.width = _widget.height = 100;
			}
		}
		
		void ItemDel()
		{
		    foreach(GameObject go in _scrollIconList) {
				// Destroys each entry at once, within this frame, so that ItemCreate, which runs
				// right after in Update, starts from an empty panel.
				DestroyImmediate(go, true);
		    }
			// The list is cleared after the loop, not during it, so the foreach does not change
			// the list while iterating it.
			_scrollIconList.Clear();
		}
		
		void Update()
		{
			// The flag is cleared before rebuilding, so each time it is set causes exactly one
			// delete-and-rebuild.
			if(_gatshaData != null && _gatshaData.IconUpdateFlag) {
				_gatshaData.IconUpdateFlag = false;
				ItemDel();
				ItemCreate();
			}
		}
	}
}

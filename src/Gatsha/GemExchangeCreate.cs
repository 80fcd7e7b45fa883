/*
 * Builds the gem-exchange list as NGUI children of this object from the lineup entries of a
 * GatshaData component found by name in Start. Update polls that component's IconUpdateFlag; when
 * it is set, it clears the flag, destroys every object from the last build through ItemDel and
 * runs ItemCreate again. ItemCreate makes two passes over GemChangeLineupList. The first pass
 * builds entries whose BonusIconId is not "0" from the _goItemBouns prefab, with up to four gift
 * icons each. The second builds the rest from the _goItemNormal prefab, and filler _hitObj rows
 * close the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Pluto.Model;

namespace Dalledex.Gatsha
{
    /// <summary>
    /// Must sit under a parent that has a UIPanel, because ItemCreate moves that parent and sets
    /// the panel's clip offset on every rebuild.
    /// </summary>
    public class GemExchangeCreate
        : MonoBehaviour
    {
        /// <summary>
        /// Prefab for entries whose BonusIconId is "0". It needs the ExchangeBtn, ItemIcon, title,
        /// description, rest-time and rest-count children at the paths ItemCreate looks up.
        /// </summary>
        [SerializeField]
        private GameObject _goItemNormal;
        /// <summary>
        /// Prefab for bonus entries. Every path that ItemCreate and the four-argument icon setters
        /// look up sits under its BounsBg child.
        /// </summary>
        [SerializeField]
        private GameObject _goItemBouns;
        /// <summary>
        /// Added under BounsBg once per monster gift. SetMonsterIcon expects an Icon child holding
        /// LevelFont and LevelNumFont/NguiNumberPrefab.
        /// </summary>
        [SerializeField]
        private GameObject _monsterIcon;
        /// <summary>
        /// Added under BounsBg once per item gift. SetItemIcon expects an Icon child holding a
        /// NumFont label.
        /// </summary>
        [SerializeField]
        private GameObject _itemIcon;
        /// <summary>
        /// Filler row appended after all entries, six when no entry was built and two otherwise.
        /// </summary>
        [SerializeField]
        private GameObject _hitObj;
        /// <summary>
        /// Assigned in Start. Update skips all work while this is still null.
        /// </summary>
        private GatshaData _gatshaData;
        /// <summary>
        /// Tracks every top-level row that ItemCreate adds, so that ItemDel can destroy exactly
        /// those rows on the next rebuild.
        /// </summary>
        private List<GameObject> _scrollIconList = new List<GameObject>();
        /// <summary>
        /// Rows stack downward from y = 80. Each bonus row moves the cursor by -210, each normal
        /// row by -126 and each filler row by -70.
        /// </summary>
        private Vector3 _startItemPos = new Vector3(0.0f, 80.0f, 0.0f);
        private float _itemBounsOfsY = -210.0f;
        private float _itemOfsY = -126.0f;
        private float _hitOfsY = -70.0f;
        /// <summary>
        /// X positions for the main gift icon of a bonus entry, indexed by bonusCount (0 to 3).
        /// More extra gifts push the main icon further left in steps of 58.
        /// </summary>
        private Vector3[] _addIconPos
            = new Vector3[]
            {
                new Vector3(-65.0f, 68.0f, 0.0f),
                new Vector3(-123.0f, 68.0f, 0.0f),
                new Vector3(-181.0f, 68.0f, 0.0f),
                new Vector3(-239.0f, 68.0f, 0.0f)
            };
        /// <summary>
        /// The extra-gift slot 1, 2 and 3 arrays use the same bonusCount index. With bonusCount 1,
        /// the main icon goes to x -123 and slot 1 to x -7. With bonusCount 2, they go to -181, -65
        /// and 51.
        /// </summary>
        private Vector3[] _addIconPos1
            = new Vector3[]
            {
                new Vector3(-65.0f, 68.0f, 0.0f),
                new Vector3(-7.0f, 68.0f, 0.0f),
                new Vector3(-65.0f, 68.0f, 0.0f),
                new Vector3(-123.0f, 68.0f, 0.0f)
            };
        private Vector3[] _addIconPos2
            = new Vector3[]
            {
                new Vector3(-65.0f, 68.0f, 0.0f),
                new Vector3(-7.0f, 68.0f, 0.0f),
                new Vector3(51.0f, 68.0f, 0.0f),
                new Vector3(-7.0f, 68.0f, 0.0f)
            };
        private Vector3[] _addIconPos3
            = new Vector3[]
            {
                new Vector3(-65.0f, 68.0f, 0.0f),
                new Vector3(-7.0f, 68.0f, 0.0f),
                new Vector3(51.0f, 68.0f, 0.0f),
                new Vector3(167.0f, 68.0f, 0.0f)
            };
        /// <summary>
        /// Per-digit x shift: each price digit beyond the first moves the price label and gem icon
        /// 13 units left.
        /// </summary>
        private float _priceNumOfsX = -13.0f;
        /// <summary>
        /// Per-character x shift applied to the timer number according to the length of the timer
        /// unit label.
        /// </summary>
        private float _timeFontOfsX = -20.0f;

        // Use this for initialization
        void Start()
        {
            // Looks the object up by name. If no object has that name, GetComponent is called on
            // null and Start throws.
            _gatshaData = GameObject.Find("GatshaData").GetComponent<GatshaData>();
        }

        /// <summary>
        /// Runs only from Update after ItemDel, so it always starts from an empty _scrollIconList.
        /// Rows are placed by moving one shared cursor downward.
        /// </summary>
        void ItemCreate()
        {
            // Resets the parent's position and the panel's clip offset to fixed values on every
            // rebuild, whatever the previous scroll state was.
            this.gameObject.transform.parent.localPosition = new Vector3(-67.0f, -34.0f, 0.0f);
            UIPanel panel = this.gameObject.transform.parent.gameObject.GetComponent<UIPanel>();
            panel.clipOffset = new Vector2(0.0f, -92.0f);

            Vector3 ofs = _startItemPos;
            // bonusCount is recomputed for each bonus entry. normalCount counts the entries built
            // in both passes and is used only to choose how many filler rows to add.
            int bonusCount = 0;
            int normalCount = 0;
            foreach (ShopLineup shop in _gatshaData.GemChangeLineupList)
            {
                // Only a LastCount of exactly zero hides an entry. Any other value, including a
                // negative one, is shown.
                if (shop.LastCount == 0)
                {
                    continue;
                }
                // The first pass takes only bonus entries, so they always appear above the normal
                // ones.
                if (shop.BonusIconId != "0")
                {
                    bonusCount = 0;
                    ++normalCount;
                    // Counts how many of the three extra-gift slots hold a monster or item. That
                    // count, 0 to 3, selects the column positions from the four position arrays.
                    if ((shop.AddGiftType1 == gv.GiftType.Monster)
                        || (shop.AddGiftType1 == gv.GiftType.Item))
                    {
                        ++bonusCount;
                    }
                    if ((shop.AddGiftType2 == gv.GiftType.Monster)
                        || (shop.AddGiftType2 == gv.GiftType.Item))
                    {
                        ++bonusCount;
                    }
                    if ((shop.AddGiftType3 == gv.GiftType.Monster)
                        || (shop.AddGiftType3 == gv.GiftType.Item))
                    {
                        ++bonusCount;
                    }

                    GameObject clone = NGUITools.AddChild(this.gameObject, this._goItemBouns);
                    clone.transform.localPosition = ofs;

                    GameObject fontObj = clone.transform.FindChild("BounsBg/PriceBG/GemNumFont").gameObject;
                    UILabel fontLabel = fontObj.GetComponent<UILabel>();
                    fontLabel.text = shop.Price.ToString();
                    Vector3 pos = fontObj.transform.localPosition;
                    // Example: a price of 1500 has 4 digits, so the label and the gem icon below
                    // it both shift by 3 × -13 = -39.
                    pos.x += (shop.Price.ToString().Length - 1) * _priceNumOfsX;
                    fontObj.transform.localPosition = pos;
                    fontObj = clone.transform.FindChild("BounsBg/PriceBG/GemIcon").gameObject;
                    pos = fontObj.transform.localPosition;
                    pos.x += (shop.Price.ToString().Length - 1) * _priceNumOfsX;
                    fontObj.transform.localPosition = pos;

                    fontObj = clone.transform.FindChild("BounsBg/BounsTitle").gameObject;
                    fontLabel = fontObj.GetComponent<UILabel>();
                    fontLabel.text = Localized.Text(shop.Name);

                    // Timed entries show the remaining time. Other entries hide all three timer
                    // labels.
                    if (shop.TimeLimit)
                    {
                        fontObj = clone.transform.FindChild("BounsBg/RestTimeFont").gameObject;
                        GameObject timerNumObj = clone.transform.FindChild("BounsBg/RestClockNumFont").gameObject;
                        GameObject timerObj = clone.transform.FindChild("BounsBg/RestClockFont").gameObject;
                        fontObj.SetActive(true);
                        timerNumObj.SetActive(true);
                        timerObj.SetActive(true);
                        fontLabel = timerNumObj.GetComponent<UILabel>();
                        UILabel timerLabel = timerObj.GetComponent<UILabel>();
                        UILocalize timerLocal = timerObj.GetComponent<UILocalize>();
                        // Remaining time is measured from the server clock, not the device clock.
                        TimeSpan restTime = shop.LastTime - UniqueComponent<gv>.Instance.Now.ServerTime;
                        // Shows the largest unit. Example: 1 day 5 h gives "1" with key QU_11, 5 h
                        // 30 min gives "5" with GA_12, and 45 min gives "45" with GA_13. Because
                        // TimeSpan parts share a sign, Hours > 0 here implies Days is 0, so
                        // TotalHours stays below 24.
                        if (restTime.Days > 0)
                        {
                            fontLabel.text = restTime.Days.ToString();
                            timerLocal.key = "QU_11";
                        }
                        else if (restTime.Hours > 0)
                        {
                            fontLabel.text = ((int)restTime.TotalHours).ToString();
                            timerLocal.key = "GA_12";
                        }
                        else
                        {
                            // An expired entry has a negative remaining time, so its minutes would
                            // be negative. They are clamped to show "0".
                            int min = (restTime.Minutes >= 0) ? restTime.Minutes : 0;
                            fontLabel.text = min.ToString();
                            timerLocal.key = "GA_13";
                        }
                        // Sets the unit text first, because the lines below read that label's text
                        // length to place the number and the RestTimeFont label to its left.
                        timerLocal.value = Localized.Text(timerLocal.key);
                        pos = timerObj.transform.localPosition;
                        pos.x += (timerLabel.text.Length * _timeFontOfsX);
                        timerNumObj.transform.localPosition = pos;
                        pos.x += (fontLabel.text.Length * _priceNumOfsX);
                        fontObj.transform.localPosition = pos;
                    }
                    else
                    {
                        clone.transform.FindChild("BounsBg/RestTimeFont").gameObject.SetActive(false);
                        clone.transform.FindChild("BounsBg/RestClockNumFont").gameObject.SetActive(false);
                        clone.transform.FindChild("BounsBg/RestClockFont").gameObject.SetActive(false);
                    }

                    // Remaining-count labels appear only for count-limited entries, and LastCount
                    // > 0 keeps negative counts hidden.
                    if (shop.CountLimit && (shop.LastCount > 0))
                    {
                        clone.transform.FindChild("BounsBg/RestFont").gameObject.SetActive(true);
                        clone.transform.FindChild("BounsBg/RestTimesNumFont").gameObject.SetActive(true);
                        clone.transform.FindChild("BounsBg/RestTimesFont").gameObject.SetActive(true);

                        fontObj = clone.transform.FindChild("BounsBg/RestTimesNumFont").gameObject;
                        fontLabel = fontObj.GetComponent<UILabel>();
                        fontLabel.text = shop.LastCount.ToString();
                    }
                    else
                    {
                        clone.transform.FindChild("BounsBg/RestFont").gameObject.SetActive(false);
                        clone.transform.FindChild("BounsBg/RestTimesNumFont").gameObject.SetActive(false);
                        clone.transform.FindChild("BounsBg/RestTimesFont").gameObject.SetActive(false);
                    }

                    // Gives the exchange button both the shared data component and this lineup
                    // entry, so that a press acts on this entry.
                    clone.transform.FindChild("BounsBg/PriceBG").gameObject.GetComponent<GemChangeBtnClick>().ShopData
                        = _gatshaData;
                    clone.transform.FindChild("BounsBg/PriceBG").gameObject.GetComponent<GemChangeBtnClick>().ChangeData
                        = shop;

                    // Each icon takes the position at the same bonusCount index from its slot's
                    // array. With slots 1 and 2 filled (bonusCount 2), icons land at x -181, -65
                    // and 51.
                    if (shop.GiftType == gv.GiftType.Monster)
                    {
                        SetMonsterIcon(clone, shop.GiftModelId, shop.GiftMonsterLevel, _addIconPos[bonusCount]);
                    }
                    else if (shop.GiftType == gv.GiftType.Item)
                    {
                        SetItemIcon(clone, shop.GiftModelId, shop.GiftCount, _addIconPos[bonusCount]);
                    }
                    if (shop.AddGiftType1 == gv.GiftType.Monster)
                    {
                        SetMonsterIcon(clone, shop.AddGiftModelId1, shop.AddGiftMonsterLevel1, _addIconPos1[bonusCount]);
                    }
                    else if (shop.AddGiftType1 == gv.GiftType.Item)
                    {
                        SetItemIcon(clone, shop.AddGiftModelId1, shop.AddGiftCount1, _addIconPos1[bonusCount]);
                    }
                    if (shop.AddGiftType2 == gv.GiftType.Monster)
                    {
                        SetMonsterIcon(clone, shop.AddGiftModelId2, shop.AddGiftMonsterLevel2, _addIconPos2[bonusCount]);
                    }
                    else if (shop.AddGiftType2 == gv.GiftType.Item)
                    {
                        SetItemIcon(clone, shop.AddGiftModelId2, shop.AddGiftCount2, _addIconPos2[bonusCount]);
                    }
                    if (shop.AddGiftType3 == gv.GiftType.Monster)
                    {
                        SetMonsterIcon(clone, shop.AddGiftModelId3, shop.AddGiftMonsterLevel3, _addIconPos3[bonusCount]);
                    }
                    else if (shop.AddGiftType3 == gv.GiftType.Item)
                    {
                        SetItemIcon(clone, shop.AddGiftModelId3, shop.AddGiftCount3, _addIconPos3[bonusCount]);
                    }

                    this._scrollIconList.Add(clone);
                    // Moves the cursor down one bonus-row height for the next entry.
                    ofs.y += this._itemBounsOfsY;
                }
            }

            // The second pass rebuilds the normal entries, skipping both exhausted entries and the
            // bonus entries already built.
            foreach (ShopLineup shop in _gatshaData.GemChangeLineupList)
            {
                if (shop.LastCount == 0)
                {
                    continue;
                }
                if (shop.BonusIconId != "0")
                {
                    continue;
                }

                GameObject clone = NGUITools.AddChild(this.gameObject, this._goItemNormal) as GameObject;
                // Clears the suffix that NGUITools.AddChild may add, so each normal row has the
                // prefab's plain name.
                clone.name = this._goItemNormal.name;
                clone.transform.localPosition = ofs;

                GameObject fontObj = clone.transform.FindChild("ExchangeBtn/GemNumFont").gameObject;
                UILabel fontLabel = fontObj.GetComponent<UILabel>();
                fontLabel.text = shop.Price.ToString();
                Vector3 pos = fontObj.transform.localPosition;
                pos.x += (shop.Price.ToString().Length - 1) * _priceNumOfsX;
                fontObj.transform.localPosition = pos;
                fontObj = clone.transform.FindChild("ExchangeBtn/GemIcon").gameObject;
                pos = fontObj.transform.localPosition;
                pos.x += (shop.Price.ToString().Length - 1) * _priceNumOfsX;
                fontObj.transform.localPosition = pos;

                fontObj = clone.transform.FindChild("ItemExtFont").gameObject;
                fontLabel = fontObj.GetComponent<UILabel>();
                fontLabel.text = Localized.Text(shop.Description);

                fontObj = clone.transform.FindChild("ItemTitleFont").gameObject;
                fontLabel = fontObj.GetComponent<UILabel>();
                fontLabel.text = Localized.Text(shop.Name);
                GameObject lvObj = clone.transform.FindChild("ItemTitleNumFont").gameObject;
                // Puts the level or count label after the title. Each full-width character counts
                // 26 units and each other character 14, plus one extra 14. Example: a 4-character
                // title with 3 full-width characters adds 78 + 28 = 106.
                int charNum = _gatshaData.GetFullSizeCharNum(fontLabel.text);
                pos = lvObj.transform.localPosition;
                pos.x += 26 * charNum;
                pos.x += 14 * (fontLabel.text.Length - charNum + 1);
                lvObj.transform.localPosition = pos;

                // Monster gifts show "Lv.N". Every other gift type, not only items, takes the item
                // branch and shows "xN".
                if (shop.GiftType == gv.GiftType.Monster)
                {
                    lvObj.SetActive(true);
                    UILabel monsterLvLabel = lvObj.GetComponent<UILabel>();
                    monsterLvLabel.text = "Lv." + shop.GiftMonsterLevel.ToString();
                    SetMonsterIcon(clone, shop.GiftModelId);
                }
                else
                {
                    lvObj.SetActive(true);
                    UILabel itemCntLabel = lvObj.GetComponent<UILabel>();
                    itemCntLabel.text = "x" + shop.GiftCount.ToString();
                    SetItemIcon(clone, shop.GiftModelId);
                }

                // Same timer layout as the bonus rows, but the paths sit at the root of the normal
                // prefab instead of under BounsBg.
                if (shop.TimeLimit)
                {
                    fontObj = clone.transform.FindChild("RestTimeFont").gameObject;
                    GameObject timerNumObj = clone.transform.FindChild("RestClockNumFont").gameObject;
                    GameObject timerObj = clone.transform.FindChild("RestClockFont").gameObject;
                    fontObj.SetActive(true);
                    timerNumObj.SetActive(true);
                    timerObj.SetActive(true);
                    fontLabel = timerNumObj.GetComponent<UILabel>();
                    UILabel timerLabel = timerObj.GetComponent<UILabel>();
                    UILocalize timerLocal = timerObj.GetComponent<UILocalize>();
                    TimeSpan restTime = shop.LastTime - UniqueComponent<gv>.Instance.Now.ServerTime;
                    if (restTime.Days > 0)
                    {
                        fontLabel.text = restTime.Days.ToString();
                        timerLocal.key = "QU_11";
                    }
                    else if (restTime.Hours > 0)
                    {
                        fontLabel.text = ((int)restTime.TotalHours).ToString();
                        timerLocal.key = "GA_12";
                    }
                    else
                    {
                        int min = (restTime.Minutes >= 0) ? restTime.Minutes : 0;
                        fontLabel.text = min.ToString();
                        timerLocal.key = "GA_13";
                    }
                    timerLocal.value = Localized.Text(timerLocal.key);
                    pos = timerObj.transform.localPosition;
                    pos.x += (timerLabel.text.Length * _timeFontOfsX);
                    timerNumObj.transform.localPosition = pos;
                    pos.x += (fontLabel.text.Length * _priceNumOfsX);
                    fontObj.transform.localPosition = pos;
                }
                else
                {
                    clone.transform.FindChild("RestTimeFont").gameObject.SetActive(false);
                    clone.transform.FindChild("RestClockNumFont").gameObject.SetActive(false);
                    clone.transform.FindChild("RestClockFont").gameObject.SetActive(false);
                }

                if (shop.CountLimit && (shop.LastCount > 0))
                {
                    clone.transform.FindChild("RestFont").gameObject.SetActive(true);
                    clone.transform.FindChild("RestTimesNumFont").gameObject.SetActive(true);
                    clone.transform.FindChild("RestTimesFont").gameObject.SetActive(true);

                    fontObj = clone.transform.FindChild("RestTimesNumFont").gameObject;
                    fontLabel = fontObj.GetComponent<UILabel>();
                    fontLabel.text = shop.LastCount.ToString();
                }
                else
                {
                    clone.transform.FindChild("RestFont").gameObject.SetActive(false);
                    clone.transform.FindChild("RestTimesNumFont").gameObject.SetActive(false);
                    clone.transform.FindChild("RestTimesFont").gameObject.SetActive(false);
                }

                // Wires the ExchangeBtn to the shared data component and this lineup entry, as in
                // the bonus pass.
                clone.transform.FindChild("ExchangeBtn").gameObject.GetComponent<GemChangeBtnClick>().ShopData
                    = _gatshaData;
                clone.transform.FindChild("ExchangeBtn").gameObject.GetComponent<GemChangeBtnClick>().ChangeData
                    = shop;

                this._scrollIconList.Add(clone);
                // Moves the cursor down one normal-row height for the next entry.
                ofs.y += this._itemOfsY;
                ++normalCount;
            }

            // Moves the cursor back up by one normal-row step, then down one filler step. Example:
            // after one bonus row and two normal rows the cursor is at -382, so the fillers start
            // at -326 and then -396.
            ofs.y -= this._itemOfsY;
            ofs.y += this._hitOfsY;
            int hitNum = 6;
            // With no entries at all, six fillers are added. Otherwise two are added.
            if (normalCount <= 0)
            {
                for (int i = 0; i < hitNum; ++i)
                {
                    GameObject clone = NGUITools.AddChild(this.gameObject, this._hitObj);
                    clone.transform.localPosition = ofs;
                    this._scrollIconList.Add(clone);
                    ofs.y += this._hitOfsY;
                }
            }
            else
            {
                hitNum = 2;
                for (int i = 0; i < hitNum; ++i)
                {
                    GameObject clone = NGUITools.AddChild(this.gameObject, this._hitObj);
                    clone.transform.localPosition = ofs;
                    this._scrollIconList.Add(clone);
                    ofs.y += this._hitOfsY;
                }
            }
        }

        /// <summary>
        /// Used only for bonus rows. It adds a new monster icon under BounsBg at the given
        /// position, sets its sprite, and shows the level as a two-digit number.
        /// </summary>
        private void SetMonsterIcon(GameObject clone, string monster, long lv, Vector3 pos)
        {
            GameObject iconObj = clone.transform.FindChild("BounsBg").gameObject;

            GameObject moncter = NGUITools.AddChild(iconObj, this._monsterIcon);
            moncter.transform.localPosition = pos;

            GameObject monsterObj = moncter.transform.FindChild("Icon").gameObject;
            UISprite uiSprite = monsterObj.GetComponent<UISprite>();
            GameObject atlasObj = GameHelper.GetMonsetrIconAtlas(monster);
            if (atlasObj != null)
            {
                uiSprite.atlas = atlasObj.GetComponent<UIAtlas>();
            }
            // Sets the sprite name only when the sprite has an atlas, either the one just assigned
            // or the one from the prefab.
            if (uiSprite.atlas != null)
            {
                uiSprite.spriteName = GameHelper.GenerateMonsterIconName(monster, true);
            }

            GameObject lvObj = monsterObj.transform.FindChild("LevelFont").gameObject;
            GameObject lvNumObj = monsterObj.transform.FindChild("LevelNumFont").gameObject;
            NguiSimpleNumber nguiNumber
                = lvNumObj.transform.FindChild("NguiNumberPrefab").gameObject.GetComponent<NguiSimpleNumber>();
            uiSprite = lvObj.GetComponent<UISprite>();
            uiSprite.spriteName = "icon_lv";
            uiSprite.width = 35;
            // Levels 1 to 9 put the "lv" sprite at x 18. Higher levels move it to x 2 to leave
            // room for the second digit.
            if (lv < 10)
            {
                lvObj.transform.localPosition = new Vector3(18, -39, 1);
            }
            else
            {
                lvObj.transform.localPosition = new Vector3(2, -39, 1);
            }
            nguiNumber.Digits = 2;
            nguiNumber.Color = new Color(1.0f, 1.0f, 1.0f);
            // Narrows a long level to int. Two digits are configured for display.
            nguiNumber.Value = (int)lv;
            lvNumObj.SetActive(true);
        }

        /// <summary>
        /// Used only for normal rows. It swaps the sprite on the prefab's existing ItemIcon instead
        /// of adding a new icon object.
        /// </summary>
        private void SetMonsterIcon(GameObject clone, string monster)
        {
            GameObject monsterObj = clone.transform.FindChild("ItemIcon").gameObject;
            UISprite uiSprite = monsterObj.GetComponent<UISprite>();
            GameObject atlasObj = GameHelper.GetMonsetrIconAtlas(monster);
            if (atlasObj != null)
            {
                uiSprite.atlas = atlasObj.GetComponent<UIAtlas>();
            }
            if (uiSprite.atlas != null)
            {
                uiSprite.spriteName = GameHelper.GenerateMonsterIconName(monster, true);
            }
        }

        /// <summary>
        /// Counterpart of the four-argument SetMonsterIcon for items. The item id itself is used as
        /// the sprite name, and the icon is sized to 100 × 100 when it has a UIWidget.
        /// </summary>
        private void SetItemIcon(GameObject clone, string item, long cnt, Vector3 pos)
        {
            GameObject iconObj = clone.transform.FindChild("BounsBg").gameObject;

            GameObject moncter = NGUITools.AddChild(iconObj, this._itemIcon);
            moncter.transform.localPosition = pos;

            GameObject monsterObj = moncter.transform.FindChild("Icon").gameObject;
            UISprite uiSprite = monsterObj.GetComponent<UISprite>();
            GameObject atlasObj = GameHelper.GetItemIconAtlas(item);
            if (atlasObj != null)
            {
                uiSprite.atlas = atlasObj.GetComponent<UIAtlas>();
            }
            if (uiSprite.atlas != null)
            {
                uiSprite.spriteName = item;
            }

            GameObject lvObj = monsterObj.transform.FindChild("NumFont").gameObject;
            UILabel monsterLvLabel = lvObj.GetComponent<UILabel>();
            monsterLvLabel.text = "x" + cnt.ToString();

            UIWidget w = monsterObj.GetComponent<UIWidget>();
            if (w != null)
            {
                w.width = w.height = 100;
            }
        }

        /// <summary>
        /// Normal-row counterpart that reuses the prefab's ItemIcon. The widget sizing and sprite
        /// naming match the four-argument version.
        /// </summary>
        private void SetItemIcon(GameObject clone, string item)
        {
            GameObject monsterObj = clone.transform.FindChild("ItemIcon").gameObject;
            UISprite uiSprite = monsterObj.GetComponent<UISprite>();
            GameObject atlasObj = GameHelper.GetItemIconAtlas(item);
            if (atlasObj != null)
            {
                uiSprite.atlas = atlasObj.GetComponent<UIAtlas>();
            }
            if (uiSprite.atlas != null)
            {
                uiSprite.spriteName = item;
            }
            UIWidget w = monsterObj.GetComponent<UIWidget>();
            if (w != null)
            {
                w.width = w.height = 100;
            }
        }

        /// <summary>
        /// Removes only the rows listed in _scrollIconList. Gift icons added under those rows go
        /// with their parents.
        /// </summary>
        void ItemDel()
        {
            foreach (GameObject item in this._scrollIconList)
            {
                // Destroys each row at once instead of at frame end, so the new rows built right
                // after in Update never coexist with the old ones.
                GameObject.DestroyImmediate(item, true);
            }
            this._scrollIconList.Clear();
        }

        /// <summary>
        /// Polls once per frame. Any code that sets IconUpdateFlag on the data component triggers a
        /// full rebuild on the next Update.
        /// </summary>
        void Update()
        {
            if (_gatshaData != null)
            {
                if (_gatshaData.IconUpdateFlag)
                {
                    // Clears the flag before rebuilding, so one request produces exactly one
                    // rebuild.
                    _gatshaData.IconUpdateFlag = false;

                    this.ItemDel();
                    this.ItemCreate();
                }
            }
        }
    }
}

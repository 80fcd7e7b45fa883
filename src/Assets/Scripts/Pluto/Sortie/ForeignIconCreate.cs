/*
 * Builds the scrolling list of friend and helper cards for the sortie screen from
 * SortieData.FriendAssistant, then pads the list with extra copies of _hitObject below the cards.
 * Update polls SortieData.ForeignUpdateFlag; when it is set, IconDel destroys every object from
 * the previous build and IconCreate rebuilds the list. IconCreate fills each card through the
 * public setter methods, passing the entry's baseData. It also stores the whole assistant entry in
 * OtherUserIconData components so other code can tell which user a card stands for.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Pluto.Model;

namespace Pluto.Sortie
{
    public class ForeignIconCreate : MonoBehaviour
    {
        private SortieData _sortieData;
        public GameObject _iconObject;
        public GameObject _hitObject;
        /// <summary>
        /// Local position of the first card; each later card sits _iconYOfs lower.
        /// </summary>
        private Vector3 _iconStartPos = new Vector3(0f,166f,0f);
        private Vector3 _nameIconPos = new Vector3(-134f,40f,0f);
        private Vector3 _namePos = new Vector3(-168f, 40f, 0f);
        /// <summary>
        /// Indexed by the clamped skill-up count (1 to 4) in MonsterIconRightSetSprite.
        /// </summary>
        private string[] right_icon_name = new string[]{
            string.Empty,
            "icon_powerup_1",
            "icon_powerup_2",
            "icon_powerup_3",
            "icon_powerup_4",
            "icon_fav" };
        /// <summary>
        /// Vertical spacing between cards; the padding objects use a quarter of it.
        /// </summary>
        private float _iconYOfs = 144f;
        /// <summary>
        /// Holds both the cards and the padding objects, so IconDel can remove everything one build
        /// created.
        /// </summary>
        private List<GameObject> _foreignIconList = new List<GameObject>();
        // Use this for initialization
        void Start()
        {
            // Update does nothing until this lookup has set _sortieData.
            _sortieData = GameObject.Find("SortieData").GetComponent<SortieData>();
        }

        /// <summary>
        /// フレンドアイコン作成
        /// </summary>
        private void IconCreate()
        {
            GameObject _PanelObj = gameObject;
            Vector3 _Pos = _iconStartPos;
            // The parent panel's position and clip offset are reset on every rebuild, so the list
            // opens at its starting scroll position.
            _PanelObj.transform.parent.localPosition = new Vector3(-75f, -76f, 0f);
            UIPanel _panel = _PanelObj.transform.parent.gameObject.GetComponent<UIPanel>();
            _panel.clipOffset = new Vector2(0f,-86f);

            _foreignIconList.Clear();

            int _friendCnt = _sortieData.FriendAssistant.Count;
            int _iconLoop;
            GameObject _SrcObj = _iconObject;
            // _iconLoop is declared outside the loop because the padding loop below continues
            // counting from where this one stops.
            for (_iconLoop = 0; _iconLoop < _friendCnt; _iconLoop++)
            {
                GameObject _IconObj = NGUITools.AddChild(_PanelObj, _SrcObj);
                _IconObj.name = "ForeginIcon" + _iconLoop.ToString();
                _IconObj.transform.localPosition = _Pos;
                GameObject _FrdMonIcon = _IconObj.transform.FindChild("FriendBg/MonsterIcon").gameObject;
                MonsterIconSetSprite(_FrdMonIcon, _sortieData.FriendAssistant[_iconLoop].baseData);
                // The monster icon keeps the assistant entry and clears MonsterData, so it stands
                // for another user's leader rather than an owned monster.
                _FrdMonIcon.GetComponent<OtherUserIconData>().OtherUserData = _sortieData.FriendAssistant[_iconLoop];
                _FrdMonIcon.GetComponent<OtherUserIconData>().MonsterData = null;
                GameObject _FrdMonIconLv = _IconObj.transform.FindChild("FriendBg/MonsterIcon/LevelFont").gameObject;
                GameObject _FrdMonIconNum = _IconObj.transform.FindChild("FriendBg/MonsterIcon/LevelNumFont").gameObject;
                MonsterIconLevelSet(_FrdMonIconLv, _FrdMonIconNum, _sortieData.FriendAssistant[_iconLoop].baseData);
                GameObject _FrdMonIconRight = _IconObj.transform.FindChild("FriendBg/MonsterIcon/RightIcon").gameObject;
                MonsterIconRightSetSprite(_FrdMonIconRight, _sortieData.FriendAssistant[_iconLoop].baseData);
                GameObject _FrdPoint = _IconObj.transform.FindChild("FriendBg/FriendPointNumFont").gameObject;
                FriendPointSet(_FrdPoint , _sortieData.FriendAssistant[_iconLoop].baseData);
                GameObject _FrdScreenRank = _IconObj.transform.FindChild("FriendBg/RankNumFont").gameObject;
                RankSet(_FrdScreenRank, _sortieData.FriendAssistant[_iconLoop].baseData);
                GameObject _FrdScreenMess = _IconObj.transform.FindChild("FriendBg/MessFont").gameObject;
                MessSet(_FrdScreenMess, _sortieData.FriendAssistant[_iconLoop].baseData);
                GameObject _FrdScreenName = _IconObj.transform.FindChild("FriendBg/NameFont").gameObject;
                NameSet(_FrdScreenName, _sortieData.FriendAssistant[_iconLoop].baseData);
                GameObject _FrdScreenPartyRank = _IconObj.transform.FindChild("FriendBg/PartyRank").gameObject;
                PartyRankSet(_FrdScreenPartyRank, _sortieData.FriendAssistant[_iconLoop].baseData);
                GameObject _FrdFriendIcon = _IconObj.transform.FindChild("FriendBg/FriendIcon").gameObject;
                FriendIconSet(_FrdFriendIcon, _sortieData.FriendAssistant[_iconLoop].baseData);
                _IconObj.transform.FindChild("FriendBg").gameObject.GetComponent<OtherUserIconData>().OtherUserData = _sortieData.FriendAssistant[_iconLoop];

                _foreignIconList.Add(_IconObj);
                // Example: with the start y of 166, the first card is at 166, the second at 22 and
                // the third at -122.
                _Pos.y -= _iconYOfs;

            }
            // The padding end index is max(count, 3) + 5. Because counting resumes at the card
            // count, 2 friends give indices 2 to 7 (6 padding objects), and 5 friends give indices
            // 5 to 9 (5 objects).
            int _AssistantCnt = _sortieData.FriendAssistant.Count;
            if( _AssistantCnt < 3)
            {
                _AssistantCnt = 3;
            }
            _AssistantCnt += 5;
            // Together with the next line this is a net +36 from the next free card slot. Example:
            // after 2 cards y is -122, so the first padding object sits at -86 and the next at
            // -122.
            _Pos.y += _iconYOfs/2f;
            _Pos.y -= _iconYOfs/4f;
            _SrcObj = _hitObject;
            for (; _iconLoop < _AssistantCnt; _iconLoop++)
            {
                GameObject _IconObj = NGUITools.AddChild(_PanelObj, _SrcObj);
                _IconObj.transform.localPosition = _Pos;
                _foreignIconList.Add(_IconObj);
                _Pos.y -= _iconYOfs/4f;
            }
            // An empty friend list still gets its padding objects, and the SortieMain scene also
            // shows the "WarningNotFriend" warning.
            if( _sortieData.FriendAssistant.Count <= 0)
            {
                SceneSortieMenu _sce = GameObject.Find("SortieMain").GetComponent<SceneSortieMenu>();
                _sce.WarningDisp(true, "WarningNotFriend");
            }

        }
        public void MonsterIconSetSprite(GameObject icon, OtherUser user)
        {
            UISprite atlas = icon.GetComponent<UISprite>();
            // The sprite name is set only when an atlas is present, either newly found for the
            // leader model or already on the sprite. The button's normal sprite then mirrors
            // whatever name the sprite ends up with.
            GameObject monsetrIconAtlas = GameHelper.GetMonsetrIconAtlas(user.LeaderMonsterModelId);
            if (monsetrIconAtlas != null)
            {
                atlas.atlas = monsetrIconAtlas.GetComponent<UIAtlas>();
            }
            if (atlas.atlas != null)
            {
                atlas.spriteName = GameHelper.GenerateMonsterIconName(user.LeaderMonsterModelId, true);
            }
            UIButton button = icon.GetComponent<UIButton>();
            if (button != null)
            {
                button.normalSprite = atlas.spriteName;
            }
        }
        public void MonsterIconLevelSet(GameObject icon, GameObject icon2, OtherUser user)
        {
            // icon is the "Lv" label sprite and icon2 holds the number; the BlueArrow sibling is
            // hidden in every case.
            NguiSimpleNumber num = icon2.transform.FindChild("NguiNumberPrefab").gameObject.GetComponent<NguiSimpleNumber>();
            UISprite sprite = icon.GetComponent<UISprite>();
            GameObject _arrow_obj = icon.transform.parent.FindChild("BlueArrow").gameObject;
            _arrow_obj.SetActive(false);
            // Below the cap, the level is drawn as a white two-digit number. At the cap, the max
            // sprite replaces it, the number object is hidden, and an optional MaxLevel child is
            // shown.
            if (user.LeaderLevel < user.LeaderMaxLevel)
            {
                sprite.spriteName = "icon_lv";
                sprite.width = 35;
                num.Digits = 2;
                num.Color = new Color(1f, 1f, 1f);
                num.Value = (int)user.LeaderLevel;
                num.UpdateNum();
            }
            else
            {
                Transform _maxLevel = icon.transform.FindChild("MaxLevel");
                if (_maxLevel != null)
                {
                    _maxLevel.gameObject.SetActive(true);
                }
                sprite.spriteName = "icon_lvmax2";
                icon2.SetActive(false);
            }
        }

        public void FriendPointSet(GameObject icon, OtherUser user)
        {
            UILabel label = icon.GetComponent<UILabel>();
            if (user.IsFriend == true)
            {
                // Friends get a yellow "+10P" using NGUI's inline colour tag ([FFFF00] opens the
                // colour and [-] closes it); everyone else gets a plain "+5P".
                label.text = "[FFFF00]+10P[-]";
            }
            else
            {
                label.text = "+5P";
            }
        }
        public void RankSet(GameObject icon, OtherUser user)
        {
            UILabel label = icon.GetComponent<UILabel>();
            label.text = user.Level.ToString();
        }
        public void MessSet(GameObject icon, OtherUser user)
        {
            UILabel label = icon.GetComponent<UILabel>();
            label.text = user.Message;
        }
        public void NameSet(GameObject icon, OtherUser user)
        {
            UILabel label = icon.GetComponent<UILabel>();
            label.text = user.Name;

            Vector3 _Pos = icon.transform.localPosition;
            // Friends' names start at x -134 instead of -168, a 34-unit shift, while the row keeps
            // y 40.
            if (user.IsFriend == true)
            {
                _Pos = _nameIconPos;
            }
            else
            {
                _Pos = _namePos;
            }
            icon.transform.localPosition = _Pos;
        }
        public void PartyRankSet(GameObject icon, OtherUser user)
        {
            UISprite sprite = icon.GetComponent<UISprite>();

            sprite.spriteName = GameHelper.GetRankIconName((int)user.PartyRank);
            // After the rank sprite changes, the widget is resized to that sprite's native size in
            // the atlas.
            UIWidget widget = sprite.GetComponent<UIWidget>();

            if (widget != null)
            {
                UISpriteData data = sprite.atlas.GetSprite(sprite.spriteName);

                widget.width = data.width;
                widget.height = data.height;
            }
        }
        public void FriendIconSet(GameObject icon, OtherUser user)
        {
            // The friend badge is shown only for users marked as friends.
            if (user.IsFriend == true)
            {
                icon.SetActive(true);
            }
            else
            {
                icon.SetActive(false);
            }
        }
        public void MonsterIconRightSetSprite(GameObject icon, OtherUser user)
        {
            long Count = user.LeaderSkillUpCount;
            // Counts above 4 are clamped, so 7 shows "icon_powerup_4". A count of zero or below
            // hides the icon.
            if (Count > 4L)
            {
                Count = 4L;
            }
            if (Count > 0)
            {
                icon.SetActive(true);
                UISprite sprite = icon.GetComponent<UISprite>();
                sprite.spriteName = right_icon_name[Count];

            }
            else
            {
                icon.SetActive(false);
            }
        }
        private void IconDel()
        {
            // DestroyImmediate removes the old objects at once, before IconCreate adds their
            // replacements in the same frame.
            foreach (GameObject _icon in _foreignIconList)
            {
                DestroyImmediate(_icon, true);
            }
            _foreignIconList.Clear();
        }
        // Update is called once per frame
        void Update()
        {
            if (_sortieData != null && _sortieData.ForeignUpdateFlag == true)
            {
                // The flag is cleared before rebuilding, so one request causes exactly one
                // rebuild.
                _sortieData.ForeignUpdateFlag = false;
                IconDel();
                IconCreate();
            }
        }
    }
}

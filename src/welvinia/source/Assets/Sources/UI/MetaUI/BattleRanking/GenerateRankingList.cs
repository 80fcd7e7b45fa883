/*
 * Builds and scrolls a paged list of ranking rows from a shared RankingMenuData object. Update
 * polls RankingListUpdateFlag; when it is set and the list is non-empty, DeleteCell clears the
 * grid and GenerateList creates one cell per entry, named by its list index, then scrolls to a
 * chosen row. When scrolling stops at the very top or past the bottom, PositionCheck locks the
 * scroll view, shows a mask and asks the data object for more rows. The refreshed list comes back
 * through the same Update path, and SleepAnimation then unlocks scrolling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Pluto.BattleRanking
{
    public class GenerateRankingList : MonoBehaviour
    {
        /// <summary>
        /// Prefab cloned once per ranking entry; it must contain every child object that
        /// GenerateList looks up by name (medals, fonts, icons, arrow).
        /// </summary>
        public GameObject RankingObj;

        /// <summary>
        /// Running cell counter that becomes the numeric suffix of each cell name, so cell N shows
        /// RankingList[N]; SetMidPosition, SetMyPosition and the row buttons all rely on this
        /// mapping.
        /// </summary>
        private int nextId;
        private RankingMenuData _rankingmenuData;
        /// <summary>
        /// Threshold for the bottom fetch in PositionCheck, which fires when the panel's y exceeds
        /// RankingList.Count times this value. It is recomputed after each rebuild as
        /// (cellHeight*20 - panel height)/20 with integer division; for example a cell height of
        /// 100 and a panel height of 600 give (2000-600)/20 = 70.
        /// </summary>
        private int maxHeight;

        /// <summary>
        /// The scroll view's own object, which is moved directly to scroll; grd is its RankingGrid
        /// child and holds every cell.
        /// </summary>
        private GameObject sc;
        private GameObject grd;
        /// <summary>
        /// Set when a built entry's rank equals MaxRanking; while it is set, PositionCheck requests
        /// no rows below the end.
        /// </summary>
        private bool lastRanking;

        private UIScrollView scrollView;
        /// <summary>
        /// Part of a cell height left over when a bottom fetch starts; SetMidPosition subtracts it
        /// so the view does not jump by a partial row. A top fetch resets it to 0.
        /// </summary>
        private float subYpos = 0f;
        private float gridCellHeight = 0f;

        /// <summary>
        /// Assigned in Start; used to show and hide the loading state around live fetches.
        /// </summary>
        private SceneRankingMenu sce;

        /// <summary>
        /// Indexed by the clamped skill-up count in MonsterIconRightSetSprite, which only reaches
        /// indices 1 to 4.
        /// </summary>
        private string[] right_icon_name = new string [] { string.Empty , "icon_powerup_1" , "icon_powerup_2" , "icon_powerup_3", "icon_powerup_4" , "icon_fav" };

        void Awake()
        {
            sc = (GameObject)gameObject;
            grd = sc.transform.Find("RankingGrid").gameObject;
            gridCellHeight = grd.GetComponent<UIGrid>().cellHeight;
            nextId = 0;
            _rankingmenuData = GameObject.Find("RankingMenuData").GetComponent<RankingMenuData>();
            maxHeight = 0;
            scrollView = this.GetComponent<UIScrollView>();
            // Hooks the end of every scroll movement, which is what triggers the top and bottom
            // fetches.
            scrollView.onStoppedMoving += svOnStoppedMoving;
        }


        public void GenerateList()
        {
            GameHelper.Log("<color=yellow>" + "GetRankingResponse." + "</color>");
            //コンテンツの高さ初期化
            nextId = 0;
            // Cleared before the loop; only an entry whose rank matches MaxRanking sets it again.
            lastRanking = false;
            Vector3 sc_position = new Vector3();

            sc_position.x = 0;
            sc_position.y = 0;
            sc_position.z = 0;
            // Scrolls to the origin and sets the matching clipOffset before any cell exists, so
            // the later scroll methods start from a known position.
            sc.transform.localPosition = sc_position;

            UIPanel p_Panel = sc.GetComponent<UIPanel>();
            p_Panel.clipOffset = new Vector2(0f, sc_position.y);

            //ソートされたリストからランキングを表示します
            foreach (var user in _rankingmenuData.RankingList)
            {
                //初回生成
                GameObject newobj = (GameObject)Instantiate(RankingObj, Vector3.zero, Quaternion.identity);
                newobj.transform.parent = this.transform;
                newobj.transform.localScale = Vector3.one;
                
                // The cell is first parented to the scroll view for its scale reset and then moved
                // under the grid, which is what Reposition lays out.
                newobj.transform.parent = grd.transform;
                // The text after the 11-character "RankingCell" prefix is the list index;
                // RankingHoldPressBtn parses it back with Substring(11).
                newobj.name = "RankingCell" + nextId;

                //画像設定

                GameObject rankMedal1 = newobj.transform.Find("RankMedal1").gameObject;
                GameObject rankMedal2 = newobj.transform.Find("RankMedal2").gameObject;
                GameObject rankMedal3 = newobj.transform.Find("RankMedal3").gameObject;
                GameObject rankMedal = newobj.transform.Find("Medal").gameObject;
                UILabel rankMedalFont = rankMedal.transform.Find("MedalFont").GetComponent<UILabel>();
                rankMedal1.SetActive(false);
                rankMedal2.SetActive(false);
                rankMedal3.SetActive(false);
                rankMedal.SetActive(false);
                // Ranks 1 to 3 each get their own medal object; any other rank shows the generic
                // medal with the number written on it.
                int rank = (int)user.Rank;
                if (rank == 1)
                {
                    rankMedal1.SetActive(true);
                }
                else if (rank == 2)
                {
                    rankMedal2.SetActive(true);
                }
                else if (rank == 3)
                {
                    rankMedal3.SetActive(true);
                }
                else
                {
                    rankMedal.SetActive(true);

                    UIRect uiRect = rankMedal.GetComponent<UIRect>();
                    string strNumber = rank.ToString();
                    int rankNumber = strNumber.Length;

                    rankMedalFont.text = strNumber;
                    Vector3 rankMedalVector = uiRect.transform.localPosition;
                    // Widens the medal by 22 for each extra digit: rank 7 gives 38, rank 123 gives
                    // 38 + 22*2 = 82. The local position is saved before and restored after so
                    // that only the size changes.
                    uiRect.SetRect( 0 , 0 , 38 + (22 * (rankNumber - 1)) , 40);

                    uiRect.transform.localPosition = rankMedalVector;
                }


                //Bonusアイコン
                MonsterIconRightSetSprite(newobj.transform.Find("RightIcon").gameObject, user);
                
                //プレイヤー名
                UILabel nameFont = newobj.transform.Find("PlayerNameFont").GetComponent<UILabel>();
                nameFont.text = user.Name;

                //ランク
                UILabel rankFont = newobj.transform.FindChild("RankFont").GetComponent<UILabel>();
                rankFont.text = user.Level.ToString();

                //合計点
                UILabel pointFont = newobj.transform.Find("TotalPointFont").GetComponent<UILabel>();
                long score = user.Score;
                // "#,0" groups thousands, so 1234567 shows as 1,234,567, followed by a localized
                // suffix.
                pointFont.text = score.ToString("#,0") + Localized.Text("RA_20");

                //最高
                UILabel highscorePointFont = newobj.transform.Find("HighScorePointFont").GetComponent<UILabel>();
                long highscore = user.HighScore;
                highscorePointFont.text = highscore.ToString("#,0") + Localized.Text("RA_20");

                //リーダー
                NumberOfSprites LeaderLevelFont = newobj.transform.FindChild("LeaderLevel").GetComponent<NumberOfSprites>();
                NumberOfSprites LeaderLevelValueFont = newobj.transform.FindChild("LeaderLevelValue").GetComponent<NumberOfSprites>();
                GameObject BlueArrow = newobj.transform.FindChild("BlueArrow").gameObject;
                BlueArrow.SetActive(false);

                // Max-level leaders get fixed yellow text in both widgets; otherwise the level
                // number is shown with every color flag cleared.
                if (user.IsLeaderMaxLevel)
                {
                    LeaderLevelFont.text = "Y";
                    LeaderLevelFont.Yellow = true;
                    LeaderLevelFont.Red = false;
                    LeaderLevelFont.Green = false;
                    LeaderLevelValueFont.text = "M";
                    LeaderLevelValueFont.Yellow = true;
                    LeaderLevelValueFont.Red = false;
                    LeaderLevelValueFont.Green = false;
                }
                else
                {
                    LeaderLevelFont.text = "L";
                    LeaderLevelFont.Yellow = false;
                    LeaderLevelFont.Red = false;
                    LeaderLevelFont.Green = false;
                    LeaderLevelValueFont.text = user.LeaderLevel.ToString();
                    LeaderLevelValueFont.Yellow = false;
                    LeaderLevelValueFont.Red = false;
                    LeaderLevelValueFont.Green = false;
                }

                GameObject leaderIcon = newobj.transform.Find("LeaderICN").gameObject;
                IconChange(user.LeaderMonsterModelId, leaderIcon);
                // UIButton falls back to normalSprite when its state changes, so it gets the same
                // icon name that IconChange set on the sprite.
                leaderIcon.GetComponent<UIButton>().normalSprite = GameHelper.GenerateMonsterIconName(user.LeaderMonsterModelId, true);

                nextId++;

                if (user.Rank == _rankingmenuData.MaxRanking)
                {
                   lastRanking = true;
                }

            }

            //コンテンツの高さ再計算(ResetPositionでは初回に正確にできない)
            UIGrid rankingGrid = grd.GetComponent("UIGrid") as UIGrid;
            // Lays out the new cells now, so their local positions are valid for the
            // scroll-position methods below.
            rankingGrid.Reposition();
            //一つ前に見えている要素数を計算
            maxHeight = ((int)(rankingGrid.cellHeight*20f - p_Panel.height) ) / 20 ;


            // After a live fetch, the view jumps to the row near the old edge, and SleepAnimation
            // repeats that jump and ends the fetch. Otherwise PositionOrderFlag picks between the
            // player's own row and the first row.
            if (_rankingmenuData.LiveUpdateFlag)
            {
                SetMidPosition();
                StartCoroutine("SleepAnimation");

            }
            else
            {
                if (_rankingmenuData.PositionOrderFlag == false)
                {
                    scrollView.ResetPosition();
                    SetMyPosition();
                }
                else
                {
                    scrollView.ResetPosition();
                    ReSetMyPosition();

                }
            }
        }

        /// <summary>
        /// Waits one second, scrolls to the same row again and undoes the lock set by
        /// PositionCheck: scrolling is re-enabled, loading is hidden, LiveUpdateFlag is cleared and
        /// the mask is removed. Until LiveUpdateFlag is cleared, svOnStoppedMoving ignores every
        /// scroll stop.
        /// </summary>
        private IEnumerator SleepAnimation()
        {
            yield return new WaitForSeconds(1.0f);

            SetMidPosition();
            scrollView.enabled = true;
            sce.SetLoadDeactivate();
            _rankingmenuData.LiveUpdateFlag = false;
            _rankingmenuData.SetMaskDisp(false);

        }

        /// <summary>
        /// Caps the count at 4 and hides the icon for 0 or less; for example a count of 7 shows
        /// right_icon_name[4].
        /// </summary>
        public void MonsterIconRightSetSprite(GameObject icon ,Pluto.Model.RankingInfo user)
        {
            long skillUpValue = user.LeaderSkillUpCount;
            if (skillUpValue > 4)
            {
                skillUpValue = 4;
            }

            if (skillUpValue > 0)
            {
                icon.SetActive(true);
                UISprite uiSprite = icon.GetComponent<UISprite>();
                uiSprite.spriteName = right_icon_name[skillUpValue];
            }
            else
            {
                icon.SetActive(false);
            }
        }

        /// <summary>
        /// Finds the list index of the entry whose rank equals LivePosition, counting up to
        /// RankingList.Count if none matches. A top fetch (offset flag false) then scrolls to the
        /// next cell and a bottom fetch to two cells before it; a match at index 9 scrolls to cell
        /// 10 or to cell 7.
        /// </summary>
        private void SetMidPosition()
        {
            int nowCount = 0;
            foreach (var user in _rankingmenuData.RankingList)
            {
                if (user.Rank == _rankingmenuData.LivePosition)
                {
                    break;
                }
                nowCount++;

            }

            if (_rankingmenuData.LivePositionOffsetFlag)
            {
                nowCount = nowCount - 2;
            }
            else 
            {
                nowCount++;
            }
            GameObject selectObj = grd.transform.FindChild("RankingCell" + nowCount).gameObject;
            Vector3 selectObjPos = selectObj.transform.localPosition;
            Vector3 sc_position = new Vector3();

            // Puts the chosen cell at the top of the panel, pulled back by the saved partial-cell
            // offset.
            sc_position.y = (selectObjPos.y * -1 ) - subYpos;

            sc.transform.localPosition = sc_position;

            UIPanel p_Panel = sc.GetComponent<UIPanel>();
            // clipOffset is set to the negative of the panel's y, so the clipping area stays in
            // place on screen while the content moves.
            p_Panel.clipOffset = new Vector2(0f,-sc_position.y);
           
        }

        /// <summary>
        /// MyRankPosition is used directly as a cell index; a value of 0 or below is stored back as
        /// 0, which scrolls to the first cell.
        /// </summary>
        private void SetMyPosition()
        {
            if (_rankingmenuData.MyRankPosition <= 0)
            {
                _rankingmenuData.MyRankPosition = 0;
            }
            GameObject selectObj = grd.transform.FindChild("RankingCell" + _rankingmenuData.MyRankPosition).gameObject;
            Vector3 selectObjPos = selectObj.transform.localPosition;
            Vector3 sc_position = new Vector3();
            
            sc_position.y = selectObjPos.y * -1;

            sc.transform.localPosition = sc_position;

            UIPanel p_Panel = sc.GetComponent<UIPanel>();
            p_Panel.clipOffset = new Vector2(0f, -sc_position.y);

        }
        /// <summary>
        /// Scrolls so that the first cell is at the top; unlike the other two scroll methods, it
        /// sets clipOffset to zero.
        /// </summary>
        private void ReSetMyPosition()
        {
            GameObject selectObj = grd.transform.FindChild("RankingCell0").gameObject;
            Vector3 selectObjPos = selectObj.transform.localPosition;
            Vector3 sc_position = new Vector3();
            
            sc_position.y = selectObjPos.y * -1;

            sc.transform.localPosition = sc_position;

            UIPanel p_Panel = sc.GetComponent<UIPanel>();
            p_Panel.clipOffset = new Vector2(0f, 0f);

        }

        private void Start()
        {
            // Resolved in Start; sce is first used in PositionCheck or SleepAnimation, which only
            // run after this.
            sce = GameObject.Find("RankingMenu").GetComponent<SceneRankingMenu>();
        }


        // Update is called once per frame
        void Update()
        {
            //GetRankingResponseを受けて終了したらコンテンツを生成
            if (_rankingmenuData.RankingListUpdateFlag)
            {
                // The flag is cleared first, so one response rebuilds the list once; with an empty
                // list the old cells stay in place.
                _rankingmenuData.RankingListUpdateFlag = false;
                if (0 < _rankingmenuData.RankingList.Count)
                {
                    DeleteCell();
                    GenerateList();
                }
                else
                {
                    GameHelper.Log("ランキングがありません:" + _rankingmenuData.RankingList.Count);
                }
            }

        }

        public void svOnStoppedMoving()
        {
            // Ignored while a fetch is in progress or while the list has fewer than three entries.
            if ((_rankingmenuData.LiveUpdateFlag == false) && (_rankingmenuData.RankingList.Count >= 3))
            {
                PositionCheck();
            }
        }

        /// <summary>
        /// Runs two independent checks on each stop: the top check needs y to be exactly 0, and the
        /// bottom check needs y above RankingList.Count * maxHeight and more than four entries.
        /// </summary>
        private void PositionCheck()
        {
            //一番上の場合
            if (sc.transform.localPosition.y == 0)
            {
                subYpos = 0;
                // LivePosition becomes the rank just above the first row; if the first row is rank
                // 1, the value is 0 and nothing is requested.
                _rankingmenuData.LivePosition = (int)_rankingmenuData.RankingList[0].Rank - 1;

                if (_rankingmenuData.LivePosition > 0)
                {
                    // Locks input and scrolling until SleepAnimation restores them after the new
                    // list has been built.
                    _rankingmenuData.SetMaskDisp(true);
                    scrollView.enabled = false;
                    sce.SetLoadActive();
                    _rankingmenuData.LiveUpdateFlag = true;
                    _rankingmenuData.LivePositionFlag = true;
                    _rankingmenuData.LivePositionOffsetFlag = false;

                    _rankingmenuData.OnServerRankingListLiveConnector();
                }
            }

            if (lastRanking == false)
            {
                //一番下の場合
                if ((sc.transform.localPosition.y > (_rankingmenuData.RankingList.Count * maxHeight)) && (_rankingmenuData.RankingList.Count - 1 > 3))
                {
                    // Keeps the part of the position that falls inside a cell: y 1250 with a cell
                    // height of 100 leaves 50.
                    subYpos = sc.transform.localPosition.y % gridCellHeight;

                    // The last shown rank becomes the anchor, and the offset flag tells
                    // SetMidPosition to scroll to two cells before it.
                    _rankingmenuData.LivePosition = (int)_rankingmenuData.RankingList[_rankingmenuData.RankingList.Count - 1].Rank;
                    _rankingmenuData.SetMaskDisp(true);
                    scrollView.enabled = false;
                    sce.SetLoadActive();
                    _rankingmenuData.LiveUpdateFlag = true;
                    _rankingmenuData.LivePositionFlag = true;
                    _rankingmenuData.LivePositionOffsetFlag = true;
                    _rankingmenuData.OnServerRankingListLiveConnector();
                }
            }
        }

        //アイコンを表示する
        public void IconChange(string modelID , GameObject icon)
        {
            // A new atlas replaces the sprite's atlas only when one is found for the model; the
            // sprite name is set whenever the sprite has an atlas, old or new.
            UISprite uiSprite = icon.GetComponent<UISprite>();
            GameObject iconAtlas = GameHelper.GetMonsetrIconAtlas(modelID);
            if (iconAtlas != null)
            {
                uiSprite.atlas = iconAtlas.GetComponent<UIAtlas>();
            }

            if (uiSprite.atlas != null)
            {
                uiSprite.spriteName = GameHelper.GenerateMonsterIconName(modelID, true);
            }
        }
        
        /// <summary>
        /// Destroys child 0 of the grid until no children remain. The loop ends only because
        /// NGUITools.Destroy detaches the child from its parent at once. Does nothing if Awake has
        /// not found the grid.
        /// </summary>
        public void DeleteCell()
        {
            if (grd != null)
            {
                Transform grdTrans = grd.transform;
                while (grdTrans.childCount > 0)
                {
                    NGUITools.Destroy(grdTrans.GetChild(0).gameObject);
                }
            }
        }
    }
}

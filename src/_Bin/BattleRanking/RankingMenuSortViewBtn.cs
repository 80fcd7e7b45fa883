/*
 * Button that toggles the ranking between all players and friends. After its press tween, it flips
 * SelectOrderFlag, swaps its sprite and marks the list for update. When a list is already loaded,
 * it shows the loading display, reloads with the new search type and clears both title update
 * flags.
 */
using UnityEngine;

using P = Pluto.Network;
using M = Pluto.Model;

namespace Pluto.BattleRanking
{
	//----------------------------------------
    public class RankingMenuSortViewBtn : MonoBehaviour
    {
        private RankingMenuData _rankingmenuData;
        GameObject obj;
        /// <summary>
        /// Sprite of the BtnSort child, found in Awake; ChangeBtnICN swaps its image.
        /// </summary>
        UISprite BtnIcn;

        [SerializeField]
		string _seName;

        private SceneRankingMenu sce;
        //--------------------------------------------------------
        // MonoBehaviour
        //--------------------------------------------------------

        void Awake()
        {
            _rankingmenuData = GameObject.Find("RankingMenuData").GetComponent<RankingMenuData>();
            obj = base.gameObject;
            BtnIcn = obj.transform.FindChild("BtnSort").GetComponent<UISprite>();
            sce = (GameObject.Find("RankingMenu")).GetComponent<SceneRankingMenu>();
            //ボタン画像変更
            ChangeBtnICN("btn_allrank");
        }

        void Start()
		{
		}
		void Update()
		{
		}

        // 決定ボタンリリース処理
        public void BtnClickAnim()
        {
            TweenScale tween = _rankingmenuData.SetBtnClickAnime(base.gameObject );
			tween.ResetToBeginning();
			tween.PlayForward();
			EventDelegate.Add( tween.onFinished , HomeBtnClick );
		}

		public void HomeBtnClick()
		{
			_rankingmenuData.SetMaskDisp( false );
			_rankingmenuData.SePlay( _seName );

            // The sprite follows the flag: "btn_allrank" while SelectOrderFlag is false (All), and
            // "btn_friendrank" while it is true (Friend), matching the sprite Awake sets for the
            // flag's default of false.
            if (_rankingmenuData.SelectOrderFlag)
            {
                ChangeBtnICN("btn_allrank");
                _rankingmenuData.SelectOrderFlag = false;
                _rankingmenuData.RankingListUpdateFlag = true;

                // The title flags are reset only when a reload actually starts.
                if( 0 < _rankingmenuData.RankingList.Count)
                {
                    sce.SetLoadActive();
                    _rankingmenuData.OnServerRankingListConnector_();
                    _rankingmenuData.TitleUpDate = false;
                    _rankingmenuData.NaviTitleUpDate = false;
                }
            }
            else
            {
                ChangeBtnICN("btn_friendrank");
                _rankingmenuData.SelectOrderFlag = true;

                _rankingmenuData.RankingListUpdateFlag = true;
                if (0 < _rankingmenuData.RankingList.Count)
                {
                    sce.SetLoadActive();
                    _rankingmenuData.OnServerRankingListConnector_();
                    _rankingmenuData.TitleUpDate = false;
                    _rankingmenuData.NaviTitleUpDate = false;
                }
                
            }
		}

        //-Sort---------------------------------

        private void ChangeBtnICN(string Name)
        {
            // Resizes the widget to the new sprite's atlas width and height. The local position is
            // saved and restored around SetRect so the resize leaves the icon where it was, then
            // MakePixelPerfect snaps it.
            BtnIcn.spriteName = Name;
            UISpriteData data = BtnIcn.GetAtlasSprite();
            UIRect widget = BtnIcn.GetComponent<UIRect>();

            Vector3 pos = widget.transform.localPosition;
            widget.SetRect(0,0,data.width, data.height);
            widget.transform.localPosition = pos;

            BtnIcn.MakePixelPerfect();
        }
	
	}
}

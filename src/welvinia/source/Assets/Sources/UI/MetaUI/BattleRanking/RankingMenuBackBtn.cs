/*
 * Handles the two back buttons of the ranking menu. Each method ending in Anim plays the shared
 * click tween and registers its matching handler for the tween's finish. Each handler plays the
 * sound, hides the mask and sets the menu's root_id: 3 on one path, 1 on the other. The path that
 * sets 1 also destroys the detail view's monster object and clears the reference, so a later press
 * does not try to destroy it again.
 */
using System;
using UnityEngine;



namespace Pluto.BattleRanking
{
    public class RankingMenuBackBtn : MonoBehaviour
    {
        private RankingMenuData _rankingmenuData;
        [SerializeField]
        private string _seName;

        private void Awake()
        {
            _rankingmenuData = GameObject.Find("RankingMenuData").GetComponent<RankingMenuData>();
        }
        private void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }
        public void BackRaidBtnClickAnim()
        {
            TweenScale tweenScale = _rankingmenuData.SetBtnClickAnime(this.gameObject);
            tweenScale.ResetToBeginning();
            tweenScale.PlayForward();
            EventDelegate.Add(tweenScale.onFinished, BackRaidBtnClick);
        }

        public void BackRaidBtnClick()
        {
            _rankingmenuData.SePlay(_seName);
            _rankingmenuData.SetMaskDisp(false);

            SceneRankingMenu sce = GameObject.Find("RankingMenu").GetComponent<SceneRankingMenu>();
            sce.root_id = 3;
        }
        public void BackRankingBtnClickAnim()
        {
            TweenScale tweenScale = _rankingmenuData.SetBtnClickAnime(this.gameObject);
            tweenScale.ResetToBeginning();
            tweenScale.PlayForward();
            EventDelegate.Add(tweenScale.onFinished, BackRankingBtnClick);
        }

        public void BackRankingBtnClick()
        {
            _rankingmenuData.SePlay(_seName);
            _rankingmenuData.SetMaskDisp(false);

            SceneRankingMenu sce = GameObject.Find("RankingMenu").GetComponent<SceneRankingMenu>();
            sce.root_id = 1;

            if (_rankingmenuData.DetaileMonsterObj != null)
            {
                // The second argument allows the object to be destroyed even when it is an asset.
                UnityEngine.Object.DestroyImmediate(_rankingmenuData.DetaileMonsterObj, true);
                _rankingmenuData.DetaileMonsterObj = null;
            }
        }

    }
}

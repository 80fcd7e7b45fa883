/*
 * Toggles the ranking view between two orderings when the sort button is tapped. A scale tween
 * plays first, and its finish callback runs the toggle, which flips SelectOrderFlag on the shared
 * RankingMenuData and swaps the button sprite. When a list is already loaded, it also shows the
 * scene's loading state and requests a new list from the server. Clearing TitleUpDate and
 * NaviTitleUpDate makes title components such as RankingTitleControl redraw on their next Update.
 */
using UnityEngine;

using Pluto.Engine;

namespace Pluto.RaidRanking
{
	public class RankingMenuSortViewBtn : MonoBehaviour
	{
		// ランキングデータの受け取り
		RankingMenuData _rankingmenuData;
		GameObject obj;
		UISprite BtnIcn;

		[SerializeField]
		string _seName;

		SceneRankingMenu sce;

		void Awake()
		{
			// ランキングデータの受け取り
			_rankingmenuData = GameObject.Find("RankingMenuData").GetComponent<RankingMenuData>();
			obj = gameObject;

			BtnIcn = obj.transform.FindChild("BtnSort").GetComponent<UISprite>();

			// シーンのインスタンス参照
			sce = GameObject.Find("RankingMenu").GetComponent<SceneRankingMenu>();
		}

		// Use this for initialization
		void Start() 
		{
 
		}
	
		// Update is called once per frame
		void Update ()
		{
		}

		public void BtnClickAnim()
		{
			// ボタンのタッチアニメーション
			TweenScale ts = _rankingmenuData.SetBtnClickAnime(gameObject);
			ts.ResetToBeginning();
			ts.PlayForward();
			// HomeBtnClick is attached to onFinished, so the press animation is seen before the
			// view changes.
			EventDelegate.Add(ts.onFinished,HomeBtnClick);
		}

		/** ソートボタンの処理 */
		public void HomeBtnClick()
		{
			_rankingmenuData.SetMaskDisp(false);
			_rankingmenuData.SePlay(_seName);

			if (_rankingmenuData.SelectOrderFlag)
			{
				ChangeBtnICN("btn_allrank");	// ボタンの見た目変更
				_rankingmenuData.SelectOrderFlag = false;					// ランキングの順番を全力順に
				_rankingmenuData.RankingListUpdateFlag = true;				// ランキングの更新フラグを立てる
				// With an empty list nothing is requested, and only the flags and the icon change.
				if (_rankingmenuData.RankingList.Count > 0)
				{
					sce.SetLoadActive();
					// サーバーに接続→送られてたデータリストを自動で保存
					_rankingmenuData.OnServerRankingListConnector_();
		
					// タイトル更新フラグを更新する
					_rankingmenuData.TitleUpDate = false;
					_rankingmenuData.NaviTitleUpDate = false;
				}
			}
			else
			{
				ChangeBtnICN("btn_friendrank");	// ボタンの見た目を変更
				_rankingmenuData.SelectOrderFlag = true;
				_rankingmenuData.RankingListUpdateFlag = true;
				if (_rankingmenuData.RankingList.Count > 0)
				{
					sce.SetLoadActive();
					_rankingmenuData.OnServerRankingListConnector_();
		
					// タイトル更新フラグを更新する
					_rankingmenuData.TitleUpDate = false;
					_rankingmenuData.NaviTitleUpDate = false;
				}
			}
		}

		/** ボタンの見た目を変更する */
		void ChangeBtnICN(string Name)
		{
			BtnIcn.spriteName = Name;
			UISpriteData data = BtnIcn.GetAtlasSprite();
			UIRect rect = BtnIcn.GetComponent<UIRect>();
			Vector3 savePos = rect.transform.localPosition;

			// SetRect at origin can also move the widget, so the position saved above is put back
			// after resizing to the sprite's atlas size.
			rect.SetRect(0, 0, data.width, data.height);

			rect.transform.localPosition = savePos;

			BtnIcn.MakePixelPerfect();		// ピクセルパーフェクト処理（ドットのずれ防止）
		}
	}
}

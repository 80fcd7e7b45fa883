/*
 * Home button. A tap plays the shared click tween and sound effect, and when the tween ends the
 * mask is shown and the sortie menu is routed to HOME. _btnOn is set at tap time and cleared in
 * the callback. While it is set, repeat taps are ignored and the press and drag-out checks leave
 * TapReaction alone.
 */
namespace Pluto.Sortie {
	using Pluto;
	using UnityEngine;


	public class SortieHomeBtn : MonoBehaviour {
		private SortieData _sortieData;
		private bool _btnOn = false;


		[SerializeField]
		private string _seName;				// タップしたときになるSEの名前


		private void Start()
		{
			_sortieData = GameObject.Find("SortieData").GetComponent<SortieData>();
		}

		public void OnHomeBtnClick()
		{
			if(_btnOn)
			{
				return;
			}

			// Set before the tween starts, so a second tap arriving before the callback returns
			// early.
			_btnOn = true;

			// 拡大縮小
			TweenScale btnScale = _sortieData.SetBtnClickAnime(this.gameObject);
			btnScale.ResetToBeginning();
			btnScale.PlayForward();

			EventDelegate.Add(btnScale.onFinished, this.OnHomeBtnClickEnd);
			_sortieData.SePlay(_seName);
		}
		private void OnHomeBtnClickEnd()
		{
			if(!_btnOn)
			{
				return;
			}

			// The mask goes up before the menu is routed to HOME.
			_sortieData.SetMaskDisp(true);
			SceneSortieMenu sortie = GameObject.Find("SortieMain").GetComponent<SceneSortieMenu>();
			sortie.root_id = SceneSortieMenu.SORTIE_ROOT_ID.HOME;

			_btnOn = false;
		}


		/**
		 * ボタンタップしたら他の部分はタップしてません(_ev_058)※ホールドアイコンによってP押し判定が発生した時用
		 */
		public void OnNoTapCheck(bool isPressed)
		{
			TapReaction btnTapReaction = this.GetComponent<TapReaction>();	// P呼び出しの場所を作るために、ボタンにもTAPリアクションを付けました

			// すでにバトルのボタンを押した場合、掴もうとしたときにPRESS状態にならないようにする
			if(_btnOn)
			{
				return;
			}

			btnTapReaction.SetPressCheck(isPressed);
		}

		/**
		 * ボタンをドラッグアウトしてたら、他の部分はタップしてません(_ev_058)※ドラッグアウトしてもOnpressが呼ばれる(Releaseが呼ばれない)問題対策
		 */
		public void OnNoGragOutCheck()
		{
			TapReaction btnTapReaction = this.GetComponent<TapReaction>();		// P呼び出しの場所を作るために、ボタンにもTAPリアクションを付けました

			// すでにバトルのボタンを押した場合、掴もうとしたときにPRESS状態にならないようにする
			if(_btnOn)
			{
				return;
			}

			btnTapReaction.SetDragOut();
		}
	}
}

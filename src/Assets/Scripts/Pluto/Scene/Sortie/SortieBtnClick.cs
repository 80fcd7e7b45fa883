/*
 * Runs the sortie menu's buttons. Each public click handler checks that no transition, earlier
 * press or modal mask blocks it, then plays a scale tween and a sound through SortieData and marks
 * the button busy. When the tween finishes, the matching End method points SceneSortieMenu.root_id
 * at the next screen, raises SortieData's refresh flags and clears the busy flag. Start must find
 * SortieData and SortieMain before any handler runs.
 */
using System;
using UnityEngine;

namespace Pluto.Sortie
{
	public class SortieBtnClick : MonoBehaviour
	{
		private SortieData _sortieData;
		private SceneSortieMenu _scene;
		/// <summary>
		/// Stays true from a click until its End method runs. It blocks a second click on this
		/// button in the meantime, and it makes an End call that no click started do nothing.
		/// </summary>
		private bool _btnOn = false;

		[SerializeField]
		private String	_seName;
		[SerializeField]
		private BoxCollider _frameCollider;			// フレームコライダー

		// Use this for initialization
		void Start()
		{
			// Both lookups go by GameObject name, so objects named SortieData and SortieMain
			// carrying these components must already exist when Start runs.
			_sortieData = GameObject.Find("SortieData").GetComponent<SortieData>();
			_scene = GameObject.Find("SortieMain").GetComponent<SceneSortieMenu>();
		}

		// ボタン押下
		void OnPress(bool isPressed)
		{
			// ボタンが離された
			if (isPressed == false)
			{
				// The frame collider is off while the button is held and back on when it is
				// released. It is null-checked because the field may be left empty in the
				// inspector.
				if(_frameCollider != null){
        			_frameCollider.enabled = true;
				}
			}
			else{
				if(_frameCollider != null){
					_frameCollider.enabled = false;
				}
			}

			return;
		}

		//!< 隊選択画面(受付フレーム)へボタンクリック
		public void PartySelBtnClick()
		{
			// 遷移中だったらボタン処理をしない
			if(_sortieData.ForeignGoFlag == true){
				return;
			}

			// 戦闘準備画面(親クラス)でボタンを押した
			if(_btnOn == true){
				return;
			}
			// モーダルダイアログ表示中はボタン押下無効
			if (_sortieData.GetMaskDisp()) return;

			// All guards have passed. The tween is rewound and played, and the End method is
			// hooked to its finish, so the screen change waits for the animation.
			TweenScale ts = _sortieData.SetBtnClickAnime(gameObject);

			ts.ResetToBeginning();
			ts.PlayForward();
			EventDelegate.Add(ts.onFinished, PartySelBtnClickEnd);

			_sortieData.SePlay(_seName);

			// Sets both the shared transition flag, which blocks the other guarded handlers, and
			// this button's own busy flag. Only _btnOn is cleared in this class.
			_sortieData.ForeignGoFlag = _btnOn = true;
		}

		//!< 隊選択画面(モンスターアイコン)へボタンクリック
		public void PartySelMonsterIconBtnClick()
		{
			// 遷移中だったらボタン処理をしない
			if(_sortieData.ForeignGoFlag == true){
				return;
			}

			// 戦闘準備画面(親クラス)でボタンを押した
			if(_btnOn == true){
				return;
			}
			// モーダルダイアログ表示中はボタン押下無効
			if (_sortieData.GetMaskDisp()) return;

			var tapReaction = transform.gameObject.GetComponent<TapReaction>();

			if(tapReaction != null){
				tapReaction.SetRelease();
			}

			// ボタン押下時のみ当たり判定のサイズ調整
			var boxCollider = gameObject.GetComponent<BoxCollider>();
			if (boxCollider != null) {
				var size = boxCollider.size;
				// The hit box grows to 100 by 100 local units only once a click is accepted, and
				// nothing here shrinks it back.
				size.x = 100;
				size.y = 100;
				boxCollider.size = size;
			}

			TweenScale ts = _sortieData.SetBtnClickAnime(transform.gameObject);

			ts.ResetToBeginning();
			ts.PlayForward();
			EventDelegate.Add(ts.onFinished, PartySelBtnClickEnd);

			_sortieData.SePlay(_seName);

			_sortieData.ForeignGoFlag = _btnOn = true;
		}

		//!< 戦闘準備終了
		void PartySelBtnClickEnd()
		{
			if(_btnOn == false){
				return;
			}

			_scene.root_id = SceneSortieMenu.SORTIE_ROOT_ID.PARTY_SEL;
			_sortieData.PartyStageInfoUpdateFlag = true;
			_sortieData.PartyScrollInfoUpdateFlag = true;
			_sortieData.PartyEnterBtnUpdateFlag = true;
			// Needs an OtherUserIconData on this GameObject. Its user data becomes the chosen
			// assistant, and the party id is the current mission's party number cast to int.
			_sortieData.SelectAssistant = GetComponent<OtherUserIconData>().OtherUserData;
			_sortieData.SelectPartyId = (int)Director.GameData.MissionInfo.PartyNo;
			_btnOn = false;
		}

		//!< 隊選択画面(メインへ)__No3010
		public void ForeignSelBtnClick()
		{
			// 戦闘準備画面(親クラス)でボタンを押した
			if(_btnOn == true){
				return;
			}

			// This handler neither checks nor sets ForeignGoFlag and skips the mask check, so only
			// _btnOn guards it.
			TweenScale ts = _sortieData.SetBtnClickAnime(gameObject);

			ts.ResetToBeginning();
			ts.PlayForward();
			EventDelegate.Add(ts.onFinished, ForeignSelBtnClickEnd);

			_sortieData.SePlay(_seName);

			_btnOn = true;
		}

		//!< 戦闘準備終了
		void ForeignSelBtnClickEnd()
		{
			if(_btnOn == false){
				return;
			}

			_scene.root_id = SceneSortieMenu.SORTIE_ROOT_ID.FOREIGN_SEL;
			_sortieData.ForeignUpdateFlag = true;
			_btnOn = false;
		}

		//!< 隊選択画面(戻る)
		public void ForeignSelBackBtnClick()
		{
			// 遷移中だったらボタン処理をしない
			if(_sortieData.ForeignGoFlag == true){
				return;
			}

			// 戦闘準備画面(親クラス)でボタンを押した
			if(_btnOn == true){
				return;
			}

			TweenScale ts = _sortieData.SetBtnClickAnime(gameObject);

			ts.ResetToBeginning();
			ts.PlayForward();
			EventDelegate.Add(ts.onFinished, ForeignSelBackBtnClickEnd);

			_sortieData.SePlay(_seName);

			_sortieData.ForeignGoFlag = _btnOn = true;
		}

		//!< 戦闘準備終了
		void ForeignSelBackBtnClickEnd()
		{
			if(_btnOn == false){
				return;
			}

			_scene.root_id = SceneSortieMenu.SORTIE_ROOT_ID.CHANGE_SCENE;
			// CHANGE_SCENE together with Director.PrevScene sends the menu back to the scene it
			// came from.
			_scene.ChangeSceneName = Director.PrevScene;
			_btnOn = false;
		}

		//!< 隊選択画面(詳細)
		public void PartyDetailsBtnClick()
		{
			// 戦闘準備画面(親クラス)でボタンを押した
			if(_btnOn == true){
				return;
			}


			// 助っ人の情報を持ってない
			if(GetComponent<OtherUserIconData>().MonsterData == null &&
			   GetComponent<OtherUserIconData>().OtherUserData == null){
				return;
			}

			TweenScale ts = _sortieData.SetBtnClickAnime(gameObject);

			ts.ResetToBeginning();
			ts.PlayForward();
			EventDelegate.Add(ts.onFinished, PartyDetailsBtnClickEnd);

			_sortieData.SePlay(_seName);

			_btnOn = true;
		}

		//!< 戦闘準備終了
		void PartyDetailsBtnClickEnd()
		{
			if(_btnOn == false){
				return;
			}

			SceneSortieMenu scene = GameObject.Find("SortieMain").GetComponent<SceneSortieMenu>();

			_sortieData.DetaileMonsterIconObj = null;
			scene.root_id = SceneSortieMenu.SORTIE_ROOT_ID.DETAILS;

			if(GetComponent<OtherUserIconData>().MonsterData == null){
				_sortieData.SelectMonster = null;
			}
			else{
				// If the icon has no monster data, SelectMonster becomes null, so the details
				// screen may show a user-only icon.
				_sortieData.SelectMonster = GetComponent<OtherUserIconData>().MonsterData;
			}
			_sortieData.DetailsBaseUpdateFlag = true;
			_btnOn = false;
		}
	}
}

/*
 * Turns taps on monster-box menu buttons into screen changes by writing to one shared
 * SceneMonsterBox. Each public handler sets root_id to the next screen and fills selection fields
 * from this button's MonsterIconData, such as party id, slot, chosen monster and selected-monster
 * lists. It then raises update flags for the screens to act on. Start must run before any handler,
 * because it resolves _monsterData (from the Inspector or an object named MonsterBox) and copies
 * it into _scene, so both fields name one object. Most handlers share one sequence: return early
 * during the tutorial (some), while _btnOn is held, or while root_id is MONSTER_DETAILS; then play
 * the click animation and sound, set _btnOn, apply the change and clear _btnOn. The two press
 * callbacks at the end forward touch state to TapReaction unless the tutorial or skill-up gating
 * stops them.
 */
using Pluto.Model;
using UnityEngine;

namespace Pluto.Menu
{
	/// <summary>モンスターメニュー画面のボタンクリック処理</summary>
	public class MonsterMenuBtnClick : MonoBehaviour
	{
		/// <summary>モンスターアイコンデータコンポーネント</summary>
		[SerializeField]
		private MonsterIconData _iconData;

		/// <summary>モンスタータップリアクションコンポーネント</summary>
		[SerializeField]
		private TapReaction _tapReaction;

		/// <summary>ナビアイコンオブジェクト(ナビアイコン回転用)</summary>
		[SerializeField]
		private GameObject _naviIconObj;

		/// <summary>タップ音</summary>
		[SerializeField]
		private string _seName = string.Empty;

		/// <summary>モンスターの情報</summary>
		private SceneMonsterBox _monsterData;

		/// <summary>モンスターのシーン情報</summary>
		private SceneMonsterBox _scene;

		/// <summary>ボタン処理中かどうかのフラグ</summary>
		private bool _btnOn;

		/// <summary>モンスター情報のプロパティ</summary>
		public SceneMonsterBox MonsterData
		{
			get
			{
				return _monsterData;
			}

			set
			{
				// Start copies whatever is here into _scene, so a value assigned after Start
				// changes _monsterData only and the two fields then name different objects.
				_monsterData = value;
			}
		}

		/// <summary>ボタンの状態を変更</summary>
		/// <param name="isOn">ボタンを処理中にするときのフラグ変数</param>
		public void SetBtnOnOrOff(bool isOn)
		{
			// Lets other code hold the press lock: while it is true, handlers that check _btnOn
			// return at once and the two press callbacks stop forwarding to TapReaction. It is
			// also the only way ReturnEvolveConfirmBtnClick proceeds for a monster whose
			// EvolutionCoin is zero or less.
			_btnOn = isOn;
		}

		/// <summary>スタート関数</summary>
		private void Start()
		{
			// モンスター情報がなかったら
			if (_monsterData == null)
			{
				// MonsterBoxオブジェクトから取得する
				_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
			}

			// シーン情報としても保持する
			_scene = _monsterData;

			// アイコンデータ
			if (_iconData == null)
			{
				// Falls back to components on this same object when the Inspector fields are
				// empty; _iconData supplies PartyId, PartySlotId and BaseMonster to many handlers,
				// and _tapReaction is used by the press callbacks, so both components must exist
				// on buttons that reach those paths.
				_iconData = this.GetComponent<MonsterIconData>();
			}

			// ボタンタップ
			if (_tapReaction == null)
			{
				_tapReaction = this.GetComponent<TapReaction>();
			}
		}

        /// <summary> パーティー詳細ボタンの処理 </summary>
        public void PartyDetailsBtnClick()
        {
            // Tutorial gate placed before the animation and sound, so during the tutorial this
            // button gives no feedback at all.
            if (_monsterData.TutorialFlag)
                return;

            // A press that arrives while a handler or SetBtnOnOrOff holds _btnOn is dropped.
            if (this._btnOn)
                return;

            // Buttons do nothing while the monster details screen is up;
            // ReturnMonsterDetailsBtnClick is the handler here that puts root_id in that state.
            if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
                return;

    		// ボタンクリックアニメ
    		_monsterData.SetBtnClickAnime(this.gameObject, true);

    		// クリック効果音
    		_monsterData.SePlay(_seName);

    		// ボタンをオフ
    		this._btnOn = true;

    		if (!_btnOn)
    			return;

            // Opens party details and clears PartyChangeFlag, which the take-off, change and
            // change-confirm handlers set after editing the team, so opening details this way
            // starts with no change mark.
            _scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.PARTY_DETAILS;
            _monsterData.PartyChangeFlag = false;

            // Releases the press lock so the next tap is accepted.
            _btnOn = false;
        }

        /// <summary> パーティーメンバー画面へ戻るボタン `Button_Back` </summary>
		public void PartyDetailsMemberBackBtnClick()
		{
			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

            // Same destination as PartyDetailsBtnClick but without the tutorial gate, and
            // PartyChangeFlag is left as it is, so a change mark from an earlier team edit
            // survives the return.
            _scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.PARTY_DETAILS;

			_btnOn = false;
		}

        /// <summary> 新着モンスターパーティ詳細ボタンの処理 </summary>
		public void PartyNewFlagDetailsBtnClick()
		{
			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Same result as PartyDetailsBtnClick, without the tutorial gate.
			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.PARTY_DETAILS;
			_monsterData.PartyChangeFlag = false;

            _btnOn = false;
        }

        /// <summary> モンスターメニューからのパーティー詳細ボタンの処理 </summary>
		public void PartyMonsterMenuDetailsBtnClick()
		{
			if (_monsterData.TutorialFlag)
				return;

			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Records the party this icon belongs to and asks for a party redraw, so the details
			// screen shows the tapped party rather than the previously selected one.
			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.PARTY_DETAILS;
			_monsterData.SelectPartyId = _iconData.PartyId;
			_monsterData.PartyUpdateFlag = true;

            _btnOn = false;
        }

        /// <summary> モンスターメニュー画面へ戻るボタン </summary>
		public void ReturnMonsterMenuBtnClick()
		{
			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Back to the monster menu: asks for a menu refresh, a re-sort and a promotion
			// refresh, and clears SortIllustratedFlag; the other two menu-return handlers write
			// the same four values.
			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_MENU;
			_monsterData.MonsterMenuUpdateFlag = true;
			_monsterData.SortUpdateFlag = true;
            _monsterData.SortIllustratedFlag = false;
            _monsterData.PromotionUpdateFlag = true;

            _btnOn = false;
        }

        /// <summary> モンスターメニュー画面へ戻るボタン　新着フラグあり </summary>
		public void ReturnNewFlagMonsterMenuBtnClick()
		{
			if (_monsterData.TutorialFlag)
				return;

			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Identical to ReturnMonsterMenuBtnClick apart from the tutorial gate above.
			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_MENU;
			_monsterData.MonsterMenuUpdateFlag = true;
			_monsterData.SortUpdateFlag = true;
            _monsterData.SortIllustratedFlag = false;
            _monsterData.PromotionUpdateFlag = true;

            _btnOn = false;
        }

        /// <summary> モンスターメニュー画面へ戻るボタン Button_Enter</summary>
		public void ReturnMonsterMenuEnterBtnClick()
        {
            if (this._btnOn)
                return;

            if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
                return;

            // ボタンクリックアニメ
            _monsterData.SetBtnClickAnime(this.gameObject, true);

            // クリック効果音
            _monsterData.SePlay(_seName);

            // ボタンをオフ
            this._btnOn = true;

            if (!_btnOn)
                return;

            {
                // Cost check before leaving. For each of the three parties (ids 0 to 2), the costs
                // of up to five members are summed into a long, and empty slots (null) add
                // nothing. The first party whose sum exceeds the player's Cost from gv stops the
                // method with the WarningCostOver dialog, and root_id stays unchanged. Example:
                // members costing 10, 12 and 8 sum to 30, so a player Cost of 25 stops here, while
                // a Cost of 30 passes because the test is strictly greater.
                for (var partyID = 0; partyID < 3; ++partyID) {
                    var partyCost = 0L;
                    for (var i = 0; i < 5; ++i) {
                        var monster = Director.GameData.GetTeamMonsterAt(partyID, i);
                        if (monster != null) partyCost += monster.Cost;
                    }
                    if (partyCost > UniqueComponent<gv>.Instance.My.Cost) {
                        // The lock must be cleared on this early exit, otherwise every later tap
                        // on this button would be ignored.
                        _btnOn = false;
                        _monsterData.SetMaskDisp(false);
                        _scene.WarningDisp(true, "WarningCostOver");
                        return;
                    }
                }
            }

            // Reached only when all three parties fit; the flags match ReturnMonsterMenuBtnClick,
            // with root_id written last.
            _monsterData.MonsterMenuUpdateFlag = true;
            _monsterData.SortUpdateFlag = true;
            _monsterData.SortIllustratedFlag = false;
            _monsterData.PromotionUpdateFlag = true;
            _scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_MENU;

            _btnOn = false;
        }

        /// <summary> メンバー選択ボタンの処理 </summary>
		public void ReturnMemberSelBtnClick()
		{
			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Opens member selection for the slot this icon stands for. SelectMonster is the
			// monster currently in the slot, and SelectPartyId with SelectPartySlotId says where a
			// pick will go. All of these and SortPlace PartySel are written before SortMonsters
			// runs, so the sort sees the new mode.
			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.MEMBER_SEL;
			_monsterData.SortPlace = SceneMonsterBox.SortPlaceMode.PartySel;
			_monsterData.SelectMonster = _iconData.BaseMonster;
			_monsterData.SelectPartyId = _iconData.PartyId;
			_monsterData.SelectPartySlotId = _iconData.PartySlotId;
			_monsterData.PartyMemberUpdateFlag = true;
			_monsterData.MonsterBaseIconResetFlag = true;
			_monsterData.SortUpdateFlag = true;
			_monsterData.SortMonsters();

			_btnOn = false;
		}

		/// <summary> メンバー選択トップに戻るボタン </summary>
		public void ReturnMemberSelToTopBtnClick()
		{
			if (_monsterData.TutorialFlag)
				return;

			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Same destination and values as ReturnMemberSelBtnClick, plus PartyUpdateFlag, behind
			// a tutorial gate.
			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.MEMBER_SEL;
			_monsterData.SelectPartyId = _iconData.PartyId;
			_monsterData.SortPlace = SceneMonsterBox.SortPlaceMode.PartySel;
			_monsterData.PartyUpdateFlag = true;
			_monsterData.SelectMonster = _iconData.BaseMonster;
			_monsterData.SelectPartyId = _iconData.PartyId;
			_monsterData.SelectPartySlotId = _iconData.PartySlotId;
			_monsterData.MonsterBaseIconResetFlag = true;
			_monsterData.PartyMemberUpdateFlag = true;
			_monsterData.SortUpdateFlag = true;
			_monsterData.SortMonsters();

			_btnOn = false;
		}

        /// <summary> メンバー追加ボタンの処理 </summary>
		public void ReturnMemberAddBtnClick()
		{
			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Member add: SelectMonster is null for an empty target slot, and
			// ReturnMemberChangeBtnClick reads that null to place the pick directly instead of
			// going to the replace confirmation.
			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.MEMBER_SEL;
			_monsterData.SortPlace = SceneMonsterBox.SortPlaceMode.PartySel;
			_monsterData.SelectMonster = null;
			_monsterData.SelectPartyId = _iconData.PartyId;
			_monsterData.SelectPartySlotId = _iconData.PartySlotId;
			_monsterData.MonsterBaseIconResetFlag = true;
			_monsterData.PartyMemberUpdateFlag = true;
			_monsterData.SortUpdateFlag = true;
			_monsterData.SortMonsters();

			_btnOn = false;
		}

		/// <summary> モンスター外すボタンの処理 </summary>
		public void PartyMemberTakeoffBtnClick()
		{
			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Removes the member at the slot recorded earlier by a member-select handler by
			// writing null into the team, then returns to party details with redraw and change
			// marks set.
			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.PARTY_DETAILS;
			Director.GameData.SetTeamMonsterAt(_monsterData.SelectPartyId, _monsterData.SelectPartySlotId, null);
			_monsterData.PartyUpdateFlag = true;
			_monsterData.PartyChangeFlag = true;

			_btnOn = false;
		}

		/// <summary> モンスター変更ボタンの処理 </summary>
		public void ReturnMemberChangeBtnClick()
		{
			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// The tapped list icon's monster becomes the candidate; its Id is read just below, so
			// this icon must carry a BaseMonster.
			_monsterData.ChangeMonster = _iconData.BaseMonster;

			// PartyUseMonster(candidate id, selected party) picks the branch. When it returns
			// true, an empty target slot (SelectMonster null) is filled at once, and a filled slot
			// leads to the MEMBER_CHANGE screen, where PartyMemberChangeEnterBtnClick commits and
			// PartyMemberChangeCancelBtnClick backs out.
			if (_monsterData.PartyUseMonster(_monsterData.ChangeMonster.Id, _monsterData.SelectPartyId))
			{
				if (_monsterData.SelectMonster == null)
				{
					_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.PARTY_DETAILS;
					Director.GameData.SetTeamMonsterAt(_monsterData.SelectPartyId, _monsterData.SelectPartySlotId, _monsterData.ChangeMonster);
					_monsterData.PartyUpdateFlag = true;
					_monsterData.PartyChangeFlag = true;
				}
				else
				{
					_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.MEMBER_CHANGE;
					_monsterData.PartyChangeUpdateFlag = true;
				}
			}
			else if (_monsterData.SelectMonster != null && _monsterData.SelectMonster.Id != _monsterData.ChangeMonster.Id)
			{
				_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.PARTY_DETAILS;
				Director.GameData.SetTeamMonsterAt(_monsterData.SelectPartyId, _monsterData.GetPartyUseMonsterSlotNo(_monsterData.ChangeMonster.Id, _monsterData.SelectPartyId), _monsterData.SelectMonster);
				Director.GameData.SetTeamMonsterAt(_monsterData.SelectPartyId, _monsterData.SelectPartySlotId, _monsterData.ChangeMonster);
				_monsterData.PartyUpdateFlag = true;
				_monsterData.PartyChangeFlag = true;
			}
			else
			{
				// Remaining cases (the slot is empty, or it already holds the candidate) only hide
				// the mask; team and screen stay as they are.
				_monsterData.SetMaskDisp(false);
			}

			_btnOn = false;
		}

		/// <summary> モンスター交代実行ボタンの処理 </summary>
		public void PartyMemberChangeEnterBtnClick()
		{
			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Commits the replacement chosen in ReturnMemberChangeBtnClick: ChangeMonster
			// overwrites the selected slot, then party details opens with redraw and change marks.
			Director.GameData.SetTeamMonsterAt(_monsterData.SelectPartyId, _monsterData.SelectPartySlotId, _monsterData.ChangeMonster);
			_monsterData.PartyUpdateFlag = true;

			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.PARTY_DETAILS;
			_monsterData.PartyChangeFlag = true;

			_btnOn = false;
		}

		/// <summary> モンスター交代キャンセルボタンの処理 </summary>
		public void PartyMemberChangeCancelBtnClick()
		{
			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Backs out of the replacement to member selection without touching the team;
			// ChangeMonster keeps its value until the next pick.
			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.MEMBER_SEL;
			_monsterData.SortPlace = SceneMonsterBox.SortPlaceMode.PartySel;

			_btnOn = false;
		}

		/// <summary> モンスター強化選択ボタンの処理 </summary>
		public void ReturnPowerUpSelBtnClick()
		{
			if (_monsterData.TutorialFlag)
				return;

			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Enters power-up base selection from a clean state. The chosen base, SelectMonsters,
			// its icon objects in SelectNumObj and the snapshot SelectMonstersDummy are all
			// emptied, and NeedCoinNum is set to zero before the PowerUpBase sort runs.
			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.POWERUP_SEL;
			_monsterData.SortPlace = SceneMonsterBox.SortPlaceMode.PowerUpBase;
			_monsterData.SelectMonster = null;
			_monsterData.SelectMonsters.Clear();
			_monsterData.SelectNumObj.Clear();
			_monsterData.SelectMonstersDummy.Clear();
			_monsterData.MonsterBaseIconResetFlag = true;
			_monsterData.NeedCoinNum = 0;
			_monsterData.PartyMemberUpdateFlag = true;
			_monsterData.SortUpdateFlag = true;
			_monsterData.SortMonsters();

			_btnOn = false;
		}

		/// <summary> モンスター強化選択画面へ戻るボタン </summary>
		public void ReturnPowerUpSelCancelBtnClick()
		{
			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Same reset as ReturnPowerUpSelBtnClick but without the icon reset, party refresh,
			// sort flag or SortMonsters call, so the list keeps its current order.
			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.POWERUP_SEL;
			_monsterData.SortPlace = SceneMonsterBox.SortPlaceMode.PowerUpBase;
			_monsterData.SelectMonster = null;
			_monsterData.SelectMonsters.Clear();
			_monsterData.SelectNumObj.Clear();
			_monsterData.SelectMonstersDummy.Clear();
			_monsterData.NeedCoinNum = 0;

			_btnOn = false;
		}

		/// <summary> モンスター強化画面へ戻るボタン </summary>
		public void ReturnPowerUpConBackBtnClick()
		{
            // While a warning dialog object exists this button is ignored, before the lock or any
            // animation.
            if (_scene.WarningObj != null)
                return;

			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Back to base selection, discarding the whole power-up setup: snapshot, icon marks,
			// totals and selection.
			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.POWERUP_SEL;
			_monsterData.SortPlace = SceneMonsterBox.SortPlaceMode.PowerUpBase;
			// モンスター強化素材選択予定リストを初期化
			_monsterData.SelectMonstersDummy.Clear();

			// 全部の素材ボタンを初期化
			var scene = _monsterData.GetComponent<MonsterBoxCommon>();
			// 選択モンスター画像を元に戻す
			foreach (var data in _monsterData.SelectNumObj)
			{
				// Each selected icon gets its default look back and is unlinked by TargetListId
				// -1. This loop must run before SelectNumObj is emptied below, otherwise no icon
				// would be restored.
				scene.MonsterIconSetDefault(data);
				var improveIconData = data.GetComponent<PowerUpMatSelSetIcon>();
				improveIconData.TargetListId = -1;
			}

			_monsterData.NeedCoinNum = 0;
			// GetAtkUp, GetHpUp, GetExpNum, GetAtkAdd and GetHpAdd are zeroed together with the
			// coin cost, so the next selection starts from nothing.
			_monsterData.GetAtkUp = _monsterData.GetHpUp = _monsterData.GetExpNum = 0;
			_monsterData.GetAtkAdd = _monsterData.GetHpAdd = 0;
			_monsterData.SelectMonsters.Clear();
			_monsterData.SelectNumObj.Clear();
			_monsterData.SelectMonster = null;
			_monsterData.SortUpdateFlag = true;
			_monsterData.PartyMemberUpdateFlag = true;
			_monsterData.SortMonsters();

			_btnOn = false;
		}

		/// <summary> モンスター強化選択決定ボタンの処理 </summary>
		public void ReturnPowerUpSelConfirmBtnClick()
		{
			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Makes the tapped icon's monster the power-up base and asks for the confirmation
			// icons to be redrawn.
			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.POWERUP_SELCONFIRM;
			_monsterData.SelectMonster = _iconData.BaseMonster;
			_monsterData.IconConfUpdateFlag = true;

			_btnOn = false;
		}

		/// <summary> モンスター強化確定ボタンの処理 </summary>
		public void ReturnPowerUpConfirmBtnClick()
		{
			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Moves to the power-up confirmation screen with materials, icons and the enter button
			// flagged for redraw; no selection is reset.
			_monsterData.MonsterMatUpdateFlag = true;
			_monsterData.IconUpdateFlag = true;
			_monsterData.EnterBtnUpdateFlag = true;

			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.POWERUP_CONFIRM;

			_btnOn = false;
		}

		/// <summary> モンスター強化素材画面へ進むボタンの処理 </summary>
		public void ReturnPowerUpMatSelEnterBtnClick()
		{
			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Commits the material choices. SelectMonstersDummy is refilled from the current
			// SelectMonsters, so a later ReturnPowerUpMatSelBackBtnClick restores this set. The
			// entries are added one by one, so both lists hold the same monster references but
			// remain separate lists.
			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.POWERUP_CONFIRM;
			// モンスター強化素材選択予定リストを初期化
			_monsterData.SelectMonstersDummy.Clear();
			// 選択予定モンスターをダミーリストに追加
			foreach (var data in _monsterData.SelectMonsters)
				_monsterData.SelectMonstersDummy.Add(data);
			_monsterData.MonsterMatUpdateFlag = true;
			_monsterData.EnterBtnUpdateFlag = true;
			_monsterData.IconUpdateFlag = true;

			_btnOn = false;
		}

		/// <summary> モンスター強化素材画面へ戻るボタンの処理 </summary>
		public void ReturnPowerUpMatSelBackBtnClick()
        {
            if (this._btnOn)
                return;

            if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
                return;

            // ボタンクリックアニメ
            _monsterData.SetBtnClickAnime(this.gameObject, true);

            // クリック効果音
            _monsterData.SePlay(_seName);

            // ボタンをオフ
            this._btnOn = true;

            if (!_btnOn)
                return;

            // Backs out of material selection. SelectMonsters is rebuilt from SelectMonstersDummy,
            // the snapshot taken when material selection was entered or last confirmed, so picks
            // made since then are dropped. Example: with snapshot {A, B}, adding C and pressing
            // back leaves SelectMonsters as {A, B}. SelectNumObj is emptied and NeedCoinNum is set
            // to zero here.
            _scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.POWERUP_CONFIRM;
            _monsterData.MonsterMatUpdateFlag = true;

            _monsterData.SelectMonsters.Clear();
            _monsterData.SelectNumObj.Clear();
            _monsterData.NeedCoinNum = 0;
            foreach (var data in _monsterData.SelectMonstersDummy)
                _monsterData.SelectMonsters.Add(data);
			_monsterData.MonsterMatUpdateFlag = true;
			_monsterData.EnterBtnUpdateFlag = true;
			_monsterData.IconUpdateFlag = true;

			_btnOn = false;
		}

		/// <summary> モンスター強化素材選択画面へ進むボタンの処理 </summary>
		public void ReturnPowerUpMatSelBtnClick()
		{
			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// モンスター強化素材選択予定リストを初期化
			_monsterData.SelectMonstersDummy.Clear();
			// 選択予定モンスターをダミーリストに追加
			foreach (var data in _monsterData.SelectMonsters)
				_monsterData.SelectMonstersDummy.Add(data);
			// The snapshot refreshed just above is what the material back button restores; the
			// flags ask for material panel, selection and icon resets before the PowerUpMat sort.
			_monsterData.PowerUpMatUpdateFlag = true;
			_monsterData.PowerUpMatSelUpdateFlag = true;
			_monsterData.MonsterMatIconResetFlag = true;

			_monsterData.SortUpdateFlag = true;

			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.POWERUP_MATSEL;
			_monsterData.SortPlace = SceneMonsterBox.SortPlaceMode.PowerUpMat;
			_monsterData.SortMonsters();

			_btnOn = false;
		}

		/// <summary> モンスター強化結果ボタンの処理 </summary>
		public void ReturnPowerUpResultBtnClick()
		{
			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// Only result buttons with a navigation icon assigned stop it, and that object must
			// carry NaviIconCreate.
			if (_naviIconObj != null)
			{
				NaviIconCreate naviIcon = _naviIconObj.GetComponent<NaviIconCreate>();
				naviIcon.SetNaviIconEnd();
			}

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Rarity gate before the power-up runs: the first selected monster with Rarity 3 or
			// more stops the flow with the WarningPowerUpRare dialog and a rare-icon redraw.
			// Example: rarities 1, 2, 4 stop at the third entry, while 1, 2, 2 go on to
			// POWERUP_DIRECT with PowerUpResultFlag set.
			if (_monsterData.SelectMonsters.Count > 0)
			{
				foreach (var data in _monsterData.SelectMonsters)
				{
					if (data.Rarity >= 3)
					{
						// The lock is released before this early return so later taps are
						// accepted.
						_btnOn = false;
						_monsterData.RareIconUpdateFlag = true;
						_scene.WarningDisp(true, "WarningPowerUpRare");
						return;
					}
				}

				_monsterData.PowerUpResultFlag = true;
				_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.POWERUP_DIRECT;
			}
			else
			{
				// An empty selection shows WarningNoMonster instead and leaves root_id unchanged.
				_monsterData.SetMaskDisp(false);
				_scene.WarningDisp(true, "WarningNoMonster");
			}

			_btnOn = false;
		}

		/// <summary> モンスター進化選択ボタンの処理 </summary>
		public void ReturnEvolveBaseSelBtnClick()
		{
			if (_monsterData.TutorialFlag)
				return;

			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Enters evolution base selection with no base chosen, refreshing marks and icons and
			// re-sorting in EvolveBase mode.
			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.EVOLVE_BASESEL;
			_monsterData.SortPlace = SceneMonsterBox.SortPlaceMode.EvolveBase;
			_monsterData.SelectMonster = null;
			_monsterData.SortUpdateFlag = true;
			_monsterData.PartyMemberUpdateFlag = true;
			_monsterData.MonsterBaseIconResetFlag = true;
			_monsterData.SortMonsters();

			_btnOn = false;
		}

		/// <summary> モンスター進化選択戻るボタンの処理 </summary>
		public void ReturnEvolveBaseSelCancelBtnClick()
		{
			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Back to evolution base selection without re-sorting; only the chosen base is
			// dropped.
			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.EVOLVE_BASESEL;
			_monsterData.SortPlace = SceneMonsterBox.SortPlaceMode.EvolveBase;
			_monsterData.SelectMonster = null;

			_btnOn = false;
		}

		/// <summary> 進化確認ボタンの処理 </summary>
		public void ReturnEvolveConfirmBtnClick()
		{
			// BaseMonster is read before any guard, so this icon must carry a monster.
			var monster = _iconData.BaseMonster;
			// Animation, sound, lock and the details-screen check apply only when EvolutionCoin is
			// above zero. For other monsters nothing plays, and the transition below happens only
			// if _btnOn was already true (as SetBtnOnOrOff(true) leaves it); the method then
			// clears it.
			if (monster.EvolutionCoin > 0) { // 進化コインが必要なモンスターのみ
				if (_btnOn) return;
				if (_scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS) return;
				// ボタンクリックアニメ
				_monsterData.SetBtnClickAnime(this.gameObject, true);
				// クリック効果音
				_monsterData.SePlay(_seName);
				// ボタンをオフ
				_btnOn = true;
			}

			if (!_btnOn) return;

			// Opens the evolution confirmation for this monster with the after-evolution view,
			// icons and enter button flagged for redraw.
			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.EVOLVE_CONFIRM;
			_monsterData.SelectMonster = monster;
			_monsterData.EvolveAfterUpdateFlag = true;
			_monsterData.EvolveIconUpdateFlag = true;
			_monsterData.EnterBtnUpdateFlag = true;

			_btnOn = false;
		}

		/// <summary> モンスター進化結果ボタンの処理 </summary>
		public void ReturnEvolveResultBtnClick()
		{
			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			if (_naviIconObj != null)
			{
				NaviIconCreate naviIcon = _naviIconObj.GetComponent<NaviIconCreate>();
				naviIcon.SetNaviIconEnd();
			}

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Starts the evolution result; PowerUpResultFlag is the same flag the power-up and
			// skill-up result paths raise.
			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.EVOLVE_DIRECT;
			_monsterData.PowerUpResultFlag = true;

			_btnOn = false;
		}

		/// <summary> モンスター売却決定ボタン処理 </summary>
		public void ReturnSellMonsterEnterBtnClick()
		{
			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Selling never changes root_id here. With at least one selected monster a
			// confirmation dialog opens: WarningSellRare if any has Rarity 3 or more, otherwise
			// WarningSell, with RareIconUpdateFlag set in both. An empty selection only hides the
			// mask. There is no common release at the end, so each branch clears the lock itself.
			if (_monsterData.SelectMonsters.Count > 0) {
				foreach (var mon in _monsterData.SelectMonsters) {
					if (mon.Rarity >= 3) {
						_btnOn = false;
						_monsterData.RareIconUpdateFlag = true;
						_scene.WarningDisp(true, "WarningSellRare");
						return;
					}
				}
				_btnOn = false;
				_monsterData.RareIconUpdateFlag = true;
				_scene.WarningDisp(true, "WarningSell");
			} else {
				_btnOn = false;
				_monsterData.SetMaskDisp(false);
			}
		}

		/// <summary> モンスター売却ボタンの処理 </summary>
		public void ReturnSellMonsterBtnClick()
		{
			if (_monsterData.TutorialFlag)
				return;

			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Enters the sell list with SellCoinNum and SellGeaNum at zero and an empty selection,
			// then sorts in Sell mode.
			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.SELL_MONSTER;
			_monsterData.SortPlace = SceneMonsterBox.SortPlaceMode.Sell;
			_monsterData.SellCoinNum = 0;
			_monsterData.SellGeaNum = 0;
			_monsterData.SelectMonster = null;
			_monsterData.SelectMonsters.Clear();
			_monsterData.SelectNumObj.Clear();
			_monsterData.PartyMemberUpdateFlag = true;
			_monsterData.MonsterBaseIconResetFlag = true;
			_monsterData.SortUpdateFlag = true;
			_monsterData.SortMonsters();

			_btnOn = false;
		}

		/// <summary> モンスター進化に必要なアイテムボックスボタンの処理 </summary>
		public void ReturnEvolveItemBoxBtnClick()
		{
			if (_monsterData.TutorialFlag)
				return;

			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Opens the evolution item box with EvolveItemUpdateFlag cleared and
			// EvolveIconUpdateFlag raised.
			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.EVOLVE_ITEMBOX;
			_monsterData.EvolveItemUpdateFlag = false;
			_monsterData.EvolveIconUpdateFlag = true;

			_btnOn = false;
		}

		/// <summary> モンスター一覧ボタンの処理 </summary>
		public void ReturnMonsterListBtnClick()
		{
			if (_monsterData.TutorialFlag)
				return;

			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Opens the monster list, refreshing party marks and icons before the MonsterList
			// sort.
			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_LIST;
			_monsterData.SortPlace = SceneMonsterBox.SortPlaceMode.MonsterList;
			_monsterData.PartyMemberUpdateFlag = true;
			_monsterData.MonsterBaseIconResetFlag = true;
			_monsterData.SortUpdateFlag = true;
			_monsterData.SortMonsters();

			_btnOn = false;
		}

		/// <summary> スキルアップベース選択ボタンの処理 </summary>
		public void ReturnSkillUpBaseSelBtnClick()
		{
			// Gated by SkillUpOpenFlag rather than the tutorial flag; while skill-up is closed the
			// button does nothing, matching the SkillUpButton case in the press callbacks.
			if (!_monsterData.SkillUpOpenFlag)
				return;

			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Enters skill-up base selection with the whole selection state cleared, like
			// ReturnPowerUpSelBtnClick but in SkillUpBase mode.
			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.SKILLUP_BASESEL;
			_monsterData.SortPlace = SceneMonsterBox.SortPlaceMode.SkillUpBase;
			_monsterData.PartyMemberUpdateFlag = true;
			_monsterData.MonsterBaseIconResetFlag = true;

			_monsterData.SelectMonster = null;
			_monsterData.SelectMonsters.Clear();
			_monsterData.SelectNumObj.Clear();
			_monsterData.SelectMonstersDummy.Clear();
			_monsterData.NeedCoinNum = 0;
			_monsterData.SortUpdateFlag = true;
			_monsterData.SortMonsters();

			_btnOn = false;
		}

		/// <summary> スキルアップ確認画面から戻るボタンの処理 </summary>
		public void ReturnSkillUpConBackBtnClick()
		{
			if (_monsterData.TutorialFlag)
				return;

			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Back to skill-up base selection. The selection lists, coin cost and attack and HP
			// totals are reset, but GetExpNum is left as is and no sort runs.
			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.SKILLUP_BASESEL;
			_monsterData.SortPlace = SceneMonsterBox.SortPlaceMode.SkillUpBase;

			_monsterData.SelectMonster = null;
			_monsterData.SelectMonsters.Clear();
			_monsterData.SelectNumObj.Clear();
			_monsterData.SelectMonstersDummy.Clear();
			_monsterData.NeedCoinNum = 0;
			_monsterData.GetAtkUp = _monsterData.GetHpUp = 0;
			_monsterData.GetAtkAdd = _monsterData.GetHpAdd = 0;

			_btnOn = false;
		}

		/// <summary> スキルアップ確定ボタンの処理 </summary>
		public void ReturnSkillUpConfirmBtnClick()
		{
			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// During the tutorial this button is ignored only while TapReaction has a
			// NoTapSignalObj; without one it works. The check follows the lock and screen checks
			// and comes before the animation.
			if (_monsterData.TutorialFlag && _tapReaction.NoTapSignalObj != null)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Makes the tapped icon's monster the skill-up base and flags material panels,
			// selection, enter button and confirmation icons for redraw.
			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.SKILLUP_CONFIRM;
			_monsterData.SelectMonster = _iconData.BaseMonster;
			_monsterData.PowerUpMatUpdateFlag = true;
			_monsterData.MonsterMatUpdateFlag = true;
			_monsterData.PowerUpMatSelUpdateFlag = true;
			_monsterData.EnterBtnUpdateFlag = true;
			_monsterData.IconConfUpdateFlag = true;

			_btnOn = false;
		}

		/// <summary> スキルアップ素材選択ボタンの処理 </summary>
		public void ReturnSkillUpMatSelBtnClick()
		{
			if (_monsterData.TutorialFlag)
				return;

			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Skill-up material selection uses the same snapshot rule as power-up:
			// SelectMonstersDummy is refilled from SelectMonsters on entry so the back button can
			// restore it.
			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.SKILLUP_MATSEL;
			_monsterData.SortPlace = SceneMonsterBox.SortPlaceMode.SkillUpMat;
			_monsterData.SelectMonstersDummy.Clear();
			foreach (var data in _monsterData.SelectMonsters)
				_monsterData.SelectMonstersDummy.Add(data);
			_monsterData.PowerUpMatUpdateFlag = true;
			_monsterData.PowerUpMatSelUpdateFlag = true;
			_monsterData.MonsterMatIconResetFlag = true;
			_monsterData.SortUpdateFlag = true;
			_monsterData.SortMonsters();

			_btnOn = false;
		}

		/// <summary> スキルアップ素材選択決定ボタンの処理 </summary>
		public void ReturnSkillUpMatSelEnterBtnClick()
		{
			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Confirms the skill-up materials by refreshing the snapshot from SelectMonsters, then
			// redraws the confirmation screen with SkillUpBaseUpdateFlag raised.
			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.SKILLUP_CONFIRM;
			_monsterData.SelectMonstersDummy.Clear();
			foreach (var data in _monsterData.SelectMonsters)
				_monsterData.SelectMonstersDummy.Add(data);
			_monsterData.MonsterMatUpdateFlag = true;
			_monsterData.SkillUpBaseUpdateFlag = true;
			_monsterData.EnterBtnUpdateFlag = true;
			_monsterData.IconConfUpdateFlag = true;

			_btnOn = false;
		}

		/// <summary> スキルアップ素材選択戻るボタンの処理 </summary>
		public void ReturnSkillUpMatSelBackBtnClick()
		{
			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Restores SelectMonsters from the snapshot and zeroes the coin, attack and HP totals,
			// dropping picks made since entry or the last confirmation.
			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.SKILLUP_CONFIRM;
			_monsterData.MonsterMatUpdateFlag = true;

			_monsterData.SelectMonsters.Clear();
			_monsterData.SelectNumObj.Clear();
			_monsterData.NeedCoinNum = 0;
			_monsterData.GetAtkUp = _monsterData.GetHpUp = 0;
			_monsterData.GetAtkAdd = _monsterData.GetHpAdd = 0;
			foreach (var data in _monsterData.SelectMonstersDummy)
				_monsterData.SelectMonsters.Add(data);
			_monsterData.MonsterMatUpdateFlag = true;
			_monsterData.EnterBtnUpdateFlag = true;
			_monsterData.IconConfUpdateFlag = true;

			_btnOn = false;
		}

		/// <summary> スキルアップ結果ボタンの処理 </summary>
		public void ReturnSkillUpResultBtnClick()
		{
			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			if (_naviIconObj != null)
			{
				NaviIconCreate naviIcon = _naviIconObj.GetComponent<NaviIconCreate>();
				naviIcon.SetNaviIconEnd();
			}

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Same rarity gate as the power-up result: Rarity 3 or more shows WarningSkillUpRare,
			// and an empty selection shows WarningNoMonster.
			if (_monsterData.SelectMonsters.Count > 0)
			{
				foreach (var data in _monsterData.SelectMonsters)
				{
					if (data.Rarity >= 3)
					{
						_btnOn = false;
						_monsterData.RareIconUpdateFlag = true;
						_scene.WarningDisp(true, "WarningSkillUpRare");
						return;
					}
				}

				// On success the skill-up result runs via SKILLUP_DIRECT and the shared
				// PowerUpResultFlag.
				_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.SKILLUP_DIRECT;
				_monsterData.PowerUpResultFlag = true;
			}
			else
			{
				_monsterData.SetMaskDisp(false);
				_scene.WarningDisp(true, "WarningNoMonster");
			}

			_btnOn = false;
		}

		/// <summary> 図鑑選択ボタンの処理 </summary>
		public void ReturnIllustratedSelBtnClick()
		{
			if (_monsterData.TutorialFlag)
				return;

			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// Only the screen id changes; no flags or lists are touched.
			_scene.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.ILLUSTRATED_SEL;

			_btnOn = false;
		}

		/// <summary> モンスター進化に必要なアイテムの入手場所ボタンの処理 </summary>
		public void ReturnEvolveGetIconBtnClick()
		{
			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			if (!_btnOn)
				return;

			// The lock is cleared first because this handler ends by opening the
			// EvolveGetItemDialog rather than changing screens. The item sprite name comes from
			// this object's UISprite and the material id from its GameObject name, so the button's
			// name and sprite must match the item it stands for.
			_btnOn = false;
			_monsterData.SetMaskDisp(false);
			_monsterData.SelectEvolveItemName = this.GetComponent<UISprite>().spriteName;
			_monsterData.EvolveGetItemUpdateFlag = true;
			_monsterData.EvolveGetItemId = _monsterData.GetItemMaterialId(this.gameObject.name);
			_scene.WarningDisp(true, "EvolveGetItemDialog");
		}

		/// <summary> モンスター詳細ボタンの処理 </summary>
		public void ReturnMonsterDetailsBtnClick()
		{
			if (this._btnOn)
				return;

			if (this._scene.root_id == SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS)
				return;

			// ボタンクリックアニメ
			_monsterData.SetBtnClickAnime(this.gameObject, true);

			// クリック効果音
			_monsterData.SePlay(_seName);

			// ボタンをオフ
			this._btnOn = true;

			// The details screen opens only when this icon holds a monster. root_id is written
			// through _monsterData, the same object as _scene after Start, and from then on the
			// MONSTER_DETAILS checks make the other handlers here ignore taps until root_id
			// changes.
			if (_iconData.BaseMonster != null)
			{
				if (!_btnOn)
					return;

				_monsterData.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.MONSTER_DETAILS;
				_monsterData.DetailsMonster = _iconData.BaseMonster;
				_monsterData.PowerUpResultFlag = true;

				_btnOn = false;
			}
		}

		/// <summary> 押下判定がかかったときのコールバック </summary>
		/// <param name="isPressed">押下判定フラグ</param>
		public void OnNoTapCheck(bool isPressed)
		{
			// In the tutorial, every button except the one named SkillUpButton re-enables all tap
			// reactions and skips press handling; SkillUpButton instead skips while
			// SkillUpOpenFlag is false. The name test is an exact string match, so renaming the
			// object changes which rule applies.
			if (_monsterData.TutorialFlag && this.gameObject.name != "SkillUpButton")
			{
				_tapReaction.SetAllEnable();
				return;
			}
			else if (!_monsterData.SkillUpOpenFlag && this.gameObject.name == "SkillUpButton")
			{
				_tapReaction.SetAllEnable();
				return;
			}

			if (_btnOn)
				return;

			// Outside those cases, the press state reaches TapReaction only when no handler holds
			// the lock.
			_tapReaction.SetPressCheck(isPressed);
		}

		/// <summary> ドラッグアウトしたときのコールバック </summary>
		public void OnNoGragOutCheck()
		{
			// Same gating as OnNoTapCheck, ending in a drag-out notice instead of a press update.
			if (_monsterData.TutorialFlag && this.gameObject.name != "SkillUpButton")
			{
				_tapReaction.SetAllEnable();
				return;
			}
			else if (!_monsterData.SkillUpOpenFlag && this.gameObject.name == "SkillUpButton")
			{
				_tapReaction.SetAllEnable();
				return;
			}

			if (_btnOn)
				return;

			_tapReaction.SetDragOut();
		}
	}
}

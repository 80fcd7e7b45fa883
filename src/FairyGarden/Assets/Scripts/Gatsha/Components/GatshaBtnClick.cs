/*
 * Handles taps on the gacha screen's buttons in two steps. Each public click handler first returns
 * early during a tutorial state or while a click is pending. It then asks Director.RequestEvent(1)
 * for permission, shows the mask, replays this button's TapReaction release tween, queues a
 * matching end handler on the tween's onFinished, plays the configured sound and marks the click
 * pending. When the tween finishes, the end handler changes SceneGatsha.root_id, or prices the
 * selected gacha against the player's gems, points or tickets and opens a confirm or shortage
 * dialog through WarningDisp, then clears the pending flag. OnNoTapCheck and OnNoGragOutCheck
 * forward press and drag-out events to TapReaction unless the tutorial or BtnOff disables this
 * button.
 */
using UnityEngine;
using Pluto;


namespace Pluto.Gatsha
{
	//####################################################################################################
	//! ボタンクリック
	//####################################################################################################
	public class GatshaBtnClick : MonoBehaviour
	{
		public GameObject				_gemShopObject;

		/// <summary>
		/// Cached in Start from the object named GatshaData. Several handlers also look the same
		/// name up again into a local gatshadata, so both come from GameObject.Find on that name.
		/// </summary>
		GatshaData		_gatshaData;
		/// <summary>
		/// Written from outside through BtnOff. When true, OnNoTapCheck and OnNoGragOutCheck call
		/// SetAllEnable instead of passing press or drag-out state on. The click handlers never
		/// read it.
		/// </summary>
		bool			_btnOff   = false;
		/// <summary>
		/// Pending-click flag, set true once a click has started its tween and cleared by the
		/// matching end handler. While it is true every click handler returns at once, so a second
		/// tap during the animation cannot start a second transition or dialog. End handlers return
		/// early while it is false, so a tween finish with no click pending does nothing.
		/// </summary>
		bool			_btnOn    = false;

		// クラス実装部
		//-------------------------------------------------------------------------------------
		[SerializeField]    string	_seName;



		//-------------------------------------------------------------------------------------
		//! btnOff値-get/set
		//-------------------------------------------------------------------------------------
		public bool BtnOff
		{
			get{ return _btnOff; }
			set{ _btnOff = value; }
		}

		//=====================================================================================
		// 初期実行処理
		//=====================================================================================
		void Start()
		{
			// GATSHAのコンポネント取得
			_gatshaData = GameObject.Find ("GatshaData").GetComponent<GatshaData> ();
		}

		//=====================================================================================
		// 「ガチャでもらえる」ボタンがクリックされた
		//=====================================================================================
		public void OnCatshaGetPossibleBtnClick()
		{
			// GetPossible and the gem shop button check Director's game-wide tutorial state. The
			// gacha tab and ten-pull buttons check GatshaData.TutorialFlag instead.
			if (Director.GameData.IsTutorial)
			{
				return;
			}

			// ブロック中なら処理しない
			if (_btnOn) {	return;	}

			// RequestEvent(1) is asked before anything visible changes. When it returns false the
			// click is dropped with no mask, tween, sound or flag change. Every click handler in
			// this class uses this same gate with the argument 1.
			if(!Director.RequestEvent (1)){ return; }
			// SetBtnClickAnime turns the mask on before returning the tween, so the screen is
			// blocked from the first frame of the animation until an end handler hides the mask or
			// changes the root screen.
			TweenScale tween = SetBtnClickAnime ();

			// 入力受け付け停止
			tween.ResetToBeginning ();
			// ResetToBeginning then PlayForward restarts the release scale from its first frame,
			// so onFinished fires only after a full run. When it fires, the end handler sets
			// root_id to GET_POSSIBLE and raises IconUpdateFlag; it does not hide the mask itself.
			tween.PlayForward ();

			// アニメーション終了時の処理
			EventDelegate.Add (tween.onFinished, CatshaGetPossibleBtnClickEnd);

			// SE再生
			_gatshaData.SePlay(_seName);

			// ボタンブロック中フラグON
			_btnOn = true;

		}
		//-------------------------------------------------------------------------------------
		//! Tween終了時の処理
		//-------------------------------------------------------------------------------------
		void CatshaGetPossibleBtnClickEnd()
		{
			// ボタンブロックしてなければ処理しない
			if (!_btnOn) {	return;	}

			// ガチャメインシーンのスクリプトを取得
			SceneGatsha	main		= GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();
			// GATSHAのコンポネント取得
			GatshaData	gatshadata	= GameObject.Find("GatshaData").GetComponent<GatshaData>();

			// ガチャでもらえる画面へ遷移
			main.root_id = SceneGatsha.GATSHA_ROOT_ID.GET_POSSIBLE;

			// アイコン更新フラグON
			gatshadata.IconUpdateFlag = true;

			// ボタンブロック中フラグOFF
			_btnOn = false;

		}

		//=====================================================================================
		// 「TOPに戻る」ボタンがクリックされた
		//=====================================================================================
		public void OnCatshaTopBackBtnClick()
		{
			// ブロック中なら処理しない
			if (_btnOn) {	return;	}

			// TopBack has no tutorial check, so it responds during the tutorial too, as long as no
			// click is pending and RequestEvent allows it.
			if(!Director.RequestEvent (1)){ return; }
			TweenScale tween = SetBtnClickAnime ();

			// 入力受け付け停止
			tween.ResetToBeginning ();
			// On finish, any root_now_id other than NONE sends the main scene to GATSHA_TOP,
			// including when it is already GATSHA_TOP. Only at NONE does the handler just hide the
			// mask and leave root_id alone.
			tween.PlayForward ();

			// アニメーション終了時の処理
			EventDelegate.Add (tween.onFinished, CatshaTopBackBtnClickEnd);

			// SE再生
			_gatshaData.SePlay(_seName);

			// ボタンブロック中フラグON
			_btnOn = true;
		}

		//-------------------------------------------------------------------------------------
		//! Tween終了時の処理
		//-------------------------------------------------------------------------------------
		void CatshaTopBackBtnClickEnd()
		{
			// ボタンブロックしてなければ処理しない
			if (!_btnOn) {	return;	}

			// ガチャメインシーンのスクリプトを取得
			SceneGatsha	main		= GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();

			// 直前の基幹シーンがGatshaTopなら
			if (main.root_now_id != SceneGatsha.GATSHA_ROOT_ID.NONE)
			{
				// TOPシーンへ遷移
				main.root_id = SceneGatsha.GATSHA_ROOT_ID.GATSHA_TOP;
			}
			else
			{
				// マスクを消す
				_gatshaData.SetMaskDisp (false);
			}

			// ボタンブロック中フラグOFF
			_btnOn = false;
		}

		//=====================================================================================
		// 「プレミアムガチャ」ボタンがクリックされた
		//=====================================================================================
		public void OnCatshaPremiumBtnClick()
		{
			// Tab buttons are blocked for the whole tutorial through GatshaData.TutorialFlag. This
			// is checked before the pending flag, so no state is touched.
			if( _gatshaData.TutorialFlag ) { return; }
			// ブロック中なら処理しない
			if (_btnOn) {	return;	}

			if(!Director.RequestEvent (1)){ return; }
			TweenScale tween = SetBtnClickAnime ();

			// 入力受け付け停止
			tween.ResetToBeginning ();
			// Unlike the navigation buttons, the tab id and UnderBtnUpdateFlag are written right
			// after the tween starts, not when it ends, so GatshaData already holds Premium while
			// the animation plays. The end handler only chooses between GATSHA_TOP and hiding the
			// mask, using the same NONE test as TopBack.
			tween.PlayForward ();

			// アニメーション終了時の処理
			EventDelegate.Add (tween.onFinished, CatshaPremiumBtnClickEnd);

			// GATSHAのコンポネント取得
			GatshaData gatshadata = GameObject.Find ("GatshaData").GetComponent<GatshaData> ();


			// フッタータブを指定
			gatshadata.UnderBtnId = GatshaData.UnderBtnIdType.Premium;

			// 再描画フラグをON
			gatshadata.UnderBtnUpdateFlag = true;

			// SE再生
			_gatshaData.SePlay(_seName);

			// ボタンブロック中フラグON
			_btnOn = true;
		}

		//-------------------------------------------------------------------------------------
		//! Tween終了時の処理
		//-------------------------------------------------------------------------------------
		void CatshaPremiumBtnClickEnd()
		{
			// ボタンブロックしてなければ処理しない
			if (!_btnOn) {	return;	}

			// ガチャメインシーンのスクリプトを取得
			SceneGatsha	main		= GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();


			// 直前の基幹シーンがGatshaTopなら
			if (main.root_now_id != SceneGatsha.GATSHA_ROOT_ID.NONE)
			{
				// TOPシーンへ遷移
				main.root_id = SceneGatsha.GATSHA_ROOT_ID.GATSHA_TOP;
			}
			else
			{
				// マスクを消す
				_gatshaData.SetMaskDisp (false);
			}


			// ボタンブロック中フラグOFF
			_btnOn = false;
		}

		//=====================================================================================
		// 「フレンドガチャ」ボタンがクリックされた
		//=====================================================================================
		public void OnCatshaFriendBtnClick()
		{
			if( _gatshaData.TutorialFlag ) { return; }
			// ブロック中なら処理しない
			if (_btnOn) {	return;	}

			if(!Director.RequestEvent (1)){ return; }
			TweenScale tween = SetBtnClickAnime ();

			// 入力受け付け停止
			tween.ResetToBeginning ();
			// Mirrors the premium tab with UnderBtnIdType.Friend. Its end handler applies the same
			// root_now_id test.
			tween.PlayForward ();

			// アニメーション終了時の処理
			EventDelegate.Add (tween.onFinished, CatshaFriendBtnClickEnd);

			// GATSHAのコンポネント取得
			GatshaData gatshadata = GameObject.Find ("GatshaData").GetComponent<GatshaData> ();


			// フッタータブを指定
			gatshadata.UnderBtnId = GatshaData.UnderBtnIdType.Friend;

			// 再描画フラグをON
			gatshadata.UnderBtnUpdateFlag = true;

			// SE再生
			_gatshaData.SePlay(_seName);

			// ボタンブロック中フラグON
			_btnOn = true;
		}
		//-------------------------------------------------------------------------------------
		//! Tween終了時の処理
		//-------------------------------------------------------------------------------------
		void CatshaFriendBtnClickEnd()
		{
			// ボタンブロックしてなければ処理しない
			if (!_btnOn) {	return;	}

			// ガチャメインシーンのスクリプトを取得
			SceneGatsha	main		= GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();


			// 直前の基幹シーンがGatshaTopなら
			if (main.root_now_id != SceneGatsha.GATSHA_ROOT_ID.NONE)
			{
				// TOPシーンへ遷移
				main.root_id = SceneGatsha.GATSHA_ROOT_ID.GATSHA_TOP;
			}
			else
			{
				// マスクを消す
				_gatshaData.SetMaskDisp (false);
			}

			// ボタンブロック中フラグOFF
			_btnOn = false;
		}

		//=====================================================================================
		// 「イベンガチャ」ボタンがクリックされた
		//=====================================================================================
		public void OnCatshaEventBtnClick()
		{
			if( _gatshaData.TutorialFlag ) { return; }
			// ブロック中なら処理しない
			if (_btnOn) {	return;	}

			// Even after RequestEvent succeeds, the click does nothing when GatshaInfoSpOne is
			// null: no mask, tween, sound, tab change or pending flag. The special tab cannot be
			// chosen without its one-pull data.
			if(!Director.RequestEvent (1)){ return; }
			// GATSHAのコンポネント取得
			GatshaData gatshadata = GameObject.Find ("GatshaData").GetComponent<GatshaData> ();

			// ガチャデータがNULLなしか
			if (gatshadata.GatshaInfoSpOne != null)
			{
				TweenScale tween = SetBtnClickAnime ();

				// 入力受け付け停止
				tween.ResetToBeginning ();
				// Special is recorded as the tab here. The event pull end handlers later read
				// UnderBtnId, and any value other than Raid sends them to the special ticket
				// branch.
				tween.PlayForward ();

				// アニメーション終了時の処理
				EventDelegate.Add (tween.onFinished, CatshaEventBtnClickEnd);

				// フッタータブを指定
				gatshadata.UnderBtnId = GatshaData.UnderBtnIdType.Special;

				// 再描画フラグをON
				gatshadata.UnderBtnUpdateFlag = true;

				// SE再生
				_gatshaData.SePlay(_seName);

				// ボタンブロック中フラグON
				_btnOn = true;
			}
		}

		//-------------------------------------------------------------------------------------
		//! Tween終了時の処理
		//-------------------------------------------------------------------------------------
		void CatshaEventBtnClickEnd()
		{
			// ボタンブロックしてなければ処理しない
			if (!_btnOn) {	return;	}

			// ガチャメインシーンのスクリプトを取得
			SceneGatsha	main		= GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();


			// 直前の基幹シーンがGatshaTopなら
			if (main.root_now_id != SceneGatsha.GATSHA_ROOT_ID.NONE)
			{
				// TOPシーンへ遷移
				main.root_id = SceneGatsha.GATSHA_ROOT_ID.GATSHA_TOP;
			}
			else
			{
				// マスクを消す
				_gatshaData.SetMaskDisp (false);
			}


			// ボタンブロック中フラグOFF
			_btnOn = false;
		}

		//=====================================================================================
		// 「レイドガチャ」ボタンがクリックされた
		//=====================================================================================
		public void OnCatshaRaidBtnClick()
		{
			if( _gatshaData.TutorialFlag ) { return; }
			// ブロック中なら処理しない
			if (_btnOn) {	return;	}

			// Requires GatshaInfoRaidOne, the same data the raid single-pull price uses, before
			// the tab can switch. When it is null the click has no visible effect.
			if(!Director.RequestEvent (1)){ return; }
			// GATSHAのコンポネント取得
			GatshaData gatshadata = GameObject.Find ("GatshaData").GetComponent<GatshaData> ();

			// ガチャデータがNULLなしか
			if (gatshadata.GatshaInfoRaidOne != null)
			{
				TweenScale tween = SetBtnClickAnime ();

				// 入力受け付け停止
				tween.ResetToBeginning ();
				// Setting UnderBtnId to Raid is what makes both event pull end handlers price
				// against RaidPoint instead of special tickets.
				tween.PlayForward ();

				// アニメーション終了時の処理
				EventDelegate.Add (tween.onFinished, CatshaRaidBtnClickEnd);

				// フッタータブを指定
				gatshadata.UnderBtnId = GatshaData.UnderBtnIdType.Raid;

				// 再描画フラグをON
				gatshadata.UnderBtnUpdateFlag = true;

				// SE再生
				_gatshaData.SePlay(_seName);

				// ボタンブロック中フラグON
				_btnOn = true;
			}
		}

		//-------------------------------------------------------------------------------------
		//! Tween終了時の処理
		//-------------------------------------------------------------------------------------
		void CatshaRaidBtnClickEnd()
		{
			// ボタンブロックしてなければ処理しない
			if (!_btnOn) {	return;	}

			// ガチャメインシーンのスクリプトを取得
			SceneGatsha	main		= GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();


			// 直前の基幹シーンがGatshaTopなら
			if (main.root_now_id != SceneGatsha.GATSHA_ROOT_ID.NONE)
			{
				// TOPシーンへ遷移
				main.root_id = SceneGatsha.GATSHA_ROOT_ID.GATSHA_TOP;
			}
			else
			{
				// マスクを消す
				_gatshaData.SetMaskDisp (false);
			}

			// ボタンブロック中フラグOFF
			_btnOn = false;
		}

		//=====================================================================================
		// 「限定ガチャ」ボタンがクリックされた
		//=====================================================================================
		public void OnCatshaLimitBtnClick()
		{
			if( _gatshaData.TutorialFlag ) { return; }
			// ブロック中なら処理しない
			if (_btnOn) {	return;	}

			// Requires GatshaInfoLimOne; a null value leaves the click with no visible effect.
			if(!Director.RequestEvent (1)){ return; }
			// GATSHAのコンポネント取得
			GatshaData gatshadata = GameObject.Find ("GatshaData").GetComponent<GatshaData> ();

			// ガチャデータがNULLなしか
			if (gatshadata.GatshaInfoLimOne != null)
			{
				TweenScale tween = SetBtnClickAnime ();

				// 入力受け付け停止
				tween.ResetToBeginning ();
				// The limited pull handlers do not read UnderBtnId. They price directly from
				// GatshaInfoLimOne or GatshaInfoLimTen, so this tab id matters only to whatever
				// redraws the footer.
				tween.PlayForward ();

				// アニメーション終了時の処理
				EventDelegate.Add (tween.onFinished, CatshaLimitBtnClickEnd);

				// フッタータブを指定
				gatshadata.UnderBtnId = GatshaData.UnderBtnIdType.Limited;

				// 再描画フラグをON
				gatshadata.UnderBtnUpdateFlag = true;

				// SE再生
				_gatshaData.SePlay(_seName);

				// ボタンブロック中フラグON
				_btnOn = true;
			}
		}

		//-------------------------------------------------------------------------------------
		//! Tween終了時の処理
		//-------------------------------------------------------------------------------------
		void CatshaLimitBtnClickEnd()
		{
			// ボタンブロックしてなければ処理しない
			if (!_btnOn) {	return;	}

			// ガチャメインシーンのスクリプトを取得
			SceneGatsha	main		= GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();


			// 直前の基幹シーンがGatshaTopなら
			if (main.root_now_id != SceneGatsha.GATSHA_ROOT_ID.NONE)
			{
				// TOPシーンへ遷移
				main.root_id = SceneGatsha.GATSHA_ROOT_ID.GATSHA_TOP;
			}
			else
			{
				// マスクを消す
				_gatshaData.SetMaskDisp (false);
			}

			// ボタンブロック中フラグOFF
			_btnOn = false;
		}

		//=====================================================================================
		// 「プレミアム・フレンドガチャ」ボタンがクリックされた
		//=====================================================================================
		public void OnCatshaPullBtnClick()
		{
			// チュートリアル以外のガチャは物理的にタップ不可
			if( _gatshaData.TutorialFlag && !_gatshaData.TutorialGatshaFlag ) { return; }
			// ブロック中なら処理しない
			if (_btnOn) {	return;	}

			// This gate passes outside the tutorial, and inside it only while TutorialGatshaFlag
			// is set. The friend and premium ten-pull buttons block on TutorialFlag alone, and the
			// other pull buttons have no tutorial check.
			if(!Director.RequestEvent (1)){ return; }
			TweenScale tween = SetBtnClickAnime ();

			// 入力受け付け停止
			tween.ResetToBeginning ();
			// On finish, the mask is hidden first, PullTenFlag is cleared to mark a single pull
			// and DialogUpdateFlag is raised. The handler then picks the confirm or shortage
			// dialog from the tickets or gems the player owns.
			tween.PlayForward ();

			// アニメーション終了時の処理
			EventDelegate.Add (tween.onFinished, CatshaPullBtnClickEnd);

			// SE再生
			_gatshaData.SePlay(_seName);

			// ボタンブロック中フラグON
			_btnOn = true;
		}

		//-------------------------------------------------------------------------------------
		//! Tween終了時の処理
		//-------------------------------------------------------------------------------------
		void CatshaPullBtnClickEnd()
		{
			// ボタンブロックしてなければ処理しない
			if (!_btnOn) {	return;	}

			// マスクをOFFにする
			_gatshaData.SetMaskDisp (false);

			// ガチャメインシーンのスクリプトを取得
			SceneGatsha	main		= GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();

			// GATSHAのコンポネント取得
			GatshaData gatshadata = GameObject.Find ("GatshaData").GetComponent<GatshaData> ();


			// 10連ガチャのフラグをOFFにする
			gatshadata.PullTenFlag = false;

			// ダイアログ情報の更新フラグをON
			gatshadata.DialogUpdateFlag = true;


			// ガチャチケットが所有されていたら
			if (_gatshaData.GatshaTicketItem != null && _gatshaData.GatshaTicketItem.Count > 0)
			{
				// ガチャチケットの必要価格を取得
				long	ticketPrice	= (_gatshaData.GatshaInfoPreTicOne != null) ? _gatshaData.GatshaInfoPreTicOne.Price : gv.Instance.Config.PremiumGachaTicketPrice;
				// Tickets take priority. Once the ticket list is non-null with a Count above zero,
				// gems are never checked, and too few tickets shows WarningGatshaNoGem without
				// falling back to gems. The price is PremiumGachaTicketPrice unless
				// GatshaInfoPreTicOne exists, in which case its Price applies.
				if (_gatshaData.GatshaInfoPreTicOne != null)
				{
					// 初回購入価格なら
					if (_gatshaData.GatshaInfoPreTicOne.IsFirstPrice)
					{
						// FirstPrice replaces Price while IsFirstPrice is true. For example, info
						// Price 3 with FirstPrice 1 gives 1, so 2 held tickets reach
						// WarningGatshaConfirm; with IsFirstPrice false, 3 tickets would be
						// needed.
						ticketPrice	= _gatshaData.GatshaInfoPreTicOne.FirstPrice;
					}
				}

				// ガチャチケット所持数が必要価格以上なら
				if (_gatshaData.GatshaTicketItem.Count >= ticketPrice)
				{
					// 警告ダイアログのを表示
					main.WarningDisp (true, "WarningGatshaConfirm");
				}
				else
				{
					// ジェムが足りないダイアログ表示
					main.WarningDisp (true, "WarningGatshaNoGem");
				}
			}
			else
			{
				// ガチャのジェム価格を取得
				long	price	= gv.Instance.Config.PremiumGachaGemPrice;
				// Gem price starts at PremiumGachaGemPrice. GatshaInfoPreOne overrides it with
				// Price or FirstPrice. Only when PreOne is null does GatshaInfoPreTuOne's Price
				// apply, with no first-price check.
				if (_gatshaData.GatshaInfoPreOne != null)
				{
					// プレミアムガチャの価格を取得
					price	= _gatshaData.GatshaInfoPreOne.Price;

					// 初回購入価格なら
					if (_gatshaData.GatshaInfoPreOne.IsFirstPrice)
					{
						// For example, config 300, PreOne Price 250 and IsFirstPrice with
						// FirstPrice 50 give 50, so a player with 120 gems reaches
						// WarningGatshaConfirm.
						price	= _gatshaData.GatshaInfoPreOne.FirstPrice;
					}
				}
				else if(_gatshaData.GatshaInfoPreTuOne != null)
				{
					// 無料ガチャの価格を取得(=消費なし)
					price	= _gatshaData.GatshaInfoPreTuOne.Price;
				}

				// ジェムが足りるか
				if (gv.Instance.My.Gem >= price)
				{
					// 警告ダイアログのを表示
					main.WarningDisp (true, "WarningGatshaConfirm");
				}
				else
				{
					// ジェムが足りないダイアログ表示
					main.WarningDisp (true, "WarningGatshaNoGem");
				}
			}

			// ボタンブロック中フラグOFF
			_btnOn = false;
		}

		//=====================================================================================
		// 「フレンドガチャ」ボタンがクリックされた
		//=====================================================================================
		public void OnFriendCatshaPullBtnClick()
		{
			// ブロック中なら処理しない
			if (_btnOn) {	return;	}

			// The friend single pull has no tutorial check.
			if(!Director.RequestEvent (1)){ return; }
			TweenScale tween = SetBtnClickAnime ();

			// 入力受け付け停止
			tween.ResetToBeginning ();
			// The end handler hides the mask, clears PullTenFlag, raises DialogUpdateFlag, then
			// compares FriendPoint with the friend one-pull price.
			tween.PlayForward ();

			// アニメーション終了時の処理
			EventDelegate.Add (tween.onFinished, FriendCatshaPullBtnClickEnd);

			// SE再生
			_gatshaData.SePlay(_seName);

			// ボタンブロック中フラグON
			_btnOn = true;
		}

		//-------------------------------------------------------------------------------------
		//! Tween終了時の処理
		//-------------------------------------------------------------------------------------
		void FriendCatshaPullBtnClickEnd()
		{
			// ボタンブロックしてなければ処理しない
			if (!_btnOn) {	return;	}

			// マスクをOFFにする
			_gatshaData.SetMaskDisp (false);

			// ガチャメインシーンのスクリプトを取得
			SceneGatsha	main		= GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();

			// GATSHAのコンポネント取得
			GatshaData gatshadata = GameObject.Find ("GatshaData").GetComponent<GatshaData> ();


			// 10連ガチャのフラグをOFFにする
			gatshadata.PullTenFlag = false;

			// ダイアログ情報の更新フラグをON
			gatshadata.DialogUpdateFlag = true;


			// ガチャのフレンドポイント価格を取得
			long	price	= gv.Instance.Config.FriendGachaPrice;
			// The price starts at FriendGachaPrice from config. GatshaInfoFriOne, if present,
			// replaces it with Price.
			if (_gatshaData.GatshaInfoFriOne != null)
			{
				// フレンドポイントの価格を取得
				price	= _gatshaData.GatshaInfoFriOne.Price;

				// 初回購入価格なら
				if (_gatshaData.GatshaInfoFriOne.IsFirstPrice)
				{
					// FirstPrice wins while IsFirstPrice is true. For example, Price 200 with
					// FirstPrice 0 gives 0, so any non-negative FriendPoint passes the >= test and
					// shows WarningFriendGatshaConfirm.
					price	= _gatshaData.GatshaInfoFriOne.FirstPrice;
				}
			}


			// フレンドポイントが足りるか
			if (gv.Instance.My.FriendPoint >= price)
			{
				// 警告ダイアログのを表示
				main.WarningDisp (true, "WarningFriendGatshaConfirm");
			}
			else
			{
				// ポイントが足りないダイアログ表示
				main.WarningDisp (true, "WarningGatshaNoPoint");
			}
			// ボタンブロック中フラグOFF
			_btnOn = false;
		}

		//=====================================================================================
		// 「イベントガチャ」ボタンがクリックされた
		//=====================================================================================
		public void OnEventCatshaPullBtnClick()
		{
			// ブロック中なら処理しない
			if (_btnOn) {	return;	}

			// The event single pull has no tutorial check. What it charges depends on UnderBtnId,
			// which the tab buttons set.
			if(!Director.RequestEvent (1)){ return; }
			TweenScale tween = SetBtnClickAnime ();

			// 入力受け付け停止
			tween.ResetToBeginning ();
			// The end handler clears PullTenFlag and raises DialogUpdateFlag before the switch, so
			// both branches open their dialog with the single-pull flag already in place.
			tween.PlayForward ();

			// アニメーション終了時の処理
			EventDelegate.Add (tween.onFinished, EventCatshaPullBtnClickEnd);

			// SE再生
			_gatshaData.SePlay(_seName);

			// ボタンブロック中フラグON
			_btnOn = true;
		}

		//-------------------------------------------------------------------------------------
		//! Tween終了時の処理
		//-------------------------------------------------------------------------------------
		void EventCatshaPullBtnClickEnd()
		{
			// ボタンブロックしてなければ処理しない
			if (!_btnOn) {	return;	}

			// マスクをOFFにする
			_gatshaData.SetMaskDisp (false);

			// ガチャメインシーンのスクリプトを取得
			SceneGatsha	main		= GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();

			// GATSHAのコンポネント取得
			GatshaData gatshadata = GameObject.Find ("GatshaData").GetComponent<GatshaData> ();


			// 10連ガチャのフラグをOFFにする
			gatshadata.PullTenFlag = false;

			// ダイアログ情報の更新フラグをON
			gatshadata.DialogUpdateFlag = true;


			// ガチャの価格を取得
			long	price	= 0;

			// 選択中のガチャイベントフェーズ
			switch( gatshadata.UnderBtnId )
			{
			// Raid tab: priced in RaidPoint using GatshaInfoRaidOne, falling back to
			// RaidGachaPrice from config when it is null.
			case GatshaData.UnderBtnIdType.Raid:		// レイドの場合はレイドポイントにぶら下がる
				{
					price	= (_gatshaData.GatshaInfoRaidOne != null) ? _gatshaData.GatshaInfoRaidOne.Price : gv.Instance.Config.RaidGachaPrice;

					// 初回購入価格なら
					if (_gatshaData.GatshaInfoRaidOne != null)
					{
						if (_gatshaData.GatshaInfoRaidOne.IsFirstPrice)
						{
							// For example, Price 100 with IsFirstPrice and FirstPrice 30 gives 30,
							// so 40 RaidPoint passes and 20 shows WarningGatshaNoRaidPoint.
							price	= _gatshaData.GatshaInfoRaidOne.FirstPrice;
						}
					}

					// レイドポイントが足りるか
					if (gv.Instance.My.RaidPoint >= price)
					{
						// 警告ダイアログのを表示
						main.WarningDisp (true, "WarningEventGatshaConfirm");
						// After WarningDisp shows the shared event confirm dialog, its
						// DialogCommon Id is set to GatshaDrawRaid. The path must match the scene
						// hierarchy, or Find returns null and the .gameObject access throws.
						GameObject warnDialog	= transform.Find("/GatshaMain/WarningEventGatshaConfirm/Dialog").gameObject;
						warnDialog.GetComponent<DialogCommon>().Id	= "GatshaDrawRaid";
					}
					else
					{
						// レイドポイントが足りないダイアログ表示
						main.WarningDisp (true, "WarningGatshaNoRaidPoint");
					}
				}
				break;
			// Every tab other than Raid lands here, including Premium, Friend, Limited and Shop,
			// and is priced against special gacha tickets.
			default:
				{
					// The special price is GatshaInfoSpOne's Price, or SpecialGachaPrice from
					// config when it is null.
					price	= (_gatshaData.GatshaInfoSpOne != null) ? _gatshaData.GatshaInfoSpOne.Price : gv.Instance.Config.SpecialGachaPrice;

					// 初回購入価格なら
					if (_gatshaData.GatshaInfoSpOne != null)
					{
						if (_gatshaData.GatshaInfoSpOne.IsFirstPrice)
						{
							// A null SpGatshaTicketItem counts as not enough. Both shortfalls in
							// this switch open WarningGatshaNoRaidPoint. Only the raid branch
							// writes the dialog's Id; this branch leaves it as it was.
							price	= _gatshaData.GatshaInfoSpOne.FirstPrice;
						}
					}

					// イベントガチャチケットが足りるか
					if ( gatshadata.SpGatshaTicketItem != null &&
						gatshadata.SpGatshaTicketItem.Count >= price)
					{
						// 警告ダイアログのを表示
						main.WarningDisp (true, "WarningEventGatshaConfirm");
					}
					else
					{
						// 足りないダイアログ表示
						main.WarningDisp (true, "WarningGatshaNoRaidPoint");
					}
				}
				break;
			}

			// ボタンブロック中フラグOFF
			_btnOn = false;
		}

		//=====================================================================================
		// 「限定ガチャ」ボタンがクリックされた
		//=====================================================================================
		public void OnLimitCatshaPullBtnClick()
		{
			// ブロック中なら処理しない
			if (_btnOn) {	return;	}

			// The limited single pull has no tutorial check and ignores UnderBtnId.
			if(!Director.RequestEvent (1)){ return; }
			TweenScale tween = SetBtnClickAnime ();

			// 入力受け付け停止
			tween.ResetToBeginning ();
			// The end handler clears PullTenFlag and compares LimitGatshaTicketItem with the
			// limited one-pull price.
			tween.PlayForward ();

			// アニメーション終了時の処理
			EventDelegate.Add (tween.onFinished, LimitCatshaPullBtnClickEnd);

			// SE再生
			_gatshaData.SePlay(_seName);

			// ボタンブロック中フラグON
			_btnOn = true;
		}

		//-------------------------------------------------------------------------------------
		//! Tween終了時の処理
		//-------------------------------------------------------------------------------------
		void LimitCatshaPullBtnClickEnd()
		{
			// ボタンブロックしてなければ処理しない
			if (!_btnOn) {	return;	}

			// マスクをOFFにする
			_gatshaData.SetMaskDisp (false);

			// ガチャメインシーンのスクリプトを取得
			SceneGatsha	main		= GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();

			// GATSHAのコンポネント取得
			GatshaData gatshadata = GameObject.Find ("GatshaData").GetComponent<GatshaData> ();


			// 10連ガチャのフラグをOFFにする
			gatshadata.PullTenFlag = false;

			// ダイアログ情報の更新フラグをON
			gatshadata.DialogUpdateFlag = true;


			// ガチャの価格を取得
			long	price	= (_gatshaData.GatshaInfoLimOne != null) ? _gatshaData.GatshaInfoLimOne.Price : gv.Instance.Config.PremiumLimitedGachaTicketPrice;

			// 初回購入価格なら
			if (_gatshaData.GatshaInfoLimOne != null)
			{
				// The price is GatshaInfoLimOne's Price, or PremiumLimitedGachaTicketPrice when it
				// is null. FirstPrice replaces it while IsFirstPrice is true.
				if (_gatshaData.GatshaInfoLimOne.IsFirstPrice)
				{
					// A null LimitGatshaTicketItem fails the check and shows
					// WarningGatshaNoTicket. For example, price 1 with a Count of 1 shows
					// WarningLimitGatshaConfirm.
					price	= _gatshaData.GatshaInfoLimOne.FirstPrice;
				}
			}

			// 限定ガチャチケットが足りるか
			if ( gatshadata.LimitGatshaTicketItem != null &&
				gatshadata.LimitGatshaTicketItem.Count >= price)
			{
				// 警告ダイアログのを表示
				main.WarningDisp (true, "WarningLimitGatshaConfirm");
			}
			else
			{
				// 限定ガチャチケットが足りないダイアログ表示
				main.WarningDisp (true, "WarningGatshaNoTicket");
			}


			// ボタンブロック中フラグOFF
			_btnOn = false;
		}

		//=====================================================================================
		// 「フレンドガチャ」ボタンがクリックされた
		//=====================================================================================
		public void OnFriendCatshaPullTenBtnClick()
		{
			// The friend ten-pull is blocked for the whole tutorial.
			if( _gatshaData.TutorialFlag ) { return; }
			// ブロック中なら処理しない
			if (_btnOn) {	return;	}

			if(!Director.RequestEvent (1)){ return; }
			TweenScale tween = SetBtnClickAnime ();

			// 入力受け付け停止
			tween.ResetToBeginning ();
			// The end handler sets PullTenFlag before DialogUpdateFlag and WarningDisp, so the
			// flag is already true when the confirm dialog is requested.
			tween.PlayForward ();

			// アニメーション終了時の処理
			EventDelegate.Add (tween.onFinished, FriendCatshaPullTenBtnClickEnd);

			// SE再生
			_gatshaData.SePlay(_seName);

			// ボタンブロック中フラグON
			_btnOn = true;
		}

		//-------------------------------------------------------------------------------------
		//! Tween終了時の処理
		//-------------------------------------------------------------------------------------
		void FriendCatshaPullTenBtnClickEnd()
		{
			// ボタンブロックしてなければ処理しない
			if (!_btnOn) {	return;	}

			// マスクをOFFにする
			_gatshaData.SetMaskDisp (false);

			// ガチャメインシーンのスクリプトを取得
			SceneGatsha	main		= GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();

			// GATSHAのコンポネント取得
			GatshaData gatshadata = GameObject.Find ("GatshaData").GetComponent<GatshaData> ();


			// 10連ガチャのフラグをONにする
			gatshadata.PullTenFlag = true;

			// ダイアログ情報の更新フラグをON
			gatshadata.DialogUpdateFlag = true;


			// ガチャのフレンドポイント価格を取得
			long	price	= gv.Instance.Config.FriendGachaPrice * 10;
			// The fallback is ten times FriendGachaPrice; for example, 200 gives 2000.
			// GatshaInfoFriTen replaces it with its own Price, not a multiple, so any ten-pull
			// discount comes from that data.
			if (_gatshaData.GatshaInfoFriTen != null)
			{
				price	= _gatshaData.GatshaInfoFriTen.Price;

				// 初回購入価格なら
				if (_gatshaData.GatshaInfoFriTen.IsFirstPrice)
				{
					// FirstPrice wins while IsFirstPrice holds. The FriendPoint test and dialog
					// names match the single friend pull.
					price	= _gatshaData.GatshaInfoFriTen.FirstPrice;
				}
			}


			// フレンドポイントが足りるか
			if (gv.Instance.My.FriendPoint >= price)
			{
				// 警告ダイアログのを表示
				main.WarningDisp (true, "WarningFriendGatshaConfirm");
			}
			else
			{
				// ポイントが足りないダイアログ表示
				main.WarningDisp (true, "WarningGatshaNoPoint");
			}
			// ボタンブロック中フラグOFF
			_btnOn = false;
		}


		//=====================================================================================
		// 「プレミアム・フレンドガチャ」ボタンがクリックされた
		//=====================================================================================
		public void OnCatshaPullTenBtnClick()
		{
			// Blocked for the whole tutorial, unlike the single premium pull, which
			// TutorialGatshaFlag can let through.
			if( _gatshaData.TutorialFlag ) { return; }
			// ブロック中なら処理しない
			if (_btnOn) {	return;	}

			if(!Director.RequestEvent (1)){ return; }
			TweenScale tween = SetBtnClickAnime ();

			// 入力受け付け停止
			tween.ResetToBeginning ();
			// Its end handler checks gems only; owned premium tickets are not considered, unlike
			// the single pull.
			tween.PlayForward ();

			// アニメーション終了時の処理
			EventDelegate.Add (tween.onFinished, CatshaPullTenBtnClickEnd);

			// SE再生
			_gatshaData.SePlay(_seName);

			// ボタンブロック中フラグON
			_btnOn = true;
		}

		//-------------------------------------------------------------------------------------
		//! Tween終了時の処理
		//-------------------------------------------------------------------------------------
		void CatshaPullTenBtnClickEnd()
		{
			// ボタンブロックしてなければ処理しない
			if (!_btnOn) {	return;	}

			// マスクをOFFにする
			_gatshaData.SetMaskDisp (false);

			// ガチャメインシーンのスクリプトを取得
			SceneGatsha	main		= GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();

			// GATSHAのコンポネント取得
			GatshaData gatshadata = GameObject.Find ("GatshaData").GetComponent<GatshaData> ();


			// 10連ガチャのフラグをONにする
			gatshadata.PullTenFlag = true;

			// ダイアログ情報の更新フラグをON
			gatshadata.DialogUpdateFlag = true;


			// ガチャのジェム価格を取得
			long	price	= gv.Instance.Config.PremiumGachaGemPrice * 10;
			// The fallback is ten times PremiumGachaGemPrice; for example, 300 gives 3000.
			// GatshaInfoPreTen's Price replaces it when present.
			if (_gatshaData.GatshaInfoPreTen != null)
			{
				// ガチャのジェム価格を取得
				price	= _gatshaData.GatshaInfoPreTen.Price;

				// 初回購入価格なら
				if (_gatshaData.GatshaInfoPreTen.IsFirstPrice)
				{
					// FirstPrice wins while IsFirstPrice holds. For example, FirstPrice 2500 with
					// 2600 gems reaches WarningGatshaConfirm, while 2400 gems shows
					// WarningGatshaNoGem.
					price	= _gatshaData.GatshaInfoPreTen.FirstPrice;
				}
			}

			// ジェムが足りるか
			if (gv.Instance.My.Gem >= price)
			{
				// 警告ダイアログのを表示
				main.WarningDisp (true, "WarningGatshaConfirm");
			}
			else
			{
				// ジェムが足りないダイアログ表示
				main.WarningDisp (true, "WarningGatshaNoGem");
			}

			// ボタンブロック中フラグOFF
			_btnOn = false;
		}

		//=====================================================================================
		// 「イベントガチャ」ボタンがクリックされた
		//=====================================================================================
		public void OnEventCatshaPullTenBtnClick()
		{
			// ブロック中なら処理しない
			if (_btnOn) {	return;	}

			// The event ten-pull has no tutorial check.
			if(!Director.RequestEvent (1)){ return; }
			TweenScale tween = SetBtnClickAnime ();

			// 入力受け付け停止
			tween.ResetToBeginning ();
			// The end handler sets PullTenFlag, then branches on UnderBtnId like the single event
			// pull, but reads the Ten info objects.
			tween.PlayForward ();

			// アニメーション終了時の処理
			EventDelegate.Add (tween.onFinished, EventCatshaPullTenBtnClickEnd);

			// SE再生
			_gatshaData.SePlay(_seName);

			// ボタンブロック中フラグON
			_btnOn = true;
		}

		//-------------------------------------------------------------------------------------
		//! Tween終了時の処理
		//-------------------------------------------------------------------------------------
		void EventCatshaPullTenBtnClickEnd()
		{
			// ボタンブロックしてなければ処理しない
			if (!_btnOn) {	return;	}

			// マスクをOFFにする
			_gatshaData.SetMaskDisp (false);

			// ガチャメインシーンのスクリプトを取得
			SceneGatsha	main		= GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();

			// GATSHAのコンポネント取得
			GatshaData gatshadata = GameObject.Find ("GatshaData").GetComponent<GatshaData> ();


			// 10連ガチャのフラグをONにする
			gatshadata.PullTenFlag = true;

			// ダイアログ情報の更新フラグをON
			gatshadata.DialogUpdateFlag = true;


			// ガチャの価格を取得
			long	price	= 0;

			// 選択中のガチャイベントフェーズ
			switch( gatshadata.UnderBtnId )
			{
			case GatshaData.UnderBtnIdType.Raid:		// レイドの場合はレイドポイントにぶら下がる
				{
					// The raid ten-pull is priced from GatshaInfoRaidTen, falling back to
					// RaidGachaPrice from config when it is null.
					price	= (_gatshaData.GatshaInfoRaidTen != null) ? _gatshaData.GatshaInfoRaidTen.Price : gv.Instance.Config.RaidGachaPrice;

					// 初回購入価格なら
					if (_gatshaData.GatshaInfoRaidTen != null)
					{
						if (_gatshaData.GatshaInfoRaidTen.IsFirstPrice)
						{
							// FirstPrice replaces Price while IsFirstPrice holds; the result is
							// compared with RaidPoint.
							price	= _gatshaData.GatshaInfoRaidTen.FirstPrice;
						}
					}

					// レイドポイントが足りるか
					if (gv.Instance.My.RaidPoint >= price)
					{
						// 警告ダイアログのを表示
						main.WarningDisp (true, "WarningEventGatshaConfirm");
						// Same tagging as the single raid pull: after WarningDisp has shown the
						// shared confirm dialog, its DialogCommon Id becomes GatshaDrawRaid.
						GameObject warnDialog	= transform.Find("/GatshaMain/WarningEventGatshaConfirm/Dialog").gameObject;
						warnDialog.GetComponent<DialogCommon>().Id	= "GatshaDrawRaid";
					}
					else
					{
						// レイドポイントが足りないダイアログ表示
						main.WarningDisp (true, "WarningGatshaNoRaidPoint");
					}
				}
				break;
			// Any non-Raid tab uses special tickets, priced from GatshaInfoSpTen.
			default:
				{
					// The fallback is ten times SpecialGachaPrice; for example, 50 gives 500.
					price	= (_gatshaData.GatshaInfoSpTen != null) ? _gatshaData.GatshaInfoSpTen.Price : gv.Instance.Config.SpecialGachaPrice * 10;

					// 初回購入価格なら
					if (_gatshaData.GatshaInfoSpTen != null)
					{
						if (_gatshaData.GatshaInfoSpTen.IsFirstPrice)
						{
							// A null or too-small SpGatshaTicketItem shows
							// WarningGatshaNoRaidPoint, as in the single event pull.
							price	= _gatshaData.GatshaInfoSpTen.FirstPrice;
						}
					}

					// イベントガチャチケットが足りるか
					if ( gatshadata.SpGatshaTicketItem != null &&
						gatshadata.SpGatshaTicketItem.Count >= price)
					{
						// 警告ダイアログのを表示
						main.WarningDisp (true, "WarningEventGatshaConfirm");
					}
					else
					{
						// 足りないダイアログ表示
						main.WarningDisp (true, "WarningGatshaNoRaidPoint");
					}
				}
				break;
			}

			// ボタンブロック中フラグOFF
			_btnOn = false;
		}

		//=====================================================================================
		// 「限定ガチャ」ボタンがクリックされた
		//=====================================================================================
		public void OnLimitCatshaPullTenBtnClick()
		{
			// ブロック中なら処理しない
			if (_btnOn) {	return;	}

			// The limited ten-pull has no tutorial check and ignores UnderBtnId.
			if(!Director.RequestEvent (1)){ return; }
			TweenScale tween = SetBtnClickAnime ();

			// 入力受け付け停止
			tween.ResetToBeginning ();
			tween.PlayForward ();

			// アニメーション終了時の処理
			EventDelegate.Add (tween.onFinished, LimitCatshaPullTenBtnClickEnd);

			// SE再生
			_gatshaData.SePlay(_seName);

			// ボタンブロック中フラグON
			_btnOn = true;
		}

		//-------------------------------------------------------------------------------------
		//! Tween終了時の処理
		//-------------------------------------------------------------------------------------
		void LimitCatshaPullTenBtnClickEnd()
		{
			// ボタンブロックしてなければ処理しない
			if (!_btnOn) {	return;	}

			// マスクをOFFにする
			_gatshaData.SetMaskDisp (false);

			// ガチャメインシーンのスクリプトを取得
			SceneGatsha	main		= GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();

			// GATSHAのコンポネント取得
			GatshaData gatshadata = GameObject.Find ("GatshaData").GetComponent<GatshaData> ();


			// 10連ガチャのフラグをONにする
			gatshadata.PullTenFlag = true;

			// ダイアログ情報の更新フラグをON
			gatshadata.DialogUpdateFlag = true;


			// ガチャの価格を取得
			long	price	= (_gatshaData.GatshaInfoLimTen != null) ? _gatshaData.GatshaInfoLimTen.Price : gv.Instance.Config.PremiumLimitedGachaTicketPrice * 10;

			// 初回購入価格なら
			if (_gatshaData.GatshaInfoLimTen != null)
			{
				// The price comes from GatshaInfoLimTen, or is ten times
				// PremiumLimitedGachaTicketPrice when that is null; for example, 1 gives 10.
				// FirstPrice replaces it while IsFirstPrice holds.
				if (_gatshaData.GatshaInfoLimTen.IsFirstPrice)
				{
					// The result is compared with LimitGatshaTicketItem.Count; a null or short
					// count shows WarningGatshaNoTicket.
					price	= _gatshaData.GatshaInfoLimTen.FirstPrice;
				}
			}

			// 限定ガチャチケットが足りるか
			if ( gatshadata.LimitGatshaTicketItem != null &&
				gatshadata.LimitGatshaTicketItem.Count >= price)
			{
				// 警告ダイアログのを表示
				main.WarningDisp (true, "WarningLimitGatshaConfirm");
			}
			else
			{
				// 限定ガチャチケットが足りないダイアログ表示
				main.WarningDisp (true, "WarningGatshaNoTicket");
			}


			// ボタンブロック中フラグOFF
			_btnOn = false;
		}

		//=====================================================================================
		// 「ショップ」ボタンタップされた
		//=====================================================================================
		public void	OnShopTopBtnClick()
		{
			// The shop button is blocked during the tutorial. The Shop tab is recorded at click
			// time, like the gacha tabs.
			if( _gatshaData.TutorialFlag ) { return; }
			// ブロック中なら処理しない
			if (_btnOn) {	return;	}

			if(!Director.RequestEvent (1)){ return; }
			TweenScale tween = SetBtnClickAnime ();

			// 入力受け付け停止
			tween.ResetToBeginning ();
			// On finish, the handler moves to SHOP_TOP unless root_now_id is already SHOP_TOP. In
			// that case it only hides the mask, so tapping it on the shop page just clears the
			// mask.
			tween.PlayForward ();

			// アニメーション終了時の処理
			EventDelegate.Add (tween.onFinished, ShopTopBtnClickEnd);

			// GATSHAのコンポネント取得
			GatshaData gatshadata = GameObject.Find ("GatshaData").GetComponent<GatshaData> ();


			// ショップフッタータブを指定
			gatshadata.UnderBtnId = GatshaData.UnderBtnIdType.Shop;

			// 再描画フラグをON
			gatshadata.UnderBtnUpdateFlag = true;

			// SE再生
			_gatshaData.SePlay(_seName);

			// ボタンブロック中フラグON
			_btnOn = true;
		}

		//-------------------------------------------------------------------------------------
		//! Tween終了時の処理
		//-------------------------------------------------------------------------------------
		void ShopTopBtnClickEnd()
		{
			// ボタンブロックしてなければ処理しない
			if (!_btnOn) {	return;	}

			// ガチャメインシーンのスクリプトを取得
			SceneGatsha	main		= GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();


			// 直前の基幹シーンがSHOP_TOPでなければ
			if (main.root_now_id != SceneGatsha.GATSHA_ROOT_ID.SHOP_TOP)
			{
				// ショップTOPシーンへ遷移
				main.root_id = SceneGatsha.GATSHA_ROOT_ID.SHOP_TOP;
			}
			else
			{
				// マスクを消す
				_gatshaData.SetMaskDisp (false);
			}

			// ボタンブロック中フラグOFF
			_btnOn = false;
		}

		//=====================================================================================
		// 「コイン情報」ボタンタップされた
		//=====================================================================================
		public void	OnGemExchangeBtnClick()
		{
			// ブロック中なら処理しない
			if (_btnOn) {	return;	}

			// No tutorial check.
			if(!Director.RequestEvent (1)){ return; }
			TweenScale tween = SetBtnClickAnime ();

			// 入力受け付け停止
			tween.ResetToBeginning ();
			// On finish, root_id becomes GEM_EXCHANGE and IconUpdateFlag is raised. The mask is
			// left on by this handler.
			tween.PlayForward ();

			// アニメーション終了時の処理
			EventDelegate.Add (tween.onFinished, GemExchangeBtnClickEnd);

			// SE再生
			_gatshaData.SePlay(_seName);

			// ボタンブロック中フラグON
			_btnOn = true;
		}

		//-------------------------------------------------------------------------------------
		//! Tween終了時の処理
		//-------------------------------------------------------------------------------------
		void GemExchangeBtnClickEnd()
		{
			// ボタンブロックしてなければ処理しない
			if (!_btnOn) {	return;	}

			// ガチャメインシーンのスクリプトを取得
			SceneGatsha	main		= GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();

			// GATSHAのコンポネント取得
			GatshaData gatshadata = GameObject.Find ("GatshaData").GetComponent<GatshaData> ();

			// コイン情報へ遷移
			main.root_id = SceneGatsha.GATSHA_ROOT_ID.GEM_EXCHANGE;

			// アイコン更新フラグON
			gatshadata.IconUpdateFlag = true;

			// ボタンブロック中フラグOFF
			_btnOn = false;
		}

		//=====================================================================================
		// 「ギア情報」ボタンタップされた
		//=====================================================================================
		public void	OnGearExchangeBtnClick()
		{
			// ブロック中なら処理しない
			if (_btnOn) {	return;	}

			if(!Director.RequestEvent (1)){ return; }
			TweenScale tween = SetBtnClickAnime ();

			// 入力受け付け停止
			tween.ResetToBeginning ();
			// Same flow as the coin button, but with GEAR_EXCHANGE as the target root.
			tween.PlayForward ();

			// アニメーション終了時の処理
			EventDelegate.Add (tween.onFinished, GearExchangeBtnClickEnd);

			// SE再生
			_gatshaData.SePlay(_seName);

			// ボタンブロック中フラグON
			_btnOn = true;
		}

		//-------------------------------------------------------------------------------------
		//! Tween終了時の処理
		//-------------------------------------------------------------------------------------
		void GearExchangeBtnClickEnd()
		{
			// ボタンブロックしてなければ処理しない
			if (!_btnOn) {	return;	}

			// ガチャメインシーンのスクリプトを取得
			SceneGatsha	main		= GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();

			// GATSHAのコンポネント取得
			GatshaData gatshadata = GameObject.Find ("GatshaData").GetComponent<GatshaData> ();

			// ギア情報へ遷移
			main.root_id = SceneGatsha.GATSHA_ROOT_ID.GEAR_EXCHANGE;

			// アイコン更新フラグON
			gatshadata.IconUpdateFlag = true;

			// ボタンブロック中フラグOFF
			_btnOn = false;
		}

		//=====================================================================================
		// 「ジェム補充」ボタンがクリックされた
		//=====================================================================================
		public void OnCatshaGemShopBtnClick()
		{
			// The gem shop uses Director's tutorial state, like GetPossible.
			if (Director.GameData.IsTutorial)
			{
				return;
			}

			// ブロック中なら処理しない
			if (_btnOn) {	return;	}

			// The analytics event is logged only after the tutorial check, the pending flag and
			// RequestEvent have all passed, so refused or repeated taps are not logged.
			if(!Director.RequestEvent (1)){ return; }
			TweenScale tween = SetBtnClickAnime ();

			// 入力受け付け停止
			tween.ResetToBeginning ();
			// On finish, the mask is hidden and WarningDisp opens GemShopDisp; root_id is not
			// changed.
			tween.PlayForward ();

			// アニメーション終了時の処理
			EventDelegate.Add (tween.onFinished, CatshaGemShopBtnClickEnd);

			// SE再生
			_gatshaData.SePlay(_seName);

			// ボタンブロック中フラグON
			_btnOn = true;

			// GEM_STORE_BTNのログを取る
			AnalyticsManager.LogEvent(AnalyticsManager.CLICK_GEM_STORE_BTN, null);
		}
		//-------------------------------------------------------------------------------------
		//! Tween終了時の処理
		//-------------------------------------------------------------------------------------
		void CatshaGemShopBtnClickEnd()
		{
			// ボタンブロックしてなければ処理しない
			if (!_btnOn) {	return;	}

			// マスクをOFFにする
			_gatshaData.SetMaskDisp (false);

			// ガチャメインシーンのスクリプトを取得
			SceneGatsha	main		= GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();

			// ジェムショップ画面を表示
			main.WarningDisp (true, "GemShopDisp");

			// ボタンブロック中フラグOFF
			_btnOn = false;
		}
		//-------------------------------------------------------------------------------------
		//! Tween操作SET
		//-------------------------------------------------------------------------------------
		TweenScale SetBtnClickAnime()
		{
			// マスクをONにする
			_gatshaData.SetMaskDisp (true);

			// Requires a TapReaction on this same GameObject. Every click handler reuses its
			// ReleaseTween, so the press-release animation also sets the delay before each click's
			// action runs.
			TweenScale tween = GetComponent<TapReaction> ().ReleaseTween;
			return tween;
		}

		//------------------------------------------------------------------------------------
		//! タップされなかった場合の処理
		//-------------------------------------------------------------------------------------
		public void OnNoTapCheck( bool isPressed )
		{
			// Forwards press state to TapReaction. The tutorial or BtnOff override everything,
			// including a pending click: SetAllEnable runs and the press is not forwarded.
			TapReaction	tapre	= GetComponent<TapReaction>();

			// 操作NONEにする
			if(_gatshaData.TutorialFlag ||
				_btnOff )
			{
				tapre.SetAllEnable();
				return;
			}
				
			// ボタンブロック中なら処理しない
			if (_btnOn) {	return;	}

			// Only reached when the tutorial is off, BtnOff is false and no click is pending, so
			// presses during a click's animation are not forwarded.
			tapre.SetPressCheck( isPressed );
		}

		//-------------------------------------------------------------------------------------
		//! ドラックアウトされたらやっぱタップしない
		//-------------------------------------------------------------------------------------
		public void OnNoGragOutCheck()
		{
			// Drag-out follows the same gates as OnNoTapCheck.
			TapReaction	tapre	= GetComponent<TapReaction>();

			// 操作NONEにする
			if(_gatshaData.TutorialFlag||
				_btnOff )
			{
				tapre.SetAllEnable();
				return;
			}

			// ボタンブロック中なら処理しない
			if (_btnOn) {	return;	}


			// Only reached when the tutorial is off, BtnOff is false and no click is pending.
			tapre.SetDragOut();
		}
	}
}

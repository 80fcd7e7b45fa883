/*
 * Holds the result screen's shared display state and helpers: battle data, the fetched bingo list,
 * and the monster detail objects that the details screen reads and writes through the properties.
 * CoroutineBingoCheck_ sends the bingo list request and waits on _isBingoCheckDone until the
 * listener callback onGetBingoList stores the result, then reports ServerError. checkBingoClear
 * counts the cleared conditions in that list. The sprite helpers fill a monster's detail view from
 * an OtherUser record, turning tap skill ids and skill-up counts into icon names through the two
 * name tables. The mask layer toggled by SetMaskDisp is shown when a button animation starts and
 * hidden again by the details screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pluto.Engine;
using static gv;
using Pluto.Battle;
using Pluto.Model;
using Pluto.Menu;
using Pluto.Network;
using Pluto.Network.DB;

namespace Pluto.Menu
{
	public class ResultMenuData : ScenePlutoBase, IGetBingoListener
	{
		public BattleMaster		battleMaster = null; 			// 戦闘のマスター情報
		public BattleResult		battleResult = null; 			// 戦闘結果
		
		/// <summary>
		/// MaskLayer
		/// </summary>
		public GameObject		_maskLayer;						// マスクレイヤー
		
		public List<Pluto.Model.Bingo>	bingoList = null;
		/// <summary>
		/// Set false before each request and true only by onGetBingoList; the wait in
		/// CoroutineBingoCheck_ polls it.
		/// </summary>
		private bool			_isBingoCheckDone = false;
		
		// モンスター詳細表示用
		private GameObject _detaileMonsterIconObj = null;	// アイコン
		private GameObject _detaileMonsterObj = null;		// 詳細モンスター
		
		private OtherUser	_detailsFriend = null;			// モンスターの元にするフレンドデータ
		
		/// <summary>
		/// SetData in the details screen fills the UI only while this is true and clears it first,
		/// so each set to true gives one refresh.
		/// </summary>
		private bool _powerUpResultFlag = false;			// 詳細表示更新フラグ
		
		public GameObject DetaileMonsterIconObj
		{
			get
			{
				return _detaileMonsterIconObj;
			}
			
			set
			{
				_detaileMonsterIconObj = value;
			}
		}
		public GameObject DetaileMonsterObj
		{
			get
			{
				return _detaileMonsterObj;
			}
			
			set
			{
				_detaileMonsterObj = value;
			}
		}
		public OtherUser DetailsFriend
		{
			get
			{
				return _detailsFriend;
			}
			
			set
			{
				_detailsFriend = value;
			}
		}
		
		public bool PowerUpResultFlag
		{
			get { return _powerUpResultFlag; }
			set { _powerUpResultFlag = value; }
		}

		// タップスキルアイコン名
		private string[] _tapSkillName = new string[]{
			string.Empty,
			"icon_tap_1",		// 1倍指示 
			"icon_tap_2",		// 2倍指示 
			"icon_tap_3",		// 3倍指示 
			"icon_tap_4",		// 4倍指示 
			"icon_tap_5",		// 5倍指示 
			"icon_tap_6",		// 6倍指示 
			"icon_tap_7",		// 7倍指示 
			"icon_tap_8",		// 8倍指示 
			"icon_tap_9",		// 9倍指示 
		};

		// 右肩アイコン名
		private string[] right_icon_name = new string[]{
			string.Empty,
			"icon_powerup_1",		// 進化+1
			"icon_powerup_2",		// 進化+2
			"icon_powerup_3",		// 進化+3
			"icon_powerup_4",		// 進化+4 
			"icon_fav",
		};

		/// <summary>
		/// Scale applied to the instantiated detail monster in MonsterSetSprite.
		/// </summary>
		public float MonsterScale
		{
			get { return 2f; }
		}
		
		
		/// <summary>
		/// Clears any earlier server error and resets the done flag, then sends the request with
		/// this object as listener. It waits through CoroutineTimeOut with a predicate that stays
		/// true until onGetBingoList runs, and passes whatever ServerError then holds to the
		/// callback.
		/// </summary>
		public IEnumerator CoroutineBingoCheck_(Action<ErrorCode> callback)
		{
			ClearServerError(true);
			_isBingoCheckDone = false;
			
			// ビンゴ一覧を取得
			RequestHelper.getBingoList(this);
			
			// 終了待ち
			yield return StartCoroutine(CoroutineTimeOut(()=>{
				return !_isBingoCheckDone;
			}));

			callback(ServerError);
		}
		
		/// <summary>
		/// Listener callback for the request: stores the list as given and raises the flag that
		/// ends the wait.
		/// </summary>
		public void onGetBingoList(List<Bingo> result)
		{
			GameHelper.Log("onGetBingoList Success");
			this.bingoList = result;
			this._isBingoCheckDone = true;
		}
		
		/// <summary>
		/// Counts Clear entries in slots 0 to 8 of every bingo's ConditionStatus, so each bingo
		/// adds at most nine; two bingos with 3 and 1 cleared conditions give 4. A list that was
		/// never fetched gives 0.
		/// </summary>
		public int checkBingoClear()
		{
			int count = 0;
			if(bingoList == null)
				return count;
			foreach(Bingo bingo in bingoList)
			{
				if(bingo.ConditionStatus[0] == BingoStatus.Clear) count++;
				if(bingo.ConditionStatus[1] == BingoStatus.Clear) count++;
				if(bingo.ConditionStatus[2] == BingoStatus.Clear) count++;
				if(bingo.ConditionStatus[3] == BingoStatus.Clear) count++;
				if(bingo.ConditionStatus[4] == BingoStatus.Clear) count++;
				if(bingo.ConditionStatus[5] == BingoStatus.Clear) count++;
				if(bingo.ConditionStatus[6] == BingoStatus.Clear) count++;
				if(bingo.ConditionStatus[7] == BingoStatus.Clear) count++;
				if(bingo.ConditionStatus[8] == BingoStatus.Clear) count++;
			}
			GameHelper.Log("BingoClearCount:" + count);
			return count;
		}
		
		public GameObject FriendObject { get; set; }
		
		/// <summary>
		/// ボタンサイズ変更アニメーションを行います。
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public TweenScale SetBtnClickAnime(GameObject obj)
		{
			// Returns the button's release tween for the caller to start, and shows the mask as
			// the animation begins.
			TweenScale t = obj.GetComponent<TapReaction>().ReleaseTween;
			SetMaskDisp(true);
			return t;
		}

		/// <summary>
		/// マスクの表示/非表示を設定します。
		/// </summary>
		/// <param name="flag">表示フラグ</param>
		public void SetMaskDisp(bool flag)
		{
			_maskLayer.SetActive(flag);
			return;
		}
		/// <summary>
		/// 効果音を再生します。
		/// </summary>
		/// <param name="se">再生する効果音名</param>
		public void SePlay(string se)
		{
			if (se == null)
			{
				return;
			}
			
			Director.SoundManager.Play(se, 1f, 1f);
		}
		
		/// <summary>
		/// モンスターオブジェクト作成
		/// </summary>
		/// <param name="monster">モンスターデータ</param>
		public void MonsterSetSprite(GameObject monster)
		{
			if (monster != null)
			{
				// Works on a copy of the prefab. The copy is placed at a fixed spot and set up as
				// a standalone, kinematic unit playing the SkillEnter sequence at MonsterScale.
				_detaileMonsterObj = UnityEngine.Object.Instantiate(monster) as GameObject;
				
				_detaileMonsterObj.transform.localPosition =
					new Vector3(-2.4f, -1.6f, -10f);
				
				PLBtlUnit btl_monster = _detaileMonsterObj.GetComponent<PLBtlUnit>();
				btl_monster.rigidbody2D.isKinematic = true;
				btl_monster.IsStandalone = true;
				btl_monster.ApplyAttachSequence(PLObjUnit.SkillEnter, true);
				btl_monster.Scale = MonsterScale;
			}
			else
			{
				// With no prefab the reference is only cleared; StateEnd in the details screen
				// checks it for null before destroying.
				_detaileMonsterObj = null;
			}
		}
		
		/// <summary>
		/// モンスターオブジェクトに設定するアイコンの更新
		/// </summary>
		/// <param name="icon">アイコンオブジェクト</param>
		/// <param name="monster">モンスターデータ</param>
		public void MonsterTapIconSetSprite(GameObject icon ,OtherUser monster)
		{
			// The icon name comes from the tap icon table at the parsed TapSkillId: 0 gives an
			// empty name and 1 to 9 give icon_tap_1 to icon_tap_9. Callers keep the id in that
			// range, as SetData does.
			UISprite iconSprite = icon.GetComponent<UISprite>();
			
			// アイコン更新
			iconSprite.spriteName = _tapSkillName[int.Parse(monster.TapSkillId)];
		}
		
		/// <summary>
		/// モンスターオブジェクトに設定するアイコンの更新
		/// </summary>
		/// <param name="icon">アイコンオブジェクト</param>
		/// <param name="monster">モンスターデータ</param>
		public void MonsterIconSetSprite(GameObject icon, OtherUser monster)
		{
			UISprite iconSprite = icon.GetComponent<UISprite>();

			// アイコンプレハブが読み込まれているかを確認
			GameObject iconResource = GameHelper.GetMonsetrIconAtlas(monster.LeaderMonsterModelId);
			// アイコンプレハブがnullでなければスプライトを更新(nullの場合は過去に一度も読みこまれていないため無視)
			if(iconResource != null)
			{
				// An atlas is assigned only when the icon prefab for this model is already loaded;
				// otherwise the sprite keeps whatever atlas it had.
				iconSprite.atlas = iconResource.GetComponent<UIAtlas>();
			}

			// アイコンのアトラスがnullでなければスプライトを更新
			if(iconSprite.atlas != null)
			{
				// Skipped when the sprite has no atlas at all, which leaves the previous sprite
				// name in place.
				iconSprite.spriteName = GameHelper.GenerateMonsterIconName(monster.LeaderMonsterModelId, true);
			}
			
			UIButton iconBtn = icon.GetComponent<UIButton>();
			if(iconBtn != null)
			{
				// Copies the new sprite name to the button's normal sprite so the button's normal
				// state shows this monster's icon.
				iconBtn.normalSprite = iconSprite.spriteName;
			}
		}
		
		/// <summary>
		/// モンスターオブジェクトに設定するアイコンの更新
		/// </summary>
		/// <param name="icon">右アイコンオブジェクト</param>
		/// <param name="monster">モンスターデータ</param>
		public void MonsterIconRightSetSprite(GameObject icon, OtherUser monster)
		{
			// 表示する右アイコンの種類を取得
			long type = monster.LeaderSkillUpCount; 					// 進化+1～4
			// Counts above 4 share the +4 icon, so 7 gives icon_powerup_4; 0 or less hides the
			// icon. The clamp keeps the index inside the name table.
			if(type > 4)
			{
				type = 4;
			}
			
			// 右アイコンスプライト名更新
			if(type > 0)
			{
				icon.SetActive(true);
				UISprite right_icon = icon.GetComponent<UISprite>();	// 右アイコンスプライト
				right_icon.spriteName = right_icon_name[type];			// アイコン更新
			}
			else
			{
				icon.SetActive(false);
			}
		}
	}
}

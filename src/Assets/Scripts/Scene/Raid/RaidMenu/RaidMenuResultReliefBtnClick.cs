/*
 * Handles the summon confirm button. After the shared scale tween it either calls
 * OnServerSummonConnector_, when at least one ticket is held, or swaps the summon warning for a
 * no-ticket warning. Both paths hide the click mask, play the sound, and destroy RaidMenuData's
 * DetaileMonsterObj if it exists.
 */
using UnityEngine;

namespace Pluto.Raid
{
	public class RaidMenuSummonsBtnClick : MonoBehaviour
	{
		private RaidMenuData _raidmenuData;					// 共有データクラス
		
		/// <summary>
		/// A value of 0 sets RaidWork.IsFullAttack to false; any other value sets it to true.
		/// </summary>
		public int AttckType = 0;
		
		[SerializeField]
		private string _seName;
		
		// Use this for initialization
		private void Awake()
		{
			_raidmenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
		}
		
		// 召還ボタンクリックアニメーション
		public void BtnClickAnim()
		{
			TweenScale btnClickAnime = _raidmenuData.SetBtnClickAnime( this.gameObject );
			btnClickAnime.ResetToBeginning();
			btnClickAnime.PlayForward();
			// The ticket count is read when the tween starts, not when it finishes.
			if( 1 <= _raidmenuData.CheckInfoRaidResponse.TicketNum )
			{
				EventDelegate.Add( btnClickAnime.onFinished, this.ReliefBtnClick );
			}
			else
			{
				EventDelegate.Add( btnClickAnime.onFinished, this.NoTicket );
			}
		}
		
		// No ticket
		public void NoTicket()
		{
			_raidmenuData.SetMaskDisp( false );							// 多重クリック防止
			_raidmenuData.ShowBossFlag = false;							// 強制アップデート
			_raidmenuData.AttackListUpdateFlag = false;					// 攻撃リスト強制アップデート
			if( _raidmenuData.DetaileMonsterObj != null )
			{
				// 生成物を破棄
				UnityEngine.Object.DestroyImmediate( _raidmenuData.DetaileMonsterObj, true );
				_raidmenuData.DetaileMonsterObj = null;
			}
			
			GameObject scene_obj = GameObject.Find("RaidMenu");
			SceneRaidMenu scene = scene_obj.GetComponent<SceneRaidMenu>();
			
			// The summon dialog is hidden before the no-ticket dialog is shown.
			scene.WarningDisp(false, "WarningRaidMenuSummons", string.Empty);
			scene.WarningDisp(true, "WarningNoTicket", string.Empty);
			
			_raidmenuData.SePlay( _seName );							// SE再生
		}
		
		// リリーフボタンクリック
		public void ReliefBtnClick()
		{
			_raidmenuData.SetMaskDisp( false );							// 多重クリック防止
			_raidmenuData.SePlay( _seName );							// SE再生
			GameData.RaidWork rw = Director.GameData.GetRaidWork();
			
			rw.IsFirstRaid = true;
			
			// 選択ボスを保持
			int getBossNo = _raidmenuData.SelectRaidMonster;
			
			// 全滅かリタイアか
			if(AttckType == 0)
			{
				rw.IsFullAttack = false;
			}
			else
			{
				rw.IsFullAttack = true;
			}
			
			// SelectRaidMonster indexes RaidInfo directly, so it must be within the list's range.
			rw.BossName = Localized.Text(_raidmenuData.RaidInfo[getBossNo].Name);
			rw.BossLevel = _raidmenuData.RaidInfo[getBossNo].Level.ToString();
			
			if( _raidmenuData.DetaileMonsterObj != null )
			{
				// 生成物を破棄
				UnityEngine.Object.DestroyImmediate( _raidmenuData.DetaileMonsterObj, true );
				_raidmenuData.DetaileMonsterObj = null;
			}
			
			// RaidWork is filled and the detail object removed before this call.
			_raidmenuData.OnServerSummonConnector_();
		}
		
		// Use this for initialization
		private void Start()
		{
		}

		// Update is called once per frame
		void Update ()
		{
		}
	}
}

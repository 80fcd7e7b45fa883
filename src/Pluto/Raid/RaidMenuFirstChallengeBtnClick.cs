/*
 * Handles the first-challenge button of a raid: AttckType 0 starts a normal attack, and any other
 * value a full-power attack that needs enough tickets. After the press tween, FirstReliefBtnClick
 * marks the shared RaidWork as a first raid, sets its full-attack flag, closes the warning and
 * points SceneRaidMenu at SortieMenu. NoTicket instead swaps the dialog for the no-ticket warning.
 */
using UnityEngine;
using System;
using Pack = GameHelper;	// 変更時は必ずファイル内でReplace ( PackName -> Pack )これがないとサバイバル側にコピーした時不正なクラス参照となる

namespace Pluto.Raid{
	public class RaidMenuFirstChallengeBtnClick : MonoBehaviour {
		
		RaidMenuData _raidmenuData;
		
		/// <summary>
		/// 0 means a normal attack; any non-zero value is treated as full power, both in the ticket
		/// check and in FirstReliefBtnClick.
		/// </summary>
		public int AttckType;
		
		[SerializeField]
		private string _seName;
		
		// Use this for initialization
		void Awake () {
			_raidmenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
		}
		
		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		}
		
		/*
		 * 
		 * 初回挑戦_フルパワー初回挑戦
		 * 
		 */
		public void FirstBtnClickAnim(){
			TweenScale btnTween = _raidmenuData.SetBtnClickAnime(gameObject);
			
			btnTween.ResetToBeginning();
			btnTween.PlayForward();
			if(AttckType==0){
				EventDelegate.Add(btnTween.onFinished,this.FirstReliefBtnClick);
			}else{
				// Tickets are checked when the press starts, not when the tween ends; for example,
				// FullPowerCost 3 with TicketNum 3 proceeds, while TicketNum 2 goes to NoTicket.
				if(_raidmenuData.SummonRaidResponse.SummonRaid.FullPowerCost<=_raidmenuData.CheckInfoRaidResponse.TicketNum){
					EventDelegate.Add(btnTween.onFinished,this.FirstReliefBtnClick);
				}else{
					EventDelegate.Add(btnTween.onFinished,this.NoTicket);
				}
			}
		}
		
		public void NoTicket(){
			_raidmenuData.SetMaskDisp(false);
			_raidmenuData.ShowBossFlag = false;
			_raidmenuData.AttackListUpdateFlag = false;
			
			if( _raidmenuData.DetaileMonsterObj!=null)
			{
				UnityEngine.Object.DestroyImmediate(_raidmenuData.DetaileMonsterObj,true);
				_raidmenuData.DetaileMonsterObj = null;
			}
			SceneRaidMenu rootobg = GameObject.Find("RaidMenu").GetComponent<SceneRaidMenu>();
            rootobg.WarningDisp(false, "WarningRaidMenuFirstChallenge");
			// The first-challenge warning is hidden before the no-ticket warning is shown, so only
			// the latter stays open.
			rootobg.WarningDisp(true, "WarningNoTicket");
            _raidmenuData.SePlay(_seName);
		}
		public void FirstReliefBtnClick() {
			
			_raidmenuData.SetMaskDisp(false);
			_raidmenuData.SePlay(_seName);
			_raidmenuData.AttackListUpdateFlag = false;
			
			GameData.RaidWork work = Director.GameData.GetRaidWork();
			
			GameHelper.Log("<color=red>InfoRaidID:"+_raidmenuData.InfoRaidID+"</color>");
			GameHelper.Log("<color=red>InfoRaidHP:"+_raidmenuData.InfoRaidHP+"</color>");
			GameHelper.Log("<color=yellow>Select RaidID:"+work.RaidID+"</color>");
			// IsFirstRaid is always set true here; IsFullAttack follows AttckType the same way the
			// ticket check did, and unlike NoTicket this path leaves ShowBossFlag unchanged.
			work.IsFirstRaid = true;
			
			if(AttckType==0){
				work.IsFullAttack = false;
			}else{
				work.IsFullAttack = true;
			}
			
			if( _raidmenuData.DetaileMonsterObj!=null)
			{
				UnityEngine.Object.DestroyImmediate(_raidmenuData.DetaileMonsterObj,true);
				_raidmenuData.DetaileMonsterObj = null;
			}
			SceneRaidMenu rootobg = GameObject.Find("RaidMenu").GetComponent<SceneRaidMenu>();
			rootobg.WarningDisp(false, "WarningRaidMenuFirstChallenge");
			// The scene name and root_id are only stored on SceneRaidMenu; this method does not
			// load the scene itself.
			rootobg.ChangeSceneName = "SortieMenu";
			rootobg.root_id = 1;
		}
	}
}

/*
 * Closes the raid menu's confirmation dialogs in seven variants (ReChallenge, Challenge,
 * FirstChallenge, Summons, Result, AfterResult, ResultEdit), each through a pair of methods. The
 * ...Anim method, hooked to the button, plays the shared press tween and queues the matching
 * ...Click handler to run when the tween ends. Each handler turns the mask display off, plays the
 * configured sound, clears display flags on the shared RaidMenuData, destroys any monster detail
 * object, hides its own warning through SceneRaidMenu and unloads unused assets. The variants
 * differ in which flags they clear and in the warning name, and three of them end with one more
 * call.
 */
using UnityEngine;
using System;
using Pack = GameHelper;	// 変更時は必ずファイル内でReplace ( PackName -> Pack )これがないとサバイバル側にコピーした時不正なクラス参照となる

namespace Pluto.Raid{
	public class RaidMenuDlogCloseBtn : MonoBehaviour {
		
		/// <summary>
		/// Shared raid-menu state found in Awake; every handler below reads and writes it.
		/// </summary>
		RaidMenuData _raidmenuData;
		
		/// <summary>
		/// Sound name passed to SePlay when a dialog closes, set per button in the inspector; the
		/// same field serves whichever handler this button is wired to.
		/// </summary>
		[SerializeField]
		private string	_seName;
		
		// Use this for initialization
		void Awake () {
			// GameObject.Find only finds active objects, so an active object named RaidMenuData
			// must exist when this component wakes.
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
		 * 再挑戦
		 * 
		 */
		public void ReChallengeCloseBtnClickAnim(){
			// Reset before playing so a repeated press restarts the scale tween from its first
			// frame; the close handler runs from onFinished, so the dialog stays open until the
			// press animation completes.
			TweenScale btnTween = _raidmenuData.SetBtnClickAnime(gameObject);
			
			btnTween.ResetToBeginning();
			btnTween.PlayForward();
			EventDelegate.Add(btnTween.onFinished,this.ReChallengeCloseBtnClick);
			
		}
		
		public void ReChallengeCloseBtnClick() {
			
			_raidmenuData.SetMaskDisp(false);
			_raidmenuData.SePlay(_seName);
			_raidmenuData.ShowBossFlag = false;
			_raidmenuData.AttackListUpdateFlag = false;
			
			// DetaileMonsterObj is null when no detail view was opened; DestroyImmediate with true
			// also permits destroying it if it is an asset, and clearing the reference keeps later
			// null checks from touching it again.
			if( _raidmenuData.DetaileMonsterObj!=null)
			{
				UnityEngine.Object.DestroyImmediate(_raidmenuData.DetaileMonsterObj,true);
				_raidmenuData.DetaileMonsterObj = null;
			}
			SceneRaidMenu rootobg = GameObject.Find("RaidMenu").GetComponent<SceneRaidMenu>();
			rootobg.WarningDisp(false, "WarningRaidMenuReChallenge");
			// Runs after the detail object is destroyed, so assets that only it used are no longer
			// referenced and can be released.
			Resources.UnloadUnusedAssets();
		}
		
		/*
		 * 
		 * 挑戦
		 * 
		 */
		public void ChallengeCloseBtnClickAnim(){
			TweenScale btnTween = _raidmenuData.SetBtnClickAnime(gameObject);
			
			btnTween.ResetToBeginning();
			btnTween.PlayForward();
			EventDelegate.Add(btnTween.onFinished,this.ChallengeCloseBtnClick);
			
		}
		
		public void ChallengeCloseBtnClick() {
			
			_raidmenuData.SetMaskDisp(false);
			_raidmenuData.SePlay(_seName);
			_raidmenuData.ShowBossFlag = false;
			_raidmenuData.AttackListUpdateFlag = false;
			
			if( _raidmenuData.DetaileMonsterObj!=null)
			{
				UnityEngine.Object.DestroyImmediate(_raidmenuData.DetaileMonsterObj,true);
				_raidmenuData.DetaileMonsterObj = null;
			}
			SceneRaidMenu rootobg = GameObject.Find("RaidMenu").GetComponent<SceneRaidMenu>();
			rootobg.WarningDisp(false, "WarningRaidMenuChallenge");
			Resources.UnloadUnusedAssets();
		}
		
		
		/*
		 * 
		 * 初回
		 * 
		 */
		public void FirstChallengeCloseBtnClickAnim(){
			TweenScale btnTween = _raidmenuData.SetBtnClickAnime(gameObject);
			
			btnTween.ResetToBeginning();
			btnTween.PlayForward();
			EventDelegate.Add(btnTween.onFinished,this.FirstChallengeCloseBtnClick);
			
		}
		
		public void FirstChallengeCloseBtnClick() {
			
			_raidmenuData.SetMaskDisp(false);
			_raidmenuData.SePlay(_seName);
			_raidmenuData.ShowBossFlag = false;
			_raidmenuData.AttackListUpdateFlag = false;
			
			if( _raidmenuData.DetaileMonsterObj!=null)
			{
				UnityEngine.Object.DestroyImmediate(_raidmenuData.DetaileMonsterObj,true);
				_raidmenuData.DetaileMonsterObj = null;
			}
			SceneRaidMenu rootobg = GameObject.Find("RaidMenu").GetComponent<SceneRaidMenu>();
			rootobg.WarningDisp(false, "WarningRaidMenuFirstChallenge");
			Resources.UnloadUnusedAssets();
			// Only the FirstChallenge close calls OnServerRaidInfoUpdateConnector_ after cleanup.
			_raidmenuData.OnServerRaidInfoUpdateConnector_();
		}
		
		/*
		 * 
		 * 再召喚
		 * 
		 */
		public void SummonsCloseBtnClickAnim(){
			TweenScale btnTween = _raidmenuData.SetBtnClickAnime(gameObject);
			
			btnTween.ResetToBeginning();
			btnTween.PlayForward();
			EventDelegate.Add(btnTween.onFinished,this.SummonsCloseBtnClick);
			
		}
		
		public void SummonsCloseBtnClick() {
			// Summons plays the sound before clearing the mask, and clears
			// RaidChallengeInfoUpdateFlag rather than AttackListUpdateFlag.
			_raidmenuData.SePlay(_seName);
			_raidmenuData.SetMaskDisp(false);
			_raidmenuData.ShowBossFlag = false;
			_raidmenuData.RaidChallengeInfoUpdateFlag = false;
			
			if( _raidmenuData.DetaileMonsterObj!=null)
			{
				UnityEngine.Object.DestroyImmediate(_raidmenuData.DetaileMonsterObj,true);
				_raidmenuData.DetaileMonsterObj = null;
			}
			SceneRaidMenu rootobg = GameObject.Find("RaidMenu").GetComponent<SceneRaidMenu>();
			rootobg.WarningDisp(false, "WarningRaidMenuSummons");
			Resources.UnloadUnusedAssets();
		}
		/*
		 * 
		 * 結果発表
		 * 
		 */
		public void ResultCloseBtnClickAnim(){
			TweenScale btnTween = _raidmenuData.SetBtnClickAnime(gameObject);
			
			btnTween.ResetToBeginning();
			btnTween.PlayForward();
			EventDelegate.Add(btnTween.onFinished,this.ResultCloseBtnClick);
			
		}
		
		public void ResultCloseBtnClick() {
			_raidmenuData.SePlay(_seName);
			_raidmenuData.SetMaskDisp(false);
			_raidmenuData.ShowBossFlag = false;
			// Both result variants clear the two result-list flags instead of the attack-list
			// flag.
			_raidmenuData.RaidResultInfoUpdateFlag = false;
			_raidmenuData.AttackResultListUpdateFlag = false;
			
			if( _raidmenuData.DetaileMonsterObj!=null)
			{
				UnityEngine.Object.DestroyImmediate(_raidmenuData.DetaileMonsterObj,true);
				_raidmenuData.DetaileMonsterObj = null;
			}
			SceneRaidMenu rootobg = GameObject.Find("RaidMenu").GetComponent<SceneRaidMenu>();
			rootobg.WarningDisp(false, "WarningRaidMenuResult");
			Resources.UnloadUnusedAssets();
			// DeleteRaidBoss runs last, after the warning is hidden and assets are unloaded;
			// AfterResultCloseBtnClick repeats this sequence with its own warning name.
			_raidmenuData.DeleteRaidBoss();
		}
		/*
		 * 
		 * 救援
		 * 
		 */
		public void AfterResultCloseBtnClickAnim(){
			TweenScale btnTween = _raidmenuData.SetBtnClickAnime(gameObject);
			
			btnTween.ResetToBeginning();
			btnTween.PlayForward();
			EventDelegate.Add(btnTween.onFinished,this.AfterResultCloseBtnClick);
			
		}
		
		public void AfterResultCloseBtnClick() {
			_raidmenuData.SePlay(_seName);
			_raidmenuData.SetMaskDisp(false);
			_raidmenuData.ShowBossFlag = false;
			_raidmenuData.RaidResultInfoUpdateFlag = false;
			_raidmenuData.AttackResultListUpdateFlag = false;
			
			if( _raidmenuData.DetaileMonsterObj!=null)
			{
				UnityEngine.Object.DestroyImmediate(_raidmenuData.DetaileMonsterObj,true);
				_raidmenuData.DetaileMonsterObj = null;
			}
			SceneRaidMenu rootobg = GameObject.Find("RaidMenu").GetComponent<SceneRaidMenu>();
			rootobg.WarningDisp(false, "WarningRaidMenuAfterResult");
			Resources.UnloadUnusedAssets();
			_raidmenuData.DeleteRaidBoss();
		}
		/*
		 * 
		 * エディット結果発表
		 * 
		 */
		public void ResultEditCloseBtnClickAnim(){
			TweenScale btnTween = _raidmenuData.SetBtnClickAnime(gameObject);
			
			btnTween.ResetToBeginning();
			btnTween.PlayForward();
			EventDelegate.Add(btnTween.onFinished,this.ResultEditCloseBtnClick);
			
		}
		
		public void ResultEditCloseBtnClick() {
			_raidmenuData.SePlay(_seName);
			_raidmenuData.SetMaskDisp(false);
			// ResultEdit clears only ShowBossFlag and leaves every list update flag as it was.
			_raidmenuData.ShowBossFlag = false;
			
			if( _raidmenuData.DetaileMonsterObj!=null)
			{
				UnityEngine.Object.DestroyImmediate(_raidmenuData.DetaileMonsterObj,true);
				_raidmenuData.DetaileMonsterObj = null;
			}
			SceneRaidMenu rootobg = GameObject.Find("RaidMenu").GetComponent<SceneRaidMenu>();
			rootobg.WarningDisp(false, "WarningRaidMenuResultEdit");
			Resources.UnloadUnusedAssets();
		}

	}
}

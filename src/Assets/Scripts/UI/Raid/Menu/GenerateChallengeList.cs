/*
 * Builds the grid of attackers for one raid boss, one cell per RaidAttackerInfo entry whose BossId
 * matches the chosen boss, showing name and damage. RaidMenuData is the shared state: when its
 * AttackListUpdateFlag is false, LateUpdate sets it true, clears the grid and rebuilds it, so any
 * code that sets it false asks for one rebuild. After each rebuild the grid and scroll view are
 * repositioned, and the participant count label and the "no attack" text are refreshed.
 */
using UnityEngine;

namespace Pluto.Raid
{
	//チャレンジ参加者リストリストを生成
	public class GenerateChallengeList : MonoBehaviour
	{
		GameObject sc;
		GameObject grd;
		public GameObject ChallengeObj;
		RaidMenuData _raidmenuData;
		int nextId;
		long joinNum;
		public GameObject NoAttackFont;
		[SerializeField]
		int _challengemode;
		string raidId;

		void Awake ()
		{
			sc = gameObject;
			grd = sc.transform.Find ("ChallengeGrid").gameObject;
			nextId = 0;
			joinNum = 0;

			_raidmenuData = GameObject.Find ("RaidMenuData").GetComponent<RaidMenuData> ();
		}
		
		// Use this for initialization
		void Start ()
		{
		
		}

		void LateUpdate()
		{
			// The flag is set back to true before the rebuild, so the list is rebuilt once per
			// request and not every frame.
			if (!_raidmenuData.AttackListUpdateFlag)
			{
				_raidmenuData.AttackListUpdateFlag = true;
				DeleteCell ();
				GenerateList ();
			}
		}
		
		//アプリが中断から復帰したとき更新処理をする
		void OnApplicationPause (bool pauseStatus)
		{
			if (pauseStatus)
			{
			}
			else
			{
				_raidmenuData.AttackListUpdateFlag = true;
				
				GameHelper.Log("スリープから復帰:");
				//通信でエラー出るので一度弾く

				_raidmenuData.ShowBossFlag = false;
				// The flag ends up false here, so the next LateUpdate clears and rebuilds the list
				// after the app resumes.
				_raidmenuData.AttackListUpdateFlag = false;

				if(_raidmenuData.DetaileMonsterObj != null)
				{
					DestroyImmediate(_raidmenuData.DetaileMonsterObj,true);
					_raidmenuData.DetaileMonsterObj = null;
				}

				SceneRaidMenu _scn = GameObject.Find("RaidMenu").GetComponent<SceneRaidMenu>();
				// Mode 0 shows the challenge warning; any other mode shows the rechallenge one.
				if(_challengemode == 0)
				{
					_scn.WarningDisp(false,"WarningRaidMenuChallenge",string.Empty);
				}
				else
				{
					_scn.WarningDisp(false,"WarningRaidMenuReChallenge",string.Empty);
				}

				Resources.UnloadUnusedAssets();
			}
		}

		public void GenerateList2()
		{
			// Adds one cell named "SummonBtn" with no labels filled in; the grid and scroll view
			// are then re-laid out as in GenerateList.
			GameObject obj = (GameObject)Instantiate(ChallengeObj,Vector3.zero,Quaternion.identity);
			obj.transform.parent = this.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.parent = grd.transform;
			obj.name = "SummonBtn";
			
			var grid = (grd.GetComponent("UIGrid") as UIGrid);
			grid.Reposition();
			
			// ScrollView にも位置情報を反映させるように依頼
			var scrollView = sc.GetComponentInChildren<UIScrollView>();
			scrollView.ResetPosition();
		}

		public void GenerateList()
		{
			raidId = string.Empty;

			if(_challengemode == 0)
			{
				// チャレンジのチャレンジリスト生成
				int selectMonNum = _raidmenuData.SelectRaidMonster;					// 選択しているボスのリスト番号
				// SelectRaidMonster is used as an index into RaidInfoChallengeTmp, so it must be
				// in range for that list.
				raidId = _raidmenuData.RaidInfoChallengeTmp[selectMonNum].Id;		// 選択しているボスすべての討伐者リストが欲しい
			}
			else
			{
				// リチャレンジの結果リスト生成

				raidId = _raidmenuData.RaidResult.Id;								// 前回戦ったボスを特定する

			}

			// The count restarts at zero on each build, so the label shows only the cells made by
			// this pass.
			nextId = 0;
			joinNum = 0;
			foreach(Pluto.Model.RaidAttackerInfo raidAttacker in _raidmenuData.RaidAttackerInfo)
			{
				//指定したボスのデータ以外は生成・表示しない
				if(raidId != raidAttacker.BossId) continue;
				
				GameObject obj = (GameObject)Instantiate(ChallengeObj,Vector3.zero,Quaternion.identity);
				obj.transform.parent = this.transform;
				obj.transform.localScale = Vector3.one;
				obj.transform.parent = grd.transform;

				obj.name = "SummonBtn" + nextId;

				UILabel playerNameLabel = obj.transform.Find ("PlayerNameFont").GetComponent<UILabel> ();
				playerNameLabel.text = raidAttacker.UserName;

				UILabel damageNumLabel = obj.transform.Find ("DamageNumFont").GetComponent<UILabel> ();
				int damageNum = (int)raidAttacker.Damage;
				// The "#,0" pattern adds group separators and always prints at least one digit,
				// e.g. 1234567 becomes "1,234,567" under a culture that groups with commas, and 0
				// becomes "0".
				string damageNumStr = string.Format("{0:#,0}",damageNum);
				damageNumLabel.text = damageNumStr;

				// 参加者数ｶｳﾝﾄ
				joinNum++;
			}
			
			var grid = (grd.GetComponent("UIGrid") as UIGrid);
			grid.Reposition();
			
			// ScrollView にも位置情報を反映させるように依頼
			var scrollView = sc.GetComponentInChildren<UIScrollView>();
			scrollView.ResetPosition();

			// 参加者数表示
			SetJoinNumber ();

			// With no matching attackers the grid stays empty and the "no attack" text is shown in
			// its place.
			if(joinNum == 0)
			{
				NoAttackFont.SetActive(true);
			}
			else
			{
				NoAttackFont.SetActive(false);
			}
		}

		private void SetJoinNumber()
		{
			GameObject obj = GameObject.Find ("ChallengeParticipantsBG").gameObject;		// 討伐者人数ラベル
			UILabel numLabel = obj.transform.Find ("ParticipantsNumFont").GetComponent<UILabel> ();
			long joinnum = joinNum;
			numLabel.text = joinnum.ToString (); 
		}

		public void DeleteCell()
		{
			// グリッド以下のすべてのセルを削除
			if (grd != null)
			{
				Transform transform = grd.transform;
				// The loop stops only because NGUITools.Destroy takes each child out of the grid
				// at once; if the child stayed attached, childCount would not drop.
				while(transform.childCount > 0)
				{
					NGUITools.Destroy(transform.GetChild(0).gameObject);
				}
			}
		}
	}
}

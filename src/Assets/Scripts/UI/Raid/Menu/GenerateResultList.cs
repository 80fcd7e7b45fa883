/*
 * Builds the attack result grid for the selected raid boss: one cell per RaidAttackerInfo entry
 * whose BossId matches the boss chosen from RaidInfo, showing name and damage. On the player's own
 * row the arrow button is hidden. On every other row the arrow, friend request and replay buttons
 * are given the attacker's user id and friend state. The build runs from OnEnable only while
 * AttackResultListUpdateFlag is false, and the flag is then set, so later enables reuse the list
 * until other code clears the flag. Participant count and the "no attack" text are updated last.
 */
using UnityEngine;

namespace Pluto.Raid
{
	public class GenerateResultList : MonoBehaviour
	{
		GameObject sc;
		GameObject grd;
		public GameObject ResultObj;
		RaidMenuData _raidmenuData;
		int nextId;
		long joinNum;
		public GameObject NoAttackFont;

		void Awake ()
		{
			sc = gameObject;
			grd = sc.transform.Find ("ResultGrid").gameObject;
			nextId = 0;
			joinNum = 0;

			_raidmenuData = GameObject.Find ("RaidMenuData").GetComponent<RaidMenuData> ();
		}
		//最初の1回のみ、クエリー更新終わってるのに生成がおわらん事故を防ぐ
		//パネルが立ったら生成する
		void OnEnable ()
		{
			//1回だけ生成する
			if (!_raidmenuData.AttackResultListUpdateFlag)
			{
				// The flag is set before the build, so enabling the panel again does not rebuild
				// until the flag is cleared elsewhere.
				_raidmenuData.AttackResultListUpdateFlag = true;
				DeleteCell ();
				GenerateList ();
			}
		}
		
		// Use this for initialization
		void Start ()
		{
		
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}

		public void GenerateList()
		{
			int selectMonNum = _raidmenuData.SelectRaidMonster;
			// Here the boss id comes from RaidInfo, and SelectRaidMonster must be a valid index
			// into that list.
			string raidId = _raidmenuData.RaidInfo[selectMonNum].Id;
			
			nextId = 0;
			joinNum = 0;
			foreach(Pluto.Model.RaidAttackerInfo raidAttacker in _raidmenuData.RaidAttackerInfo)
			{
				//指定したボスのデータ以外は生成・表示しない
				if(raidId != raidAttacker.BossId) continue;

				GameObject obj = (GameObject)Instantiate(ResultObj,Vector3.zero,Quaternion.identity);
				obj.transform.parent = this.transform;
				obj.transform.localScale = Vector3.one;
				obj.transform.parent = grd.transform;
				
				obj.name = "ResultBtn" + nextId;

				GameObject arrowBtnObj = obj.transform.FindChild("ArrowBtn").gameObject;
				// The player's own row gets no arrow button, so none of the buttons below are set
				// up for it.
				if (raidAttacker.UserId == UniqueComponent<gv>.Instance.My.UserId)
				{
					arrowBtnObj.SetActive(false);
				}
				else
				{
					arrowBtnObj.SetActive(true);
					
					//おせったいする「フレンドではない」と青ボタン
					RaidMenuMemberInfoBtn raidInfoBtn = obj.transform.FindChild("ArrowBtn").GetComponent<RaidMenuMemberInfoBtn>();
					// Only the exact string "1" counts as a friend; any other value, empty
					// included, is treated as not a friend.
					if (raidAttacker.UserFriend == "1")
					{
						//フレンド	
						raidInfoBtn.isFriend = true;
					}
					else
					{
						//フレンドではない
						raidInfoBtn.isFriend = false;
					}

					//リクエストボタン
					RaidMenuMemberFrirendRequestBtn raidFriendRequestBtn = obj.transform.FindChild("FriendRequestBtn").GetComponent<RaidMenuMemberFrirendRequestBtn>();
					// The request and both replay buttons all receive the same attacker user id.
					raidFriendRequestBtn.attackerID = raidAttacker.UserId;		//ユーザID

					//リプレイボタン
					RaidMenuMemberReplayBtn raidReplayBtn = obj.transform.FindChild("ReplayBtn").GetComponent<RaidMenuMemberReplayBtn>();
					raidReplayBtn.attackerID = raidAttacker.UserId;		//ユーザID
					
					//これも保存してしまったので一応パラメータだけ持っておく
					RaidMenuMemberReplayBtn raidReplaySingleBtn = obj.transform.FindChild("ReplaySingleBtn").GetComponent<RaidMenuMemberReplayBtn>();
					raidReplaySingleBtn.attackerID = raidAttacker.UserId;		//ユーザID
				}

				UILabel playerNameLabel = obj.transform.Find ("PlayerNameFont").GetComponent<UILabel> ();
				playerNameLabel.text = raidAttacker.UserName;
				
				UILabel damageNumLabel = obj.transform.Find ("DamageNumFont").GetComponent<UILabel> ();
				int damageNum = (int)raidAttacker.Damage;
				// Damage is shown with group separators, e.g. 98765 becomes "98,765" under a
				// culture that groups with commas.
				string damageNumStr = string.Format("{0:#,0}",damageNum);
				damageNumLabel.text = damageNumStr;
		
				nextId++;
				
				// 参加者数ｶｳﾝﾄ
				joinNum++;
			}
			
			var grid = (grd.GetComponent("UIGrid") as UIGrid);
			grid.Reposition();

			// ScrollView にも位置情報を反映させるように依頼
			var scrollView = sc.GetComponentInChildren<UIScrollView>();
			scrollView.ResetPosition();

			//参加者数表示
			SetParticipantsNumber ();

			// joinNum counts only the rows made for this boss, so zero means no one attacked it
			// and the placeholder text is shown.
			if(joinNum == 0)
			{
				NoAttackFont.SetActive(true);
			}
			else
			{
				NoAttackFont.SetActive(false);
			}
		}

		private void SetParticipantsNumber()
		{
			GameObject obj = GameObject.Find ("ResultParticipantsBG").gameObject;			// 参加者人数ラベル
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
				// The loop ends only because NGUITools.Destroy removes each child from the grid at
				// once, so childCount falls each pass.
				while(transform.childCount > 0)
				{
					NGUITools.Destroy(transform.GetChild(0).gameObject);
				}
			}

		}
	}
}

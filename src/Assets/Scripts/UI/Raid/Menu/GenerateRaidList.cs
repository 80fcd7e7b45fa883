/*
 * Rebuilds the raid boss list when RaidMenuData asks for it. Update waits until the first raid
 * info response exists, then uses RaidListUpdateFlag to trigger a single rebuild: it clears the
 * cells and checks whether the player has a live boss they summoned. If not, a player summon
 * button is added above the grid and the grid is moved down. GenerateList then makes one cell per
 * RaidInfo entry after the first, with name, level, summoner, HP text, a width-scaled HP gauge,
 * and timing and status values passed on to the cell's RaidMenuRaidListBtn.
 */
using System;
using UnityEngine;

namespace Pluto.Raid
{
	public class GenerateRaidList : MonoBehaviour
	{
		GameObject sc;
		GameObject grd;

		public GameObject PlayerObj;
		public GameObject OtherObj;
		RaidMenuData _raidmenuData;

		int nextId;

		UISprite Gauge;
		GameObject GaugeObj;
		
		void Awake ()
		{
			sc = gameObject;
			grd = sc.transform.Find ("RaidGrid").gameObject;
			
			_raidmenuData = GameObject.Find ("RaidMenuData").GetComponent<RaidMenuData> ();
			
			nextId = 0;
		}
		
		// Use this for initialization
		void Start ()
		{
		
		}
		
		// Update is called once per frame
		void Update ()
		{

			//初回通信時はスルー
			if (_raidmenuData.CheckInfoRaidResponse == null)
			{
				return;
			}
			
			if (_raidmenuData.RaidListUpdateFlag)
			{
				// The flag is cleared before rebuilding, so one request gives one rebuild; nextId
				// restarts at 0 so the first RaidInfo entry is skipped again.
				_raidmenuData.RaidListUpdateFlag = false;
				nextId = 0;
				DeleteCell ();
				GenerateCheck ();
			}
		}

		void GenerateCheck()
		{
			bool flg = false;
			
			foreach (Pluto.Model.RaidInfo raidInfo in _raidmenuData.RaidInfo)
			{
				// The player counts as having summoned only if some entry is both summoned by them
				// and still alive; a dead self-summoned boss still brings the summon button back.
				if (raidInfo.SummonStatus == gv.RaidSummonStatus.Self && raidInfo.AliveStatus == gv.RaidAliveStatus.Alive)
				{
					flg = true;
				}
			}

			if (flg == false) //自分で募集をかけていない場合
			{
				AddPlayerSummonBtn ();
				GenerateList ();
                // Pushes the grid down to leave room for the summon button placed at y 246; when
                // the button is not added, the grid keeps its current position.
                grd.transform.localPosition = new Vector3(-169, 95, 0);
			}
			else
			{
				GenerateList (); 
			}
		}

		private void AddPlayerSummonBtn()
		{
			//自分で募集をかけていない場合はボタンをつくる
			GameObject obj = NGUITools.AddChild (sc, PlayerObj);
            obj.transform.localPosition = new Vector3(-169, 246, 0);
			// nextId is 0 at this point, so this button is always "SummonBtn0", which is the name
			// DeleteCell looks for.
			obj.name = "SummonBtn" + nextId;
		}

		private void SetGaugeBar(long baseHP,long nowHP)
		{
			// The gauge is 310 units wide when full and scales linearly, e.g. baseHP 1000 and
			// nowHP 250 gives 310*250/1000 = 77 after integer division.
			long gauge = 310*nowHP/baseHP;
			
			UIRect uiRect = Gauge.GetComponent<UIRect>();
			Vector3 position = uiRect.transform.localPosition;
			// The local position read before SetRect is written back afterwards, so only the size
			// of the bar changes.
			uiRect.SetRect(0,0,gauge,16);
			uiRect.transform.localPosition = position;
		}
		
		public void GenerateList ()
		{
            foreach (Pluto.Model.RaidInfo raidInfo in _raidmenuData.RaidInfo)
			{
                // With nextId starting at 0, the first RaidInfo entry never gets a cell, and the
                // cells that are made are numbered from 1.
                if (nextId == 0)     //nextID=0は自分の募集リストにいるので、除外する。
                {
                    nextId++;
                    continue;
                }

				GameObject obj = (GameObject)Instantiate(OtherObj,Vector3.zero,Quaternion.identity);
				obj.transform.parent = this.transform;
				obj.transform.localScale = Vector3.one;
				obj.transform.parent = grd.transform;
				
				obj.name = "SummonBtn" + nextId;
				
				UILabel bossNameLabel = obj.transform.Find ("BossNameFont").GetComponent<UILabel> ();
				bossNameLabel.text = Localized.Text(raidInfo.Name);

                UILabel levelLabel = obj.transform.Find("BossLevelFont").GetComponent<UILabel>();
                levelLabel.text = "Lv." + raidInfo.Level.ToString();

                UILabel summonPlayerLabel = obj.transform.Find("SummonPlayerFont").GetComponent<UILabel>();
				summonPlayerLabel.text = raidInfo.SummonerName;

				long maxHP = raidInfo.MaxHp;
				long HP = raidInfo.Hp;
				
				// A boss at zero HP has its gauge hidden, so SetGaugeBar runs only for a nonzero
				// current HP.
				if(HP == 0)
				{
					GaugeObj = obj.transform.Find("GaugeBar").gameObject;
					GaugeObj.SetActive(false);
				}
				else
				{
					Gauge = obj.transform.Find("GaugeBar").GetComponent<UISprite>();
					SetGaugeBar(maxHP,HP);
				}



				NumberOfSprites _Score = obj.transform.FindChild("BossHP").GetComponent<NumberOfSprites>();
                _Score.text = HP.ToString() + "/" + maxHP.ToString();
				
				RaidMenuRaidListBtn raidMR = obj.GetComponent<RaidMenuRaidListBtn>();
				
				//作成時間を現在の時間で指す

                DateTime now = NxDateTime.TaipeiNow();
				string nowTime = now.ToString("yyyy-MM-dd HH:mm:ss");
				// Formatting to whole seconds and parsing back drops the fractional seconds of the
				// current time, so sec is counted from a whole second.
				DateTime nowSummonTime = DateTime.Parse(nowTime);
				
				//戦闘フラグがたったbossかどうか、返す値は戦闘終了までの時間
				DateTime summonTime = raidInfo.LastTime; //一時的な値　その値 - 起動時の値(数値のほうでみているので差分がわからない)
				// A LastTime later than now gives a positive count, e.g. LastTime ten minutes
				// ahead of now gives sec = 600; a LastTime already passed gives a negative count.
				TimeSpan timespan = summonTime - nowSummonTime;
				raidMR.sec = (long)timespan.TotalSeconds; // 差分を代入
				raidMR.raidStatus = (long)raidInfo.SummonStatus;   //ボスステータス確認
				raidMR.raidAliveStatus = (long)raidInfo.AliveStatus;   //ボスステータス確認
				raidMR.raidID = raidInfo.Id;		//ボスIDを代入
				
				raidMR.LastTime = raidInfo.LastTime; // 戦闘終了時間 = ボスが逃げる時間
				
				nextId++;
				
			}
			
			var grid = (grd.GetComponent("UIGrid") as UIGrid);
			grid.Reposition();

			UIScrollView scrollView = sc.GetComponent<UIScrollView>();

			scrollView.ResetPosition();
		}

		public void DeleteCell()
		{
			// グリッド以下のすべてのセルを削除
			if (grd != null)
			{
				Transform transform = grd.transform;
				while(transform.childCount > 0)
				{
					NGUITools.Destroy(transform.GetChild(0).gameObject);
				}
			}
			
			GameObject DeleteObj = null;
			// The player summon button is a child of this object, not of the grid, so the grid
			// loop does not reach it and it is found by name instead.
			DeleteObj= GameObject.Find("SummonBtn0");
			if (DeleteObj != null)
			{
				NGUITools.Destroy(DeleteObj);
			}
		}

	}
}

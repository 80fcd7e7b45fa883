/*
 * Drives one boss entry in the raid list. It picks a summon-status icon, and either counts down
 * the seconds left until LastTime or shows a smash or getaway result. Update ticks RaidTimer about
 * once a second while the boss is alive, and when the count runs out RaidTimer asks RaidMenuData
 * to refresh raid info from the server. A click plays the shared scale tween. When the tween
 * finishes, the selected boss is stored in RaidMenuData and OnServerBossConnector_ or
 * OnServerResultConnector_ is called on the SceneRaidMenu found by name.
 */
using UnityEngine;

namespace Pluto.Raid
{
	public class RaidMenuRaidListBtn : MonoBehaviour
	{
		private float intervalTime = 0f;
		
		private GameObject obj;
		
		// 各種パーツ
		private NumberOfSprites RestTitmer;
		private GameObject smash;
		private GameObject getaway;
		
		// 画像リソースコンポーネント
		private RaidMenuData _raidmenuData;					// 共有データクラス
		
		// UserComponentへあわせる
		[SerializeField]
		public string raidID = null;
		[SerializeField]
		public System.DateTime LastTime = new System.DateTime();
		
		// 画像リソースコンポーネント
		private UISprite		infoLabel;			// 情報表示（ステータス）
		[SerializeField]
		public long sec = 100;						// カウント用変数
		
		[SerializeField]
		private string _seName;
		
		private UILabel RestTitle;
		
		[SerializeField]
		public long raidStatus = 0;						// ステータス
		
		[SerializeField]
		public long raidAliveStatus = 0;					// 生存状態
		
		// Use this for initialization
		private void Awake()
		{
			_raidmenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
			obj = this.gameObject;
			// Awake requires children named RestTitmer, infoLabel, smash, getaway and RestTitle;
			// if one is missing, the chained call throws.
			RestTitmer = obj.transform.FindChild("RestTitmer").GetComponent<NumberOfSprites>();	// 残り時間数字
			infoLabel = obj.transform.FindChild("infoLabel").GetComponent<UISprite>();									// 自分ラベル
			smash = obj.transform.FindChild("smash").gameObject;
			getaway = obj.transform.FindChild("getaway").gameObject;
			RestTitle = obj.transform.FindChild("RestTitle").GetComponent<UILabel>();	// 自分ラベル
		}
		
		// Use this for initialization
		private void Start()
		{
			// An unknown summon status falls back to the self icon.
			switch( raidStatus )
			{
			case (long)RaidStatus_.SELF_RAID:
				this.infoLabel.spriteName = "icon_self";
				break;
				
			case (long)RaidStatus_.RESCUE:
				this.infoLabel.spriteName = "icon_rescue";
				break;
				
			case (long)RaidStatus_.ENTER:
				this.infoLabel.spriteName = "icon_enter";
				break;
				
			default:
				this.infoLabel.spriteName = "icon_self";
				break;
			}
			
			// Only the alive, none and default cases start the countdown text. The two result
			// cases blank the timer and show the matching badge object.
			switch( raidAliveStatus )
			{
			case (long)RaidAliveStatus_.ALIVE:
				RestTitle.text = "残り時間";
				
				RaidTimer();
				break;
				
			case (long)RaidAliveStatus_.DEAD:
				RestTitle.text = "残り時間";
				
				RaidTimer();
				break;
				
			case (long)RaidAliveStatus_.STUN:
				RestTitle.text = "結果";
				
				smash.SetActive(true);
				RestTitmer.text = string.Empty;
				break;
				
			case (long)RaidAliveStatus_.SURVIVE:
				RestTitle.text = "結果";
				
				getaway.SetActive(true);
				RestTitmer.text = string.Empty;
				break;
				
			default:
				RestTitle.text = "残り時間";
				
				RaidTimer();
				break;
			}
			
			SecUpdate ();
		}
		
		private void SecUpdate()
		{
			// The server time is formatted to whole seconds and parsed back, which drops the
			// fraction. So LastTime 12:00:30 against server 12:00:00.7 gives sec 30.
			System.DateTime dateTime = UniqueComponent<gv>.Instance.Now.ServerTime;
			string strDate = dateTime.ToString("yyyy-MM-dd HH:mm:ss");
			System.DateTime dateTime2 = System.DateTime.Parse( strDate );
			System.DateTime dateTime1 = LastTime;
			
			// This is negative when LastTime has already passed.
			System.TimeSpan span = dateTime1 - dateTime2;
			
			this.sec = (long)(span.TotalSeconds);
		}
		
		// Update is called once per frame
		private void Update()
		{
			if( raidAliveStatus == (long)RaidAliveStatus_.ALIVE )
			{
				intervalTime += Time.deltaTime;
           		// intervalTime resets to zero rather than to the excess, so each tick lands
           		// slightly past one second.
           		if( intervalTime >= 1 )
				{
					RaidTimer();
					intervalTime = 0;
				}
			}
		}
		
		// レイドリストボタンクリック
		public void RaidListBtnClick()
		{
			// DEAD (RaidAliveStatus None) ignores clicks, while STUN and SURVIVE both lead to
			// ResultBtnClick.
			switch( raidAliveStatus )
			{
			case (long)RaidAliveStatus_.ALIVE:
				// Alive
				// レイドリストボタンクリックアニメーション
				TweenScale btnClickAnime = _raidmenuData.SetBtnClickAnime( this.gameObject );
				btnClickAnime.ResetToBeginning();
				btnClickAnime.PlayForward();
				EventDelegate.Add( btnClickAnime.onFinished, this.ChallengeBtnClick );
				break;
				
			case (long)RaidAliveStatus_.DEAD:
				// Dead
				break;
			case (long)RaidAliveStatus_.STUN:
				// Smash
				// レイドリストボタンクリックアニメーション
				btnClickAnime = _raidmenuData.SetBtnClickAnime( this.gameObject );
				btnClickAnime.ResetToBeginning();
				btnClickAnime.PlayForward();
				EventDelegate.Add( btnClickAnime.onFinished, this.ResultBtnClick );
				break;
			case (long)RaidAliveStatus_.SURVIVE:
				// Getaway
				// レイドリストボタンクリックアニメーション
				btnClickAnime = _raidmenuData.SetBtnClickAnime( this.gameObject );
				btnClickAnime.ResetToBeginning();
				btnClickAnime.PlayForward();
				EventDelegate.Add( btnClickAnime.onFinished, this.ResultBtnClick );
				break;
			default:
				break;
			}
		}
		
		// レイドリザルトボタン
		public void ResultBtnClick()
		{
			_raidmenuData.SetMaskDisp( false );						//　多重クリック防止
			_raidmenuData.SetMaskDisp( true );						//　多重クリック防止
			_raidmenuData.SePlay( _seName );						// SE再生
			_raidmenuData.RaidResultInfoUpdateFlag = false;			// 強制アップデート
			
			// The boss index is the part of this object's name after its first nine characters. A
			// name of nine or fewer characters, or a non-numeric tail, throws.
			string getBossNo = obj.name.Substring( 9 );				// ボスラベルを取得
			int tmp = int.Parse( getBossNo );							// int型に変換
			
			_raidmenuData.SelectRaidMonster	= tmp;					// 選択ボスを保持
			
			_raidmenuData.DeleteRaidMonster	= raidID;
			
			GameHelper.Log( "Select Position" + tmp );
			GameHelper.Log( "raidID" + raidID );
			GameObject scene_obj = GameObject.Find("RaidMenu");
			SceneRaidMenu scene = scene_obj.GetComponent<SceneRaidMenu>();
			scene.OnServerResultConnector_();
		}
		
		// レイドチャレンジボタン
		public void ChallengeBtnClick()
		{
			_raidmenuData.SePlay( _seName );						// SE再生
			
			string getBossNo = obj.name.Substring( 9 );				// ボスラベルを取得
			int tmp = int.Parse( getBossNo );							// int型に変換
			
			_raidmenuData.SelectRaidMonster	= tmp;					// 選択ボスを保持
			// This is a new list holding the current RaidInfo entries, so later adds or removals
			// on RaidMenuData.RaidInfo leave this snapshot unchanged.
			_raidmenuData.RaidInfoChallengeTmp = new System.Collections.Generic.List<Pluto.Model.RaidInfo>(_raidmenuData.RaidInfo);		// チャレンジ情報保持用
			_raidmenuData.HaveTicketTmp = _raidmenuData.CheckInfoRaidResponse.TicketNum;						// チャレンジ情報保持用
			GameObject scene_obj = GameObject.Find("RaidMenu");
			SceneRaidMenu scene = scene_obj.GetComponent<SceneRaidMenu>();
			scene.OnServerBossConnector_();
		}
		
		public void RaidTimer()
		{
			// sec is decremented before formatting. For example, 3662 shows 01:01:01, and days
			// fold into hours, so 90001 shows 25:00:00.
			this.sec--;
			
			if( 0 < this.sec )
			{
				System.TimeSpan time = new System.TimeSpan(0, 0, (int)this.sec);
				
				long totalHour = ( ( time.Days * 24 ) + time.Hours );
				long minutes = time.Minutes;
				long seconds = time.Seconds;
				
				string sTime = totalHour.ToString("00") + ":" + minutes.ToString("00") + ":" + seconds.ToString("00");
				
				this.RestTitmer.text = sTime;
			}
			else
			{
				// Once sec is zero or less, this call repeats on every tick while raidAliveStatus
				// stays ALIVE.
				_raidmenuData.OnServerRaidInfoUpdateConnector_();
			}
		}

		// ボスの召喚状態 (gv.RaidSummonStatus) の、このボタンでの呼び名: 自分で召喚 / 救援要請中 / 救援で参加
		private enum RaidStatus_ : long
		{
			SELF_RAID	= gv.RaidSummonStatus.Self,
			RESCUE		= gv.RaidSummonStatus.NeedRescue,
			ENTER		= gv.RaidSummonStatus.Rescue,
		}

		// ボスの生存状態 (gv.RaidAliveStatus) の、このボタンでの呼び名: 生存 / 状態なし / 撃破 / 逃走
		private enum RaidAliveStatus_ : long
		{
			/// <summary>
			/// Values come straight from gv.RaidAliveStatus, so the long casts in the switches
			/// compare the raw status against them directly.
			/// </summary>
			ALIVE		= gv.RaidAliveStatus.Alive,
			DEAD		= gv.RaidAliveStatus.None,
			STUN		= gv.RaidAliveStatus.Dead,
			SURVIVE		= gv.RaidAliveStatus.Escape,
		}
	}
}

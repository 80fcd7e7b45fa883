/*
 * Shows queued login bonuses one at a time through a stack of state functions that Update ticks.
 * Callers queue rewards with AddLoginBonusDataList and start the sequence with SetLoginBonus. The
 * home UI bundle loads first. StateCheckLoginBonus then takes each queued entry and runs it
 * through these steps: lay out the gift boxes, play the in tween, stamp the day's box, wait for
 * the player to close the frame, play the out tween, show the reward dialog, and destroy the
 * boxes. When the queue runs out, the list is cleared, the callback receives false and the object
 * is hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class HomeLoginBonus :MonoBehaviour
{

	public enum LoginBonusType
	{
		ROOKIE,
		COMEBACK,
		EVENT,
		NORMAL
	}

	public class	LoginBonusData
	{
		private LoginBonusType		loginType;
		
		public LoginBonusType		LoginType
		{
			set {loginType = value;}
			get{return loginType;}
		}

		private List<Pluto.Model.Gift>	itemData = new List<Pluto.Model.Gift>();
		
		public List<Pluto.Model.Gift>	ItemData
		{
			set {itemData = value;}
			get{return itemData;}
		}
	}

	[SerializeField] private UILabel naviMessage;
	[SerializeField] private GameObject itemBoxPref;
	[SerializeField] private GameObject itemBoxRoot;
	[SerializeField] private UISprite titleSprite;
	[SerializeField] private DialogCommon getDialog;
	[SerializeField] private UISprite getIcon;

	private LoginBonusData	nowData;
	private UITweener[]	uiTweener;
	private System.Action<bool> loginBonusEnd;
	private int	loopCount;
	/// <summary>
	/// Index of the item box that gets the stamp animation, set in StateCheckLoginBonus.
	/// </summary>
	private int	getItemNo;
	private bool frameCloseFlg;
	/// <summary>
	/// Cleared when a tagged tween starts and set by TweenEnd; the open and dialog states poll it.
	/// </summary>
	private bool isTweenEnd;
	private QuestBundleLoad	bundleLoad;

	private List<LoginBonusData>	dataList = new List<LoginBonusData>();
	private Pluto.Model.Gift			getItem = new Pluto.Model.Gift();
	private List<HomeLoginBonusItemData>	itemBoxs = new List<HomeLoginBonusItemData>();

	/// <summary>
	/// titleString and titleSpriteName are indexed by LoginBonusType, so their four entries follow
	/// the enum order ROOKIE, COMEBACK, EVENT, NORMAL.
	/// </summary>
	string[] titleString = {"LO_01", "LO_02", "LO_03", "LO_04"};
	string[] titleSpriteName = {"btn_title_new", "btn_title_comeback", "btn_title_event", "btn_title_normal"};
	string[] soundSE = {"SE_raid_summon03"};

	//state取得設定
	private StateStack	state = new StateStack();
	
	public string[] SoundSE
	{
		get { return soundSE; }
	}

	/// <summary>
	/// True while any bonus is queued.
	/// </summary>
	public bool LoginBonusFlg
	{
		get 
		{
			if ( dataList == null ) {
				return false;
			}

			if ( dataList.Count > 0 ) {
				return true;
			} else {
				return false;
			}
		}
	}

	public void AddLoginBonusDataList( LoginBonusType type , List<Pluto.Model.Gift> gifts )
	{
		// Null or empty gift lists are dropped, so every queued entry has at least one gift.
		if ( gifts == null ) {
			return;
		}
		if ( gifts.Count <= 0 ) {
			return ;
		}

		LoginBonusData	data = new LoginBonusData();

		data.LoginType = type;
		data.ItemData = gifts;
		dataList.Add( data );
	}

	void Awake()
	{
		uiTweener = transform.GetComponentsInChildren<UITweener>();
		gameObject.SetActive(false);
	}

	// Update is called once per frame
	void Update()
	{
		//State更新
		state.Update();
	}

	public void SetLoginBonus( System.Action<bool> callback )
	{
		loopCount = 0;
		frameCloseFlg = false;
		loginBonusEnd = callback;

		gameObject.SetActive( true );
		// The bundle loading state is pushed last, so it runs first; StateCheckLoginBonus runs
		// once that state is pulled.
		state.Push( StateCheckLoginBonus );
		state.Push( StatebundleLoading );
	}

	//バンドルロード
	public StateStack.Result StatebundleLoading()
	{
		StateStack.Result result = StateStack.Result.Yield;
		
		if ( state.Phase == 0 ) {
			bundleLoad = transform.GetComponent<QuestBundleLoad>();
			bundleLoad.StartBundleLoad( new string[]{ "ui_homemenu" } );
			state.Phase++;
		}
		else if ( state.Phase == 1 ) {
			if ( bundleLoad.GetLoadFlg() == (int)QuestBundleLoad.LoadFlg.END ) {
				state.Pull();
			} else if ( bundleLoad.GetLoadFlg() == (int)QuestBundleLoad.LoadFlg.ERROR ) {
				// On a load error the phase returns to 0, so loading restarts on the next update.
				state.Phase = 0;
			}
		}
		
		return result;
	}

	public StateStack.Result StateCheckLoginBonus()
	{
		StateStack.Result result = StateStack.Result.Yield; 

		// All queued entries are done. The queue is replaced so LoginBonusFlg turns false, the
		// caller is told, and the panel hides.
		if ( loopCount >= dataList.Count ) {
			dataList = new List<LoginBonusData>();
			loginBonusEnd(false);
			gameObject.SetActive( false );
			state.Pull();
		} else {
			nowData = dataList[loopCount];
			getItemNo = -1;
			// getItem ends as the last gift flagged with IndefinitePeriod 1, and getItemNo as the
			// number of flagged gifts minus one; one flagged gift gives 0.
			foreach( var item in nowData.ItemData ) {
				if( item.IndefinitePeriod == 1 ) {
					getItem = item;
					++getItemNo;
				}
			}
			// Clearing the flag before StateInit runs means that box is built without its stamp
			// icon, which leaves the stamp to the animation.
			nowData.ItemData[getItemNo].IndefinitePeriod = 0;
			loopCount++;

			// The five states are pushed in reverse so they run Init, OpenAndStamp, CloseWait,
			// GetItemDialog and End. Once End pulls, this state resumes and handles the next
			// entry.
			state.Push(this.StateEnd);
			state.Push(this.StateGetItemDialog);
			state.Push(this.StateCloseWait);
			state.Push(this.StateOpenAndStamp);
			state.Push(this.StateInit);
		}

		return result;
	}

	//初期化
	StateStack.Result StateInit()
	{
		StateStack.Result	result = StateStack.Result.Yield;

		titleSprite.spriteName = titleSpriteName[(int)nowData.LoginType];
		int dataCnt = nowData.ItemData.Count;
		int width = 150;

		for ( int i = 0; i < dataCnt; i++ ) {
			GameObject item = Instantiate(itemBoxPref) as GameObject;

			item.transform.parent = itemBoxRoot.transform;
			item.transform.localScale = Vector3.one;
			// Centres the row on the root. With 3 gifts and a width of 150, posX is -150, 0 and
			// 150.
			float posX = - ( dataCnt * width / 2.0f ) + width / 2.0f + width * i;
			item.transform.localPosition = new Vector3( posX, 0, 0 );

			HomeLoginBonusItemData itemData = item.transform.GetComponent<HomeLoginBonusItemData>();
			itemData.SetData( nowData.ItemData[i] , i + 1 );
			itemBoxs.Add(itemData);
		}

		// Monster rewards use message LO_08 without a count; other gifts use LO_07 with the count.
		if( getItem.GiftKind == gv.GiftType.Monster ) {
			naviMessage.text = Localized.Text(titleString[(int)nowData.LoginType]) + Localized.Text("LO_06") + "\n" + 
				string.Format( Localized.Text("LO_08"), Localized.Text(getItem.Name) ) + "\n" + 
					Localized.Text("LO_09");

		} else {
			naviMessage.text = Localized.Text(titleString[(int)nowData.LoginType]) + Localized.Text("LO_06") + "\n" + 
				string.Format( Localized.Text("LO_07"), Localized.Text(getItem.Name), getItem.Count.ToString() ) + "\n" + 
					Localized.Text("LO_09");
		}

		//Dialog Message
		System.Collections.Generic.List<string> args = new System.Collections.Generic.List<string>();
		args.Add( Localized.Text(getItem.Name) );
		// The dialog id follows the same split, and only non-monster gifts pass the count as a
		// second argument.
		if ( getItem.GiftKind == gv.GiftType.Monster ) {
			getDialog.Id = "HomeGetMonsterLoginBonus";
		}
		else {
			getDialog.Id = "HomeGetItemLoginBonus";
			args.Add( getItem.Count.ToString() );
		}
		getDialog.MessageArgs = args;

		//Dialog Icon
		if ( getItem.GiftKind == gv.GiftType.Monster ) {
			// If no icon atlas is found, the dialog icon keeps its previous atlas and sprite.
			GameObject atlasObj = GameHelper.GetMonsetrIconAtlas( getItem.GiftModelId );
			if ( atlasObj != null ) {
				getIcon.atlas = atlasObj.GetComponent<UIAtlas>();
				getIcon.spriteName = GameHelper.GenerateMonsterIconName( getItem.GiftModelId , true );
			}
		} else {
			GameObject atlasObj = GameHelper.GetItemIconAtlas( getItem.GiftModelId );
			if ( atlasObj != null ) {
				getIcon.atlas = atlasObj.GetComponent<UIAtlas>();
				getIcon.spriteName = GameHelper.GenerateItemIconName( getItem.GiftModelId , true );
			}
		}

		state.Pull();

		return result;
	}

	//ログインボーナス開く&該当ボーナスの捺印実行
	StateStack.Result StateOpenAndStamp()
	{
		StateStack.Result result = StateStack.Result.Yield;

		switch ( state.Phase ) {
		case 0:
			PlayTweenWithTagId( "LoginBonusIn", true );
			state.Phase += 1;
			break;
		case 1:
			if ( isTweenEnd ) {
				state.Phase ++;
				// The wait state is pushed on top, so this state resumes at phase 2 after the 0.7
				// wait.
				PushStateWaitForSeconds(0.7f);
			}
			break;
		case 2:
			// Phase 3 has no case, so the state waits there until the stamp callback moves the
			// phase to 4. If AnimeStamp calls back at once, the phase is already 3, and the
			// increment below takes it to 4 as well.
			itemBoxs[getItemNo].AnimeStamp( (bool r) => {
				state.Phase ++;
			} , bundleLoad.GetCache() );
			
			state.Phase += 1;
			break;
		case 4:
			state.Pull();
			break;
		}

		return result;
	}

	//ログインボーナス枠の終了待機
	StateStack.Result StateCloseWait()
	{
		StateStack.Result result = StateStack.Result.Yield;
		
		// On the state's first run the frame becomes closable. OnClickCloseFrame clears the flag,
		// and the state pulls on its next update.
		if ( this.state.Begin == true ) {
			frameCloseFlg = true;
		}

		if ( frameCloseFlg == false ) {
			state.Pull();
		}

		return result;
	}

	StateStack.Result StateGetItemDialog()
	{
		StateStack.Result result = StateStack.Result.Yield;

		if ( state.Phase == 0 ) {
			PlayTweenWithTagId( "LoginBonusOut", true ) ;
			state.Phase += 1;
		}else if ( state.Phase == 1 ) {
			if( isTweenEnd ) {
				state.Phase += 1;
			}
		} else if ( state.Phase == 2 ) {
			getDialog.Open();
			state.Phase += 1;
		} else if ( state.Phase == 3 ) {
			// Only a Yes result ends the dialog state; any other result keeps it waiting.
			if ( getDialog.Result == DialogCommon.Results.Yes ) {
				state.Pull();
			}
		}
		
		return result;
	}

	StateStack.Result StateEnd()
	{
		StateStack.Result result = StateStack.Result.Yield;

		// Destroys this entry's item boxes so the next entry starts from an empty row.
		for( int i=0; i<itemBoxs.Count; i++ ) {
			Destroy( itemBoxs[i].gameObject );
		}
		
		itemBoxs.Clear();
		state.Pull();

		return result;
	}

	public void OnClickCloseFrame()
	{
		// Clicks count only while StateCloseWait is waiting, so the sound plays once per bonus.
		if ( frameCloseFlg == true ) {
			Director.SoundManager.Play("se_button_select");
			frameCloseFlg = false;
		}
	}

	protected StateStack.Result StateWaitForSeconds()
	{
		// Counts state.Timer down by Director.RealTime each update and pulls once it falls below
		// float.Epsilon.
		state.Timer -= Director.RealTime;
		if( state.Timer < float.Epsilon)
			state.Pull();
		
		return StateStack.Result.Yield;
	}
	
	protected void PushStateWaitForSeconds(float seconds)
	{
		// The seconds value goes in as the pushed state's Timer, which StateWaitForSeconds counts
		// down.
		state.Push(this.StateWaitForSeconds, 0, 0, seconds);
	}

	protected void PlayTweenWithTagId( string tagId, bool reset = false ) 
	{
		// Every tweener with a matching tweenTagId is played; if none matches, isTweenEnd keeps
		// its old value.
		foreach ( UITweener uiT in this.uiTweener ) {
			if ( uiT.tweenTagId != tagId ) 
				continue;
			
			if ( reset )
				uiT.ResetToBeginning();
			
			this.isTweenEnd = false;
			uiT.enabled = true;
			uiT.PlayForward();
		}
	}
	
	public void TweenEnd()
	{
		isTweenEnd = true;
	}
}

/*
 * Fills a sortie detail panel for either the selected monster or the selected assistant user's
 * leader monster. Start clones the background and base panel prefabs under this object and looks
 * up the SceneSortieMenu and SortieData components by object name. Update polls
 * SortieData.DetailsBaseUpdateFlag and, when it is set, clears it, picks a data source and calls
 * SetMonsterDetails or SetUserDetails. Both of those build a display copy of the monster prefab
 * through MonsterSetSprite, then write stats, skills, type, experience, stars and icons into named
 * children of the cloned base panel. The leader skill helper also returns the count that limits
 * the description label's length, and the SortieData mask is hidden after each refresh.
 */
using UnityEngine;
using System;
using static gv;

namespace Pluto
{
namespace Sortie
{
/// <summary>
/// Everything after Start relies on the clones and lookups made there, so the detail methods must
/// not run before Start has finished.
/// </summary>
public class SortieDetailsSetBase : MonoBehaviour {

	/// <summary>
	/// Found in Start and shared with other components through its update flag, selections and
	/// DetaileMonsterObj; Update checks it for null because it is unset until Start runs.
	/// </summary>
	private SortieData _sortieData;
	private Pluto.Engine.AssetsController assetsControl;

	//決定中味
	[SerializeField]
	private GameObject _monsterDetailsBgObj;
	[SerializeField]
	private GameObject _monsterDetailsBaseObj;

	/// <summary>
	/// Clones made in Start; every detail lookup calls FindChild on the base clone, so the prefab
	/// must contain each named child or the following .gameObject access throws.
	/// </summary>
	GameObject _monsterDetailsBgCloneObj = null;
	GameObject _monsterDetailsBaseCloneObj = null;
	
	/// <summary>
	/// Per-character horizontal shift used to place LvMaxFont after LvNowFont and ExpNextFont
	/// before ExpNextNumFont.
	/// </summary>
	int		_fontXOfs = 16;
	/// <summary>
	/// Passed to the leader skill icon as its maximum display count and to
	/// GetLeaderSkillTextPartNum, whose result limits the description label.
	/// </summary>
	int		_leaderSkillExpMax = 85;
	/// <summary>
	/// Handed to the leader skill icon as LeaderSkillMaxLine on every refresh.
	/// </summary>
	int		_leaderSkillLineMax = 2;

    /// <summary>
    /// Local position given to the leader skill icon on every refresh.
    /// </summary>
    Vector3 _leaderSkillIconPos = new Vector3(414, -72, 0);
    
	/// <summary>
	/// Read in Update, where a SortieBefRootId of 0 makes the panel show the user's leader instead
	/// of a party slot.
	/// </summary>
	SceneSortieMenu _sortieMenu = null;
	
	[SerializeField]
	GameObject  _rootObj;
	/// <summary>
	/// Indexed by skill up count after it is clamped to 4, so MonsterIconRightSetSprite reaches
	/// only entries 1 to 4 here; a count of 0 or less hides the icon instead of using entry 0.
	/// </summary>
	string     []right_icon_name = {
		string.Empty,                                   //表示しない
		"icon_powerup_1",                               //アタックアップ１
		"icon_powerup_2",                               //アタックアップ２
		"icon_powerup_3",                               //アタックアップ３
		"icon_powerup_4",								//アタックアップ４
		"icon_fav",                                     //お気に入り
	};	
	/// <summary>
	/// Indexed directly by the parsed TapSkillId; callers in this class pass only ids 1 to 9, which
	/// keeps the index inside the ten entries.
	/// </summary>
	string     []_tapSkillName = {
		string.Empty,                                   //表示しない
		"icon_tap_1",
		"icon_tap_2",
		"icon_tap_3",
		"icon_tap_4",
		"icon_tap_5",
		"icon_tap_6",
		"icon_tap_7",
		"icon_tap_8",
		"icon_tap_9",
	};

	//スタート
	private void Start () {

		// If the SortieMain or SortieData object is missing, Find returns null and the
		// GetComponent call throws, so this component depends on both being in the scene.
		_sortieMenu = GameObject.Find("SortieMain").GetComponent<SceneSortieMenu>() as  SceneSortieMenu ;
		_sortieData = GameObject.Find("SortieData").GetComponent<SortieData>() as SortieData;

		//詳細バーを生成
	    _monsterDetailsBgCloneObj = NGUITools.AddChild(this.gameObject, _monsterDetailsBgObj);
		// AddChild parents the clone under this object; renaming gives it the prefab's own name.
		_monsterDetailsBgCloneObj.name = _monsterDetailsBgObj.name;

	    _monsterDetailsBaseCloneObj = NGUITools.AddChild(this.gameObject, _monsterDetailsBaseObj);
		_monsterDetailsBaseCloneObj.name = _monsterDetailsBaseObj.name;
		
		// Cached singleton used by SetMonsterDetails and SetUserDetails to fetch monster prefabs.
		assetsControl = Pluto.Engine.AssetsController.Instance;
        
	}

	//タップアイコン設定
	public	void	MonsterTapIconSetSprite( GameObject icon , Pluto.Model.OtherUser user )
	{
		// int.Parse throws a FormatException for a non-numeric TapSkillId, and an id outside 0 to
		// 9 would index past _tapSkillName, so callers check the range first.
		UISprite usprite = icon.GetComponent<UISprite>();
		//タップスキル
		usprite.spriteName = _tapSkillName[ int.Parse( user.TapSkillId ) ];
	}

	/// <summary>
	/// Same lookup for an owned monster; SetMonsterDetails calls it only after checking that the id
	/// is 1 to 9.
	/// </summary>
	public	void	MonsterTapIconSetSprite( GameObject icon , Pluto.Model.Monster user )
	{
		UISprite usprite = icon.GetComponent<UISprite>();
		//タップスキル
		usprite.spriteName = _tapSkillName[ int.Parse( user.TapSkillId ) ];
	}
	
	//右アイコン
    public void MonsterIconRightSetSprite( GameObject icon , Pluto.Model.OtherUser user )
	{
		// Example: a count of 7 is clamped to 4 and picks icon_powerup_4, a count of 2 picks
		// icon_powerup_2, and 0 or less hides the icon.
		long upPoint = user.LeaderSkillUpCount;
		if( upPoint > 4 )upPoint = 4;

		//アイコン表示タイプ決め
		if( upPoint > 0 )
		{
			icon.SetActive( true );
			UISprite  sprite = icon.GetComponent<UISprite>();
			sprite.spriteName = right_icon_name[ upPoint ];
		}
		else
		{
			icon.SetActive( false );
		}
	}

	//右アイコン
    public void MonsterIconRightSetSprite( GameObject icon , Pluto.Model.Monster user )
	{
		// Same rule for an owned monster, driven by SkillUpCount instead of LeaderSkillUpCount.
		long upPoint = user.SkillUpCount;
		if( upPoint > 4 )upPoint = 4;

		//アイコン表示タイプ決め
		if( upPoint > 0 )
		{
			icon.SetActive( true );
			UISprite  sprite = icon.GetComponent<UISprite>();
			sprite.spriteName = right_icon_name[ upPoint ];
		}
		else
		{
			icon.SetActive( false );
		}
	}
	
	//モンスターのスプライト設定
	public void MonsterIconSetSprite( GameObject icon , Pluto.Model.OtherUser user )
	{
		// The atlas is replaced only when GameHelper returns one; otherwise the sprite keeps any
		// atlas it already had and the name is set against it, and with no atlas at all the sprite
		// is left unchanged.
		UISprite usprite = icon.GetComponent<UISprite>();

		//関数変更するごとに確認要。ユーザー情報
		//エアトラスをゲットしてセットアップ
		GameObject atlas = GameHelper.GetMonsetrIconAtlas( user.LeaderMonsterModelId );
		if( null != atlas )
		{
			usprite.atlas = atlas.GetComponent<UIAtlas>();
		}
		if( null != usprite.atlas )	
		{
			usprite.spriteName = GameHelper.GenerateMonsterIconName( user.LeaderMonsterModelId, true );		
		}
	}

	//モンスターのスプライト設定
	public void MonsterIconSetSprite( GameObject icon , Pluto.Model.Monster user )
	{
		// Same steps as the OtherUser overload, keyed by the monster's own model id instead of the
		// leader's.
		UISprite usprite = icon.GetComponent<UISprite>();

		//関数変更するごとに確認要。ユーザー情報
		//エアトラスをゲットしてセットアップ
		GameObject atlas = GameHelper.GetMonsetrIconAtlas( user.MonsterModelId );
		if( null != atlas )
		{
			usprite.atlas = atlas.GetComponent<UIAtlas>();
		}
		if( null != usprite.atlas )	
		{
			usprite.spriteName = GameHelper.GenerateMonsterIconName( user.MonsterModelId, true );		
		}
	}
	
	/// <summary>
	/// Stores a new display instance of the prefab in data.DetaileMonsterObj, or null when no
	/// prefab was found.
	/// </summary>
	public void MonsterSetSprite( SortieData data , GameObject monster )
	{
		if( null != monster )
		{
			data.DetaileMonsterObj = (GameObject)( GameObject.Instantiate( monster ) );
			/***************************************/
			data.DetaileMonsterObj.transform.localPosition = new Vector3(-2.4f, -1.6f, -10);
			// The prefab is expected to carry a PLBtlUnit, since its members are used below
			// without a null check.
			Pluto.Engine.PLBtlUnit plObj = data.DetaileMonsterObj.GetComponent<Pluto.Engine.PLBtlUnit>() as Pluto.Engine.PLBtlUnit ;
			// RigidBody2Dの処理を止める.
			plObj.rigidbody2D.isKinematic = true;
			
			//演出になる
			plObj.IsStandalone = true;
			
			//詳細用の登場シーケンスにする
			plObj.ApplyAttachSequence( Pluto.Engine.PLObjUnit.SkillEnter , true );
			
			//表示の大きさを設定
			plObj.Scale = data.MonsterScale;
			/***************************************/
		}
		else{ data.DetaileMonsterObj = null; }
	}
	

	//---------------------------------
	//Updateで毎フレームの動作を行う
	//---------------------------------
	void	Update() {
			
		// Polling gate: work happens only on frames where another component has set
		// DetailsBaseUpdateFlag.
		if( null == _sortieData )return;
		if( false == _sortieData.DetailsBaseUpdateFlag )return;
			
		// Cleared before the refresh, so one request causes one rebuild.
		_sortieData.DetailsBaseUpdateFlag = false ;
		
		//基礎を表示
		//モンスター
		if( null != _sortieData.SelectMonster )
		{
			// A selected monster takes priority over both the user view and the party slots.
			SetMonsterDetails( _sortieData.SelectMonster );
			
		//ユーザーが一番上
		}else if(0 == _sortieMenu.SortieBefRootId ){
			
			SetUserDetails();

		//パーティ
		}else{
			
			//選んだポジション違う情報へ
			switch( _sortieData.SelectPartyId )
			{
			// Slots 0 to 2 map to syncData1 to syncData3, and an empty slot falls back to the
			// user's leader; any other SelectPartyId leaves the panel as it was.
			case 0:
				if( null != _sortieData.SelectAssistant.syncData1 )
				{
					SetMonsterDetails( _sortieData.SelectAssistant.syncData1 );
					
				}else{
					SetUserDetails();
				}
				break;
				
			case 1:
				if( null != _sortieData.SelectAssistant.syncData2 )
				{
					SetMonsterDetails( _sortieData.SelectAssistant.syncData2 );
				}else{
					SetUserDetails();
				}
				break;

			case 2:
				if( null != _sortieData.SelectAssistant.syncData3 )
				{
					SetMonsterDetails( _sortieData.SelectAssistant.syncData3 );
				}else{
					SetUserDetails();
				}
				break;
			}
		}
		
		// Runs in every branch once the flag was set, including a SelectPartyId outside 0 to 2.
		_sortieData.SetMaskDisp(false);
	}
	
	
	//モンスター情報の設定
	void	SetMonsterDetails( Pluto.Model.Monster mon )
	{
		//モンスター
		GameObject	monster = assetsControl.GetMonsterPrefab( mon.MonsterModelId );
	    // Called even when the prefab lookup returns null, which clears DetaileMonsterObj.
	    MonsterSetSprite( _sortieData, monster );
		
		//選択したモンスターの情報を表示
		GameObject 	baseObj = _monsterDetailsBaseCloneObj;
		//シーンが変わったら注意
		GameObject	parObj;
		Vector3		parPos,cldPos;
		int			strPos;
		
		//アタック
		parObj = baseObj.transform.FindChild ("AtkFont1").gameObject;
		UILabel parLabel = parObj.GetComponent<UILabel> ();
		parLabel.text = mon.Attack.ToString();
		
		//コスト
	    parObj = baseObj.transform.FindChild ( "CostFont1").gameObject;
		parLabel = parObj.GetComponent<UILabel> ();
		parLabel.text = mon.Cost.ToString();
		
		//HP
	    parObj = baseObj.transform.FindChild ( "HpFont1").gameObject;
		parLabel = parObj.GetComponent<UILabel> ();
		parLabel.text = mon.Hp.ToString();
		
		//NowLv
	    parObj = baseObj.transform.FindChild ( "LvNowFont").gameObject;
		parLabel = parObj.GetComponent<UILabel> ();
		parLabel.text = mon.Level.ToString();
		//文字数によって場所をずらす
		strPos = parLabel.text.Length;
	    GameObject lvCld = baseObj.transform.FindChild ( "LvMaxFont").gameObject;
		parPos = parObj.transform.localPosition;
		cldPos = lvCld.transform.localPosition;
		// Worked example: level 45 gives the text "45" of length 2, so LvMaxFont is placed 32
		// units right of LvNowFont's x while keeping its own y and z.
		parPos.x  += _fontXOfs * strPos;
		cldPos.x = parPos.x ; 
		lvCld.transform.localPosition = cldPos;
		
		//lv/LvnowMax
		parLabel = lvCld.GetComponent<UILabel> ();
		parLabel.text = "/" + mon.MaxLevel.ToString();
		
		
		//アタック追加があった場合
		if( 0 < mon.AttackAddition )
		{
			// The addition labels are switched on or off on every refresh because the same base
			// clone is reused between selections, so a value left from an earlier monster must be
			// hidden.
			parObj = baseObj.transform.FindChild ("AtkAddFont1").gameObject;
			parObj.SetActive(true );
			parLabel = parObj.GetComponent<UILabel> ();
			parLabel.text = "+" +mon.AttackAddition.ToString();
		}else{
			baseObj.transform.FindChild ("AtkAddFont1").gameObject.SetActive( false );
		}
		//HP追加があった場合
		if( 0 < mon.HpAddition )
		{
			parObj = baseObj.transform.FindChild ("HpAddFont1").gameObject;
			parObj.SetActive(true );
			parLabel = parObj.GetComponent<UILabel> ();
			parLabel.text = "+" +mon.HpAddition.ToString();
		}else{
			baseObj.transform.FindChild ("HpAddFont1").gameObject.SetActive( false );
		}
		
		// リーダースキル
		
		//名前
		parLabel = baseObj.transform.FindChild ( "LeaderSkillTitleFont").gameObject.GetComponent<UILabel> ();
		// An empty name shows the MO_95 text instead; the description below uses the same
		// fallback.
		if(mon.LeaderSkillName!=string.Empty){
			parLabel.text = Localized.Text (mon.LeaderSkillName) ;
		}
		else{
			parLabel.text = Localized.Text ("MO_95") ;
		}

		//説明
		int textMax = UpdateHelpLeaderSkillIcon( baseObj , mon );

		// textMax comes from UpdateHelpLeaderSkillIcon, which has to run first because it also
		// fills the separate leader skill dialog icon.
		parLabel = baseObj.transform.FindChild ( "LeaderSkillExpFont").gameObject.GetComponent<UILabel> ();
		if(mon.LeaderSkillDescription!=string.Empty){
			parLabel.text = Localized.TextFormat( mon.LeaderSkillDescription,mon.LeaderSkillEffectValue).Replace("\n", string.Empty) ;
		}
		else{
			parLabel.text = Localized.Text ("MO_95") ;
		}

		//説明文の文字数制限
		if( parLabel.text.Length > textMax )
		{// 表示域を超える文字数だったら削る

			//文字数のけずり方を変更
			parLabel.text = parLabel.text.Substring(0, textMax - 2);
			// The line above keeps the first textMax - 2 characters before this suffix is added;
			// for example, with textMax 40 and a 55-character description, 38 characters remain.
			// textMax must be at least 2 or Substring throws.
			parLabel.text = parLabel.text + Localized.Text("MO_96");
		}

		// タップスキル
		
		//名前
		parLabel = baseObj.transform.FindChild ( "TapSkillTitleFont").gameObject.GetComponent<UILabel> ();
		parLabel.text = Localized.Text (mon.TapSkillName);
		
		//説明
		parLabel = baseObj.transform.FindChild ( "TapSkillExpFont").gameObject.GetComponent<UILabel> ();
		parLabel.text = Localized.Text (mon.TapSkillDescription);
		
		GameObject iconObj = baseObj.transform.FindChild("Tapicon1").gameObject;
		// The range check matches the filled entries of _tapSkillName, so ids of 0, or 10 and
		// above, hide the icon.
		if ( 0<int.Parse( mon.TapSkillId) && int.Parse( mon.TapSkillId) < 10){
			iconObj.SetActive(true);
			
			MonsterTapIconSetSprite( iconObj , mon );
		}else{
			iconObj.SetActive(false);
		}
		
		
		// タイプ
		UILocalize localize = baseObj.transform.FindChild ("TypeFont1").gameObject.GetComponent<UILocalize> ();
		// Types from Attack to Normal are mapped by their offset from Attack, and offsets 0 to 9
		// each pick a key. Offsets without a case, and types outside the range, leave localize.key
		// unchanged, and that key is localized again below.
		if( mon.Type >=  gv.MonsterType.Attack &&
		    mon.Type <=  gv.MonsterType.Normal   ){
			switch(mon.Type-gv.MonsterType.Attack){
				case 0:
					localize.key = "MO_28";
					break;
				case 1:
					localize.key = "MO_29";
					break;
				case 2:
					localize.key = "MO_31";
					break;
				case 3:
					localize.key = "MO_30";
					break;
				case 4:
					localize.key = "MO_68";
					break;
				case 5:
					localize.key = "MO_69";
					break;
				case 6:
					localize.key = "MO_70";
					break;
				case 7:
					localize.key = "MO_71";
					break;
				case 8:
					localize.key = "MO_72";
					break;
				case 9:
					localize.key = "MO_73";
					break;
			}
		}
		localize.value = Localized.Text ( localize.key );
		
		// Gauge
		
		//VS
	    parObj = baseObj.transform.FindChild ( "ExpNowGaugeSlash").gameObject;
		// These experience widgets are enabled again on every refresh of the shared clone.
		parObj.SetActive(true);
		
	    parObj = baseObj.transform.FindChild ( "ExpNowGaugeNum").gameObject;
		parObj.SetActive(true);
		
	    parObj = baseObj.transform.FindChild ( "ExpNextGaugeNum").gameObject;
		parObj.SetActive(true);
		
		//NguiNumber 
		NguiSimpleNumber nowExpCompNum = baseObj.transform.FindChild ( "ExpNowGaugeNum/NguiNumberPrefab").gameObject.GetComponent<NguiSimpleNumber> ();
		NguiSimpleNumber nextExpCompNum = baseObj.transform.FindChild ( "ExpNextGaugeNum/NguiNumberPrefab").gameObject.GetComponent<NguiSimpleNumber> ();
		// Both counters get 9 digits, and the long values assigned below are cast to int.
		nowExpCompNum.Digits = 9;
		nextExpCompNum.Digits = 9;
		
		// Experience is shown relative to the start of the current level. Example:
		// NowLevelExperience 1000, Experience 1300 and NextExperience 1500 give 300 on the now
		// counter and 500 on the next counter; once Experience passes NextExperience, the now
		// counter is capped at NextExperience - 1000.
		long nowExpProb = mon.NowLevelExperience;
		if( mon.Experience > mon.NextExperience )
		{
			nowExpCompNum.Value = (int)(mon.NextExperience - nowExpProb);
		}else{
			nowExpCompNum.Value = (int)(mon.Experience - nowExpProb);
		}
		// At or above MaxLevel the next counter shows Experience minus the level base instead of
		// the level's span.
		if ( mon.Level >= mon.MaxLevel )
		{
			nextExpCompNum.Value = (int)(mon.Experience - nowExpProb);
		}
		else
		{
			nextExpCompNum.Value = (int)(mon.NextExperience - nowExpProb);
		}
		
		//Lastts
	    parObj = baseObj.transform.FindChild ( "ExpNextNumFont").gameObject;
		parObj.SetActive(true);
		parLabel = parObj.GetComponent<UILabel> ();
		// Remaining experience shows 0 at max level or once Experience passes NextExperience;
		// otherwise the example above gives 1500 - 1300 = 200.
		if ( mon.Level == mon.MaxLevel || mon.Experience > mon.NextExperience )
		{
			parLabel.text = "0";
		}
		else
		{
			parLabel.text = (mon.NextExperience - mon.Experience).ToString();
		}
		//文字数によって場所をずらす
		strPos = parLabel.text.Length;
		
	    GameObject lastTsCld = baseObj.transform.FindChild ( "ExpNextFont").gameObject;
		parPos = parObj.transform.localPosition;
		cldPos = lastTsCld.transform.localPosition;
		// Unlike the level label, ExpNextFont moves left: the text "200" places it 48 units left
		// of ExpNextNumFont's x.
		parPos.x  -= _fontXOfs * strPos;
		cldPos.x = parPos.x ; 
		lastTsCld.transform.localPosition = cldPos;
		
		//スター
		long starNum = 1;
		// starNum carries over between the two loops. Rarity 3 turns on StarIcon1 to StarIcon3,
		// and the second loop turns off StarIcon4 to StarIcon9, so children up to StarIcon9 are
		// enough while Rarity is at most 9.
		for(; starNum < mon.Rarity+1; starNum++)
	    {
			GameObject child = baseObj.transform.FindChild ("StarIcon"+starNum.ToString()).gameObject;
			child.SetActive(true );
	    }
		//星は９個まで
		for(; starNum <= 9; starNum++)
		{
			GameObject child = baseObj.transform.FindChild ("StarIcon"+starNum.ToString()).gameObject;
			child.SetActive(false );
		}
		
		//モンスターのアイコンのスプライト設定
		parObj = baseObj.transform.FindChild ("MonsterIcon").gameObject;
		
		//モンスターのスプライト設定
		//消してもｍﾓｰﾄﾞに反映されないがとりあえず残しとく
		MonsterIconSetSprite( parObj , mon );
		
		//右上のアイコン
		parObj = baseObj.transform.FindChild ("SkillCountIcon").gameObject;
		MonsterIconRightSetSprite( parObj , mon );

		//ロックアイコン
		parObj = baseObj.transform.FindChild("LockedIcon").gameObject;
		// Lock state comes from the monster; SetUserDetails always hides this icon.
		parObj.SetActive(mon.Locked);
		
		//ゲージ
		ExpGauge monoExpgauge = baseObj.transform.FindChild ( "Gauge").gameObject.GetComponent<ExpGauge> ();

		//ログイン商品の経験値100%の場合、ゲージを表示しない
		if ( mon.Experience == 0 )
		{
			// Three gauge cases: zero Experience gives start 1 and end 0; max level gives 99.9 to
			// 100; otherwise end is the percent of the level span, e.g. 300 / (500 / 100.0) = 60,
			// with start set 0.1 lower at 59.9.
			monoExpgauge.StartGauge = 1;
			monoExpgauge.EndGauge = 0;
		}
		else if ( mon.Level == mon.MaxLevel )
		{
			monoExpgauge.StartGauge = 99.9f;
			monoExpgauge.EndGauge = 100;
		}
		else
		{
			monoExpgauge.StartGauge = monoExpgauge.EndGauge = (float)( (mon.Experience - nowExpProb) / ((mon.NextExperience - nowExpProb) / 100.0)  );
			//Gaugeの更新スピードがはやいので
			monoExpgauge.StartGauge -= 0.1f;
		}
		
		
		//モンスター　図鑑番号
		parObj = baseObj.transform.FindChild ("MonsterNumberFont").gameObject;
		parLabel = parObj.GetComponent<UILabel> ();
		// D4 pads the index to four digits after the cast to int, e.g. 7 becomes 0007.
		parLabel.text = string.Format("{0:D4}", (int)mon.LibraryIndex ) ;
		
		//モンスター　名前
		//シーンが変わったら注意
		parObj = baseObj.transform.FindChild ("MonsterNameFont1").gameObject;
		parLabel = parObj.GetComponent<UILabel> ();
		parLabel.text = Localized.Text( mon.Name );
		
	}
	
	/// <summary>
	/// Mirrors SetMonsterDetails for the selected assistant's leader, reading every value from
	/// SelectAssistant.baseData; comments mark where the output differs.
	/// </summary>
	void	SetUserDetails()
	{
		//モンスター
	    GameObject	monster = assetsControl.GetMonsterPrefab( _sortieData.SelectAssistant.baseData.LeaderMonsterModelId );
	    // The prefab is chosen by the leader monster's model id.
	    MonsterSetSprite( _sortieData, monster );
		
		//選択したモンスターの情報を表示
		GameObject 	baseObj = _monsterDetailsBaseCloneObj;
		//シーンが変わったら注意
		GameObject	parObj;
		Vector3		parPos,cldPos;
		int			strPos;			
		
		//アタック
		parObj = baseObj.transform.FindChild ("AtkFont1").gameObject;
		UILabel parLabel = parObj.GetComponent<UILabel> ();
		parLabel.text = _sortieData.SelectAssistant.baseData.LeaderAttack.ToString();
		
		//コスト
	    parObj = baseObj.transform.FindChild ( "CostFont1").gameObject;
		parLabel = parObj.GetComponent<UILabel> ();
		parLabel.text = _sortieData.SelectAssistant.baseData.LeaderCost.ToString();
		
		//HP
	    parObj = baseObj.transform.FindChild ( "HpFont1").gameObject;
		parLabel = parObj.GetComponent<UILabel> ();
		parLabel.text = _sortieData.SelectAssistant.baseData.LeaderHp.ToString();
		
		//NowLv
	    parObj = baseObj.transform.FindChild ( "LvNowFont").gameObject;
		parLabel = parObj.GetComponent<UILabel> ();
		parLabel.text = _sortieData.SelectAssistant.baseData.LeaderLevel.ToString();
		//文字数によって場所をずらす
		strPos = parLabel.text.Length;
	    GameObject lvCld = baseObj.transform.FindChild ( "LvMaxFont").gameObject;
		parPos = parObj.transform.localPosition;
		cldPos = lvCld.transform.localPosition;
		// Same per-character shift as in SetMonsterDetails.
		parPos.x  += _fontXOfs * strPos;
		cldPos.x = parPos.x ; 
		lvCld.transform.localPosition = cldPos;
		
		//lv/LvnowMax
		parLabel = lvCld.GetComponent<UILabel> ();
		parLabel.text = "/" + _sortieData.SelectAssistant.baseData.LeaderMaxLevel.ToString();
		
		
		//アタック追加があった場合
		if( 0 < _sortieData.SelectAssistant.baseData.LeaderAttackAddition )
		{
			parObj = baseObj.transform.FindChild ("AtkAddFont1").gameObject;
			parObj.SetActive(true );
			parLabel = parObj.GetComponent<UILabel> ();
			parLabel.text = "+" +_sortieData.SelectAssistant.baseData.LeaderAttackAddition.ToString();
		}else{
			baseObj.transform.FindChild ("AtkAddFont1").gameObject.SetActive( false );
		}
		//HP追加があった場合
		if( 0 < _sortieData.SelectAssistant.baseData.LeaderHpAddition )
		{
			parObj = baseObj.transform.FindChild ("HpAddFont1").gameObject;
			parObj.SetActive(true );
			parLabel = parObj.GetComponent<UILabel> ();
			parLabel.text = "+" +_sortieData.SelectAssistant.baseData.LeaderHpAddition.ToString();
		}else{
			baseObj.transform.FindChild ("HpAddFont1").gameObject.SetActive( false );
		}
		
		// リーダースキル
		
		//名前
		parLabel = baseObj.transform.FindChild ( "LeaderSkillTitleFont").gameObject.GetComponent<UILabel> ();
		if(_sortieData.SelectAssistant.baseData.LeaderSkillName!=string.Empty){
			parLabel.text = Localized.Text (_sortieData.SelectAssistant.baseData.LeaderSkillName) ;
		}
		else{
			parLabel.text = Localized.Text ("MO_95") ;
		}
		//説明
		int textMax = UpdateHelpLeaderSkillIcon( baseObj , _sortieData.SelectAssistant.baseData );
		// textMax again comes from the icon helper, here through the OtherUser overload.
		parLabel = baseObj.transform.FindChild ( "LeaderSkillExpFont").gameObject.GetComponent<UILabel> ();
		if(_sortieData.SelectAssistant.baseData.LeaderSkillDescription!=string.Empty){
			parLabel.text = Localized.TextFormat( _sortieData.SelectAssistant.baseData.LeaderSkillDescription,_sortieData.SelectAssistant.baseData.LeaderSkillEffectValue).Replace("\n", string.Empty);
		}
		else{
			parLabel.text = Localized.Text ("MO_95") ;
		}
		//説明文の文字数制限
		if( parLabel.text.Length > textMax )
		{// 表示域を超える文字数だったら削る

			//文字数のけずり方を変更
			parLabel.text = parLabel.text.Substring(0, textMax - 1 );
			// This path keeps textMax - 1 characters before the suffix, one more than
			// SetMonsterDetails; textMax must be at least 1 for Substring.
			parLabel.text = parLabel.text + Localized.Text("MO_96");
		}

		// タップスキル
		
		//名前
		parLabel = baseObj.transform.FindChild ( "TapSkillTitleFont").gameObject.GetComponent<UILabel> ();
		parLabel.text = Localized.Text (_sortieData.SelectAssistant.baseData.TapSkillName);
		
		//説明
		parLabel = baseObj.transform.FindChild ( "TapSkillExpFont").gameObject.GetComponent<UILabel> ();
		parLabel.text = Localized.Text (_sortieData.SelectAssistant.baseData.TapSkillDescription);
		
		GameObject iconObj = baseObj.transform.FindChild("Tapicon1").gameObject;
		// The same 1 to 9 range check guards the index into _tapSkillName.
		if ( 0<int.Parse( _sortieData.SelectAssistant.baseData.TapSkillId) && int.Parse( _sortieData.SelectAssistant.baseData.TapSkillId) < 10){
			iconObj.SetActive(true);
			
			MonsterTapIconSetSprite( iconObj , _sortieData.SelectAssistant.baseData );
		}else{
			iconObj.SetActive(false);
		}
		
		
		// タイプ
		UILocalize localize = baseObj.transform.FindChild ("TypeFont1").gameObject.GetComponent<UILocalize> ();
		if( _sortieData.SelectAssistant.baseData.LeaderType >=  gv.MonsterType.Attack &&
		    _sortieData.SelectAssistant.baseData.LeaderType <=  gv.MonsterType.Normal   ){
			switch(_sortieData.SelectAssistant.baseData.LeaderType-gv.MonsterType.Attack){
				case 0:
					localize.key = "MO_28";
					break;
				case 1:
					localize.key = "MO_29";
					break;
				case 2:
					localize.key = "MO_31";
					break;
				case 3:
					localize.key = "MO_30";
					break;
				case 4:
					localize.key = "MO_68";
					break;
				case 5:
					localize.key = "MO_69";
					break;
				case 6:
					localize.key = "MO_70";
					break;
				case 7:
					localize.key = "MO_71";
					break;
				case 8:
					localize.key = "MO_72";
					break;
				case 9:
					localize.key = "MO_73";
					break;
			}
		}
		localize.value = Localized.Text ( localize.key );
		
		// Gauge
		
		//VS
	    parObj = baseObj.transform.FindChild ( "ExpNowGaugeSlash").gameObject;
		parObj.SetActive(true);
		
	    parObj = baseObj.transform.FindChild ( "ExpNowGaugeNum").gameObject;
		parObj.SetActive(true);
		
	    parObj = baseObj.transform.FindChild ( "ExpNextGaugeNum").gameObject;
		parObj.SetActive(true);
		
		//NguiNumber 
		NguiSimpleNumber nowExpCompNum = baseObj.transform.FindChild ( "ExpNowGaugeNum/NguiNumberPrefab").gameObject.GetComponent<NguiSimpleNumber> ();
		NguiSimpleNumber nextExpCompNum = baseObj.transform.FindChild ( "ExpNextGaugeNum/NguiNumberPrefab").gameObject.GetComponent<NguiSimpleNumber> ();
		nowExpCompNum.Digits = 9;
		nextExpCompNum.Digits = 9;
		
		// Here the counters use LeaderExperience and LeaderNextExperience as they are, with no
		// level base subtracted and no cap at the next threshold; at or above LeaderMaxLevel the
		// next counter repeats LeaderExperience.
		nowExpCompNum.Value = (int)_sortieData.SelectAssistant.baseData.LeaderExperience;
		if ( _sortieData.SelectAssistant.baseData.LeaderLevel >= _sortieData.SelectAssistant.baseData.LeaderMaxLevel )
		{
			nextExpCompNum.Value = (int)_sortieData.SelectAssistant.baseData.LeaderExperience;
		}
		else
		{
			nextExpCompNum.Value = (int)_sortieData.SelectAssistant.baseData.LeaderNextExperience;
		}
		
		//Lastts
	    parObj = baseObj.transform.FindChild ( "ExpNextNumFont").gameObject;
		parObj.SetActive(true);
		parLabel = parObj.GetComponent<UILabel> ();
		// Remaining shows 0 only at exactly LeaderMaxLevel; otherwise it is next minus current,
		// e.g. 800 - 650 = 150.
		if ( _sortieData.SelectAssistant.baseData.LeaderLevel == _sortieData.SelectAssistant.baseData.LeaderMaxLevel )
		{
			parLabel.text = "0";
		}
		else
		{
			parLabel.text = (_sortieData.SelectAssistant.baseData.LeaderNextExperience - _sortieData.SelectAssistant.baseData.LeaderExperience) .ToString();
		}
		//文字数によって場所をずらす
		strPos = parLabel.text.Length;
		
	    GameObject lastTsCld = baseObj.transform.FindChild ( "ExpNextFont").gameObject;
		parPos = parObj.transform.localPosition;
		cldPos = lastTsCld.transform.localPosition;
		parPos.x  -= _fontXOfs * strPos;
		cldPos.x = parPos.x ; 
		lastTsCld.transform.localPosition = cldPos;
		
		//スター
		long starNum = 1;
		// Same star rule, driven by LeaderRarity.
		for(; starNum < _sortieData.SelectAssistant.baseData.LeaderRarity+1; starNum++)
	    {
			GameObject child = baseObj.transform.FindChild ("StarIcon"+starNum.ToString()).gameObject;
			child.SetActive(true );
	    }
		//星は９個まで
		for(; starNum <= 9; starNum++)
		{
			GameObject child = baseObj.transform.FindChild ("StarIcon"+starNum.ToString()).gameObject;
			child.SetActive(false );
		}
		
		//モンスターのアイコンのスプライト設定
		parObj = baseObj.transform.FindChild ("MonsterIcon").gameObject;
		
		//モンスターのスプライト設定
		//消してもｍﾓｰﾄﾞに反映されないがとりあえず残しとく
		MonsterIconSetSprite( parObj , _sortieData.SelectAssistant.baseData );

		//右上のアイコン
		parObj = baseObj.transform.FindChild ("SkillCountIcon").gameObject;
		MonsterIconRightSetSprite( parObj , _sortieData.SelectAssistant.baseData );

		//ロックアイコン
		parObj = baseObj.transform.FindChild("LockedIcon").gameObject;
		// The lock icon is always hidden for the user's leader.
		parObj.SetActive(false);
		
		//ゲージ
		ExpGauge monoExpgauge = baseObj.transform.FindChild ( "Gauge").gameObject.GetComponent<ExpGauge> ();
		
		//ログイン商品の経験値100%の場合、ゲージを表示しない
		if ( _sortieData.SelectAssistant.baseData.LeaderExperience == 0 )
		{
			monoExpgauge.StartGauge = 1;
			monoExpgauge.EndGauge = 0;
		}
		else if ( _sortieData.SelectAssistant.baseData.LeaderLevel == _sortieData.SelectAssistant.baseData.LeaderMaxLevel )
		{
			monoExpgauge.StartGauge = 99.9f;
			monoExpgauge.EndGauge = 100;
		}
		else
		{
			// Percent of LeaderNextExperience reached, e.g. 650 / (800 / 100.0) = 81.25, with
			// start set 0.1 lower; dividing by 100.0 makes the whole expression floating point.
			monoExpgauge.StartGauge = monoExpgauge.EndGauge = (float)(_sortieData.SelectAssistant.baseData.LeaderExperience / (_sortieData.SelectAssistant.baseData.LeaderNextExperience / 100.0));
			//Gaugeの更新スピードがはやいので
			monoExpgauge.StartGauge -= 0.1f;
		}
		
		
		//モンスター　図鑑番号
		parObj = baseObj.transform.FindChild ("MonsterNumberFont").gameObject;
		parLabel = parObj.GetComponent<UILabel> ();
		// Same four-digit padding as in SetMonsterDetails.
		parLabel.text = string.Format("{0:D4}", (int)_sortieData.SelectAssistant.baseData.LibraryIndex ) ;

		
		//モンスター　名前
		//シーンが変わったら注意
		parObj = baseObj.transform.FindChild ("MonsterNameFont1").gameObject;
		parLabel = parObj.GetComponent<UILabel> ();
		parLabel.text = Localized.Text( _sortieData.SelectAssistant.baseData.LeaderName );
		
	}


	//リーダースキルの説明文アイコン
	int UpdateHelpLeaderSkillIcon( GameObject parent_obj , Pluto.Model.OtherUser leader  )
	{
		// Fills the LeaderSkillDialogIcon child with the leader skill title and description, then
		// returns GetLeaderSkillTextPartNum for that description at _leaderSkillExpMax; callers
		// use the result as the character limit for their description label.
		LeaderSkillDialogIconInfo leaderskill = parent_obj.transform.FindChild ("LeaderSkillDialogIcon").GetComponent<LeaderSkillDialogIconInfo> ();

		leaderskill.GoRoot = this._rootObj;

		if( null != leader )
		{
			//名前
			if(leader.LeaderSkillName!=string.Empty){
				leaderskill.LeaderSkillTitleText = Localized.Text (leader.LeaderSkillName) ;
			}
			else{
				leaderskill.LeaderSkillTitleText = string.Empty;
			}
			//説明
			if(leader.LeaderSkillDescription!=string.Empty){
				// Newlines are removed, so the description is one run of text before it is
				// measured and split.
				leaderskill.LeaderSkillText = Localized.TextFormat( leader.LeaderSkillDescription,leader.LeaderSkillEffectValue).Replace("\n", string.Empty);
			}
			else{
				leaderskill.LeaderSkillText = Localized.Text ("MO_95") ;
			}
		}else{
			// With no leader, both texts are cleared and the part count is taken for an empty
			// string.
			leaderskill.LeaderSkillText = leaderskill.LeaderSkillTitleText = string.Empty;
		}
		
		leaderskill.IconPos = _leaderSkillIconPos;
		leaderskill.LeaderSkillMaxLine = _leaderSkillLineMax;
		leaderskill.LeaderSkillMaxDispNum = _leaderSkillExpMax;
		// Invalidate runs after the position and limits are set, and IconUpdate then redraws the
		// icon at once.
		leaderskill.Invalidate();
		
		leaderskill.IconUpdate();						//強制的にアイコンを書き換えているため

		//文章を区切った数を取る
		int textPatNum = leaderskill.GetLeaderSkillTextPartNum( leaderskill.LeaderSkillText , _leaderSkillExpMax );
		
		return textPatNum;
	}	

	//リーダースキルの説明文アイコン
	int UpdateHelpLeaderSkillIcon( GameObject parent_obj , Pluto.Model.Monster leader  )
	{
		// Same steps for an owned monster; only the source type differs from the OtherUser
		// overload.
		LeaderSkillDialogIconInfo leaderskill = parent_obj.transform.FindChild ("LeaderSkillDialogIcon").GetComponent<LeaderSkillDialogIconInfo> ();

		leaderskill.GoRoot = this._rootObj;

		if( null != leader )
		{
			//名前
			if(leader.LeaderSkillName!=string.Empty){
				leaderskill.LeaderSkillTitleText = Localized.Text (leader.LeaderSkillName) ;
			}
			else{
				leaderskill.LeaderSkillTitleText = string.Empty ;
			}
			//説明
			if(leader.LeaderSkillDescription!=string.Empty){
				leaderskill.LeaderSkillText = Localized.TextFormat( leader.LeaderSkillDescription,leader.LeaderSkillEffectValue).Replace("\n", string.Empty);
			}
			else{
				leaderskill.LeaderSkillText = Localized.Text ("MO_95") ;
			}
		}else{
			leaderskill.LeaderSkillText = leaderskill.LeaderSkillTitleText = string.Empty;
		}
		
		leaderskill.IconPos = _leaderSkillIconPos;
		leaderskill.LeaderSkillMaxLine = _leaderSkillLineMax;
		leaderskill.LeaderSkillMaxDispNum = _leaderSkillExpMax;
		leaderskill.Invalidate();
		leaderskill.IconUpdate();						//強制的にアイコンを書き換えているため

		//文章を区切った数を取る
		int textPatNum = leaderskill.GetLeaderSkillTextPartNum( leaderskill.LeaderSkillText , _leaderSkillExpMax );
		
		return textPatNum;
	}	

}
}
}

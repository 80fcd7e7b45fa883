/*
 * Builds the party-details pages. It makes one clone per prefab in _partyObjList and fills each
 * with five member slots from the matching team, their summed cost, HP, attack and skill-up
 * counts, a rank sprite and the leader's skill text. The pages sit side by side for horizontal
 * swiping. Start builds once and then raises PartyUpdateFlag on the shared SceneMonsterBox, so the
 * next Update destroys and rebuilds every page; any later raise of that flag rebuilds again.
 * Update also blinks the cost total of each over-limit party and, when the scroll panel is dragged
 * a full page, steps SelectPartyId and re-centres the pages.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Pluto.Model;

namespace Pluto.Menu
{
public class PartyDetailsIconCreate : MonoBehaviour
{
	/// <summary>
	/// Slot prefabs for slots 0 to 4; CreateMonsterIcon picks one by slot index.
	/// </summary>
	public GameObject _iconObject1;
	public GameObject _iconObject2;
	public GameObject _iconObject3;
	public GameObject _iconObject4;
	public GameObject _iconObject5;
	public GameObject _scrollObj;
	public GameObject _rootObj;
	/// <summary>
	/// Page prefabs; a clone's index in the build loop doubles as the team index given to
	/// GetTeamMonsterAt, and SetPartyObjXpos expects at least three clones.
	/// </summary>
	public List<GameObject> _partyObjList = new List<GameObject>();
	#region JointVariable
	/// <summary>
	/// Running totals for the page being built; CreateIcon zeroes them and each filled slot in
	/// CreateMonsterIcon adds to them, so pages must be built one at a time.
	/// </summary>
	long _cost = 0;
	long _costAll = 0;
	long _hpAll = 0;
	long _atkAll = 0;
	long _hitAll = 0;
	/// <summary>
	/// X offsets for the selected page, the page after it and the page before it; 1136 is one page
	/// width.
	/// </summary>
	float[] _partyObjOfsX = { 0.0F, 1136.0F, -1136.0F };
	/// <summary>
	/// Per-digit layout steps that CreateIcon applies when the cost limit has more than two digits.
	/// </summary>
	float _partyCostOfsX = -12.0F;
	float _costBgPosX = 144.0F;
	int _costBgW = 300;
	float _costBgAddPosX = 8.0F;
	int _costBgAddW = 16;
	/// <summary>
	/// Character and line limits given to the leader skill dialog; the character limit is also
	/// passed to GetLeaderSkillTextPartNum to get the length the description label is cut to.
	/// </summary>
	int _leaderSkillExpMax = 129;
	int _leaderSkillLineMax = 2;
	Vector3 _leaderSkillIconPos = new Vector3(
		259.0F, -45.0F , 0.0f
		);		
	int _leaderSkillMoji = 0;
	SceneMonsterBox _monsterData = null;
	/// <summary>
	/// Parallel lists with one entry per page in build order: whether its cost total exceeds the
	/// limit, and the label that blinks if so.
	/// </summary>
	List<bool> _costOverList = new List<bool>();
	List<GameObject> _costOverObjList = new List<GameObject>();
	/// <summary>
	/// Countdown to the next blink step, where zero means no blinking; _delayFlag alternates the
	/// blink direction.
	/// </summary>
	float _delayTime = 0.0F;
	float _switchTime = 0.4F;
	bool _delayFlag = false;
	Vector3 _scrollPos;
	List<GameObject> _partyObjCloneList = new List<GameObject>();
	#endregion
	#region JointFunction
	void Start () {
		// Needs a scene object named MonsterBox that carries SceneMonsterBox.
		GameObject go = GameObject.Find("MonsterBox");
		_monsterData = go.GetComponent<SceneMonsterBox>();
		_partyObjCloneList.Clear ();
		foreach ( GameObject obj in _partyObjList )
		{
			GameObject smc = NGUITools.AddChild (gameObject, obj);
			smc.name = obj.name;
			_partyObjCloneList.Add ( smc );
		}
		int cnt = 0;
		_costOverList.Clear();
		_costOverObjList.Clear();
		_delayTime = 0.0F;
		_delayFlag = false;
		foreach ( GameObject obj in _partyObjCloneList )
		{
			CreateIcon( cnt, obj );
			++cnt;
		}
		// Raising the flag makes the next Update destroy and rebuild the pages just built and
		// reset the panel position.
		_monsterData.PartyUpdateFlag = true;
		_scrollPos = _scrollObj.transform.localPosition;
		SetPartyObjXpos( _monsterData.SelectPartyId );
	}
	#endregion
	#region メソッド
	void CreateIcon ( int id, GameObject obj )
	{
		GameObject smc = obj;
		// Slot 0 of the team is the leader whose skill is shown on this page.
		Monster mon = Director.GameData.GetTeamMonsterAt(id,0);
		// Reset is required here because CreateMonsterIcon only adds to these totals.
		_cost = _costAll = 0;
		_hpAll = _atkAll = _hitAll = 0;
		CreateMonsterIcon ( id, 0, "1", smc );
		CreateMonsterIcon ( id, 1, "2", smc );
		CreateMonsterIcon ( id, 2, "3", smc );
		CreateMonsterIcon ( id, 3, "4", smc );
		CreateMonsterIcon ( id, 4, "5", smc );
		
		UILabel ui = smc.transform.FindChild("AllCost/CostAllNumFont").GetComponent<UILabel>();
		ui.text = _costAll.ToString();
		
		// The limit comes from UniqueComponent<gv>.Instance.My when that is set, otherwise from
		// SceneMonsterBox.PartyMaxCost.
		long costLim = 0;
		if( UniqueComponent<gv>.Instance.My != null){
			costLim = UniqueComponent<gv>.Instance.My.Cost;
		}else{
			costLim = _monsterData.PartyMaxCost;
		}
		bool costOver = false;
		// _delayTime was zeroed before the build loop, so a single over-limit page is enough to
		// start the blink timer.
		if ( _costAll > costLim )
		{
			costOver = true;
			_delayTime = (float)_switchTime;
		}
		_costOverList.Add( costOver );
		_costOverObjList.Add ( smc.transform.FindChild("AllCost/CostAllNumFont").gameObject );
		
		GameObject gob = smc.transform.FindChild ("AllCost").gameObject;
		Vector3 pos = gob.transform.localPosition;
		// Shifts the total left 12 units per digit past two; a limit of 1000 has four digits, so x
		// = -12 * 2 = -24, while one- or two-digit limits keep x at 0.
		if( costLim.ToString().Length > 2 ){
			pos.x = _partyCostOfsX * ( costLim.ToString().Length - 2 );
		}else{
			pos.x = 0.0F;
		}
		gob.transform.localPosition = pos;
		
		gob = smc.transform.FindChild ("BgCost").gameObject;
		UISprite bgcost = gob.GetComponent<UISprite>();
		pos = gob.transform.localPosition;
		// Moves the background left 8 units and widens it 16 per extra digit: for a limit of 1000,
		// x = 144 - 16 = 128 and width = 300 + 32 = 332.
		if( costLim.ToString().Length > 2 ){
			pos.x = _costBgPosX - _costBgAddPosX * ( costLim.ToString().Length - 2 );
			bgcost.width = _costBgW + _costBgAddW * ( costLim.ToString().Length - 2 );
			
		}else{
			pos.x = _costBgPosX;
			bgcost.width = _costBgW;
		}
		gob.transform.localPosition = pos;
				
		ui = smc.transform.FindChild("CostLimitFont").GetComponent<UILabel>();
		ui.text = "/" + costLim.ToString();
		
		ui = smc.transform.FindChild("LeaderSkillTitleFont").GetComponent<UILabel>();
		if ( mon != null )
		{
			if ( mon.LeaderSkillName != string.Empty )
			{
				ui.text = Localized.Text( mon.LeaderSkillName );
			}
			else
			{
				ui.text = Localized.Text( "MO_95" );
			}
		}
		else
		{
			ui.text = string.Empty;
		}
		
		// Must run before the description label is filled, since its return value is the length
		// that label is cut to.
		_leaderSkillMoji = UpdateLeaderSkillIcon( smc, mon );
		
		ui = smc.transform.FindChild("LeaderSkillExpFont").GetComponent<UILabel>();
		if ( mon != null )
		{
			if ( mon.LeaderSkillDescription != string.Empty )
			{
				ui.text = Localized.TextFormat( mon.LeaderSkillDescription, mon.LeaderSkillEffectValue ).Replace("\n", string.Empty);
			}
			else
			{
				ui.text = Localized.Text( "MO_95" );
			}
			// Longer descriptions are cut to that length and get the MO_96 text appended; a team
			// with no leader leaves both skill labels empty.
			if(ui.text.Length > _leaderSkillMoji){
				ui.text = ui.text.Substring(0,_leaderSkillMoji);
				ui.text = ui.text + Localized.Text("MO_96");
			}
		}
		else
		{
			ui.text = string.Empty;
		}	

		ui = smc.transform.FindChild("HpFont").GetComponent<UILabel>();
		ui.text = _hpAll.ToString();

		ui = smc.transform.FindChild("AtkFont").GetComponent<UILabel>();
		ui.text = _atkAll.ToString();

		ui = smc.transform.FindChild("HitFont").GetComponent<UILabel>();
		ui.text = _hitAll.ToString();

		UISprite ranksprite = smc.transform.FindChild("PartyRank").GetComponent<UISprite>();
		// Totals are narrowed to int for the rank lookup.
		int rank = GameHelper.GetRankNo( (int)_hpAll, (int)_atkAll, (int)_hitAll );
		SetPartyRankSize( ranksprite, rank );
	}
		
	void CreateMonsterIcon ( int party, int id, string id_str, GameObject parent_obj )
	{
		// Slot 0 and any index outside 1 to 4 use the first prefab.
		GameObject obj = _iconObject1;
		switch ( id )
		{
		case 1:	obj = _iconObject2;	break;
		case 2:	obj = _iconObject3;	break;
		case 3:	obj = _iconObject4;	break;
		case 4:	obj = _iconObject5;	break;
		}
		GameObject smc = NGUITools.AddChild( parent_obj, obj );
		smc.name = "PartyDetailsIcon"+id_str;
				
		Monster mon = Director.GameData.GetTeamMonsterAt(party,id);
		
		// Both the add button and the monster icon record party and slot, with BaseMonster cleared
		// so an empty slot carries no monster; after this block gob and data refer to the monster
		// icon, which the filled path below uses.
		GameObject gob = smc.transform.FindChild("PartyAddIcon").gameObject;
			MonsterIconData data = gob.GetComponent<MonsterIconData>();
			data.BaseMonster = null;
			data.PartyId = party;
			data.PartySlotId = id;
		gob = smc.transform.FindChild("MonsterIcon"+id_str).gameObject;
			data = gob.GetComponent<MonsterIconData>();
			data.BaseMonster = null;
			data.PartyId = party;
			data.PartySlotId = id;
		// An empty slot shows only the add icon and returns before touching the totals.
		if ( mon == null )
		{
			smc.transform.FindChild("PartyAddIcon").gameObject.SetActive(true);
			smc.transform.FindChild("MonsterIcon"+id_str).gameObject.SetActive(false);
			smc.transform.FindChild("PartyCost"+id_str).gameObject.SetActive(false);
			smc.transform.FindChild("PartyTap"+id_str).gameObject.SetActive(false);
			smc.transform.FindChild("TapIcon"+id_str).gameObject.SetActive(false);
			smc.transform.FindChild("CostFont"+id_str).gameObject.SetActive(false);
			smc.transform.FindChild("PartyDetailsBg1").gameObject.SetActive(false);
			smc.transform.FindChild("PartyDetailsBg2").gameObject.SetActive(false);
			return;
		}
		smc.transform.FindChild("PartyAddIcon").gameObject.SetActive(false);
		smc.transform.FindChild("MonsterIcon"+id_str).gameObject.SetActive(true);
		smc.transform.FindChild("PartyCost"+id_str).gameObject.SetActive(true);
		smc.transform.FindChild("PartyTap"+id_str).gameObject.SetActive(true);
		smc.transform.FindChild("TapIcon"+id_str).gameObject.SetActive(true);
		smc.transform.FindChild("CostFont"+id_str).gameObject.SetActive(true);
		smc.transform.FindChild("PartyDetailsBg1").gameObject.SetActive(true);
		smc.transform.FindChild("PartyDetailsBg2").gameObject.SetActive(true);
		// _cost holds just this slot's cost for its own label, while _costAll accumulates over the
		// page.
		_cost = mon.Cost;
		_costAll += _cost;
		
		data.BaseMonster = mon;
		MonsterBoxCommon mbc = GameObject.Find("MonsterBox").GetComponent<MonsterBoxCommon>();
		mbc.MonsterIconSetSprite( gob, mon );
		mbc.MonsterIconLevelSet( gob.transform.FindChild("LevelFont"+id_str).gameObject, gob.transform.FindChild("LevelNumFont"+id_str).gameObject, mon );
		
		GameObject ric = gob.transform.FindChild("RightIcon").gameObject;
		mbc.MonsterIconRightSetSprite( ric, mon );
		ric = gob.transform.FindChild("LockedIcon").gameObject;
		mbc.MonsterIconLockedSetSprite( ric, mon );
		
		UILabel ui = smc.transform.FindChild("CostFont"+id_str).GetComponent<UILabel>();
		ui.text = _cost.ToString();
		
		_hpAll += mon.Hp;
		_atkAll += mon.Attack;
		// The third total sums SkillUpCount and is shown in HitFont.
		_hitAll += mon.SkillUpCount;
		
		mbc.MonsterTapIconSetSprite( smc.transform.FindChild("TapIcon"+id_str).gameObject, mon );	
	}
	#endregion
	
	#region SelctRank
	/// <summary>
	/// Sets the rank sprite and resizes its widget to the atlas entry's own width and height.
	/// </summary>
	void SetPartyRankSize( UISprite spr, int rank )
	{		
		spr.spriteName = GameHelper.GetRankIconName( rank );
		UIWidget wid = spr.GetComponent<UIWidget>();
		if( wid != null)
		{
			UISpriteData sp = spr.atlas.GetSprite( spr.spriteName );
			wid.width = sp.width;
			wid.height = sp.height;
		}
	}
	#endregion	
	
	#region Leaderskill
	/// <summary>
	/// Pushes the leader's localized skill title and description, the icon position and the limits
	/// into the LeaderSkillDialogIconInfo child, refreshes it, and returns the character count
	/// CreateIcon cuts the description label to; a null leader gives empty texts.
	/// </summary>
	int UpdateLeaderSkillIcon( GameObject parent_obj, Monster leader )
	{
		LeaderSkillDialogIconInfo leader_dialog_info = parent_obj.transform.FindChild("LeaderSkillDialogIcon").GetComponent<LeaderSkillDialogIconInfo>();
		leader_dialog_info.GoRoot = _rootObj;
		if ( leader != null )	
		{
			if ( leader.LeaderSkillName != string.Empty )
			{
				leader_dialog_info.LeaderSkillTitleText = Localized.Text( leader.LeaderSkillName );
			}
			else
			{
				leader_dialog_info.LeaderSkillTitleText = string.Empty;
			}
			if ( leader.LeaderSkillDescription != string.Empty )
			{
				leader_dialog_info.LeaderSkillText = Localized.TextFormat( leader.LeaderSkillDescription, leader.LeaderSkillEffectValue ).Replace("\n", string.Empty);
			}
			else
			{
				leader_dialog_info.LeaderSkillText = Localized.Text( "MO_95" );
			}
		}
		else
		{		
			leader_dialog_info.LeaderSkillText = leader_dialog_info.LeaderSkillTitleText = string.Empty;
		}	
		leader_dialog_info.IconPos = _leaderSkillIconPos;
		leader_dialog_info.LeaderSkillMaxDispNum = _leaderSkillExpMax;
		leader_dialog_info.LeaderSkillMaxLine = _leaderSkillLineMax;
		leader_dialog_info.Invalidate();
		leader_dialog_info.IconUpdate();

		return leader_dialog_info.GetLeaderSkillTextPartNum( leader_dialog_info.LeaderSkillText, _leaderSkillExpMax );
	}
	#endregion	
	

	void Update () 
	{
		// DestroyImmediate removes the old clones at once rather than at frame end, before new
		// clones with the same names are added and rebuilt.
		if ( _monsterData != null && _monsterData.PartyUpdateFlag )
		{
			_monsterData.PartyUpdateFlag = false;
			foreach ( GameObject obj in _partyObjCloneList )
			{
				UnityEngine.Object.DestroyImmediate(obj, true);
			}
			_partyObjCloneList.Clear ();
			foreach ( GameObject obj in _partyObjList )
			{
				GameObject smc = NGUITools.AddChild (gameObject, obj);
				smc.name = obj.name;
				_partyObjCloneList.Add ( smc );
			}
			int cnt = 0;
			_costOverList.Clear();
			_costOverObjList.Clear();
			_delayTime = 0.0F;
			_delayFlag = false;
			foreach ( GameObject obj in _partyObjCloneList )
			{
				CreateIcon( cnt, obj );
				++cnt;
			}
			SetPartyObjPosInit();
		}
		
		// Blinking: every _switchTime seconds each over-limit label tweens from white to light red
		// or back, alternating with _delayFlag; each tween lasts 0.01 s less than the interval, so
		// it ends before the next one starts.
		if ( _delayTime > 0.0F )
		{
			_delayTime -= Director.DeltaTime;
			if ( _delayTime <= 0.0F )
			{
				int cnt = 0;
				foreach ( bool flag in _costOverList )
				{
					if ( flag )
					{ 			
						if ( _delayFlag )
						{
							TweenColor tween = TweenColor.Begin( _costOverObjList[cnt], _switchTime-0.01F, new Color(1.0F,1.0F,1.0F) );
							tween.from = new Color(1.0F,0.6F,0.6F);
							tween.method = UITweener.Method.BounceIn;						
						}
						else
						{
							TweenColor tween = TweenColor.Begin( _costOverObjList[cnt], _switchTime-0.01F, new Color(1.0F,0.6F,0.6F) );
							tween.from = new Color(1.0F,1.0F,1.0F);
							tween.method = UITweener.Method.BounceIn;						
						}
					}
					++cnt;
				}
				_delayFlag = ! _delayFlag;
				_delayTime = (float)_switchTime;
			}
		}
		if ( (1135.0F >= _scrollObj.transform.localPosition.x) ||
		     (-1135.0F <= _scrollObj.transform.localPosition.x ) )
		{
			_scrollPos = _scrollObj.transform.localPosition;
			// The cast applies to x before the division, and integer division truncates toward
			// zero. x = -1200 gives -1, so y = 1 and the next party is selected. x = 1140 gives y
			// = -1, the previous party. An integer part within ±1134 gives 0 and nothing changes.
			int y = (int)_scrollPos.x / 1135;
						
			y *= -1;
			if ( y != 0 )
			{
				// Snaps the panel back to 0, clears its clip offset and stops its spring, so the
				// page swap happens without animation.
				Vector3 pos = _scrollObj.transform.localPosition;
				pos.x = 0.0F;
				_scrollObj.transform.localPosition = pos;
				UIPanel panel = _scrollObj.GetComponent<UIPanel>();
				panel.clipOffset = new Vector2( 0.0F, 0.0F );
				SpringPanel spring = _scrollObj.GetComponent<SpringPanel>();
				spring.enabled = false;
				
				_monsterData.SelectPartyId += y;
				// Wraps the selection over the three parties, 0 to 2.
				if ( _monsterData.SelectPartyId > 2 )
				{
					_monsterData.SelectPartyId = 0;
				}
				else if ( _monsterData.SelectPartyId < 0 )
				{
					_monsterData.SelectPartyId = 2;
				}
				y = _monsterData.SelectPartyId;
				SetPartyObjXpos( y );
			}
		}
	}	
		
	/// <summary>
	/// Re-centres this object's parent panel. It sets x to 0, sets the spring target to that same
	/// position when a SpringPanel is present, and zeroes the clip offset. It then lays the pages
	/// out for the current selection.
	/// </summary>
	void SetPartyObjPosInit()
	{
		Vector3 pos = this.transform.parent.localPosition;
		pos.x = 0.0F;
		this.transform.parent.localPosition = pos;
		if ( this.transform.parent.gameObject.GetComponent<SpringPanel>() != null )
		{
			this.transform.parent.gameObject.GetComponent<SpringPanel>().target = pos;
		}
		UIPanel panel = this.transform.parent.gameObject.GetComponent<UIPanel>();
		panel.clipOffset = new Vector2( 0.0F, 0.0F );
		SetPartyObjXpos( _monsterData.SelectPartyId );
		return;
	}
			
	/// <summary>
	/// Places page id at x 0, the next page at 1136 and the one after at -1136, wrapping past 2;
	/// for example id = 2 puts page 2 at 0, page 0 at 1136 and page 1 at -1136, so id must be 0 to
	/// 2.
	/// </summary>
	void SetPartyObjXpos( int id )
	{
		for( int cnt = 0; cnt < 3; ++cnt )
		{
			Vector3 pos = _partyObjCloneList[id].transform.localPosition;
			pos.x = _partyObjOfsX[cnt];
			_partyObjCloneList[id].transform.localPosition = pos;
			++id;
			if ( id >= 3 )
			{
				id = 0;
			}
		}
	}
}
}

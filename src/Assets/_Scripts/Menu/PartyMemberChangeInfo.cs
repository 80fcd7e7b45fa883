/*
 * Shows a side-by-side comparison of the selected monster and the monster it would be swapped
 * with, both read from the shared SceneMonsterBox. MonsterIconStart clones the background and
 * parameter prefabs plus two icons once, then raises PartyChangeUpdateFlag, which this class's
 * Update clears the next time it runs. MonsterIconUpdate depends on the clones and _monsterData
 * stored by MonsterIconStart, so it has to come after it. It refreshes both icons and fills HP,
 * attack, bonuses, cost and leader skill text, using suffix 1 labels for the selected monster and
 * suffix 2 labels for the swap candidate.
 */
using System;
using UnityEngine;
using Pluto.Model;

namespace Pluto.Menu
{
public class PartyMemberChangeInfo : MonoBehaviour
{
	/// <summary>
	/// Icon prefab that MonsterIconStart clones twice, once per compared monster.
	/// </summary>
	public GameObject _iconObject;
	
	[SerializeField]
	private
	GameObject _memberChangeBgObj;
	
	[SerializeField]
	private
	GameObject _memberChangeParamObj;
    
	[SerializeField]
	private
	GameObject _rootObj;
    #region JointVariable
	/// <summary>
	/// Character and line limits for the leader skill text; the character limit is also passed to
	/// GetLeaderSkillTextPartNum to get the length descriptions are cut to.
	/// </summary>
	int _leaderSkillExpMax = 103;
	int _leaderSkillLineMax = 2;
	/// <summary>
	/// Leader skill icon positions: this one for the selected monster's block, the next one for the
	/// swap candidate's.
	/// </summary>
	Vector3 _leaderSkillIconPos = new Vector3(
		225.0F, 162.0F , 0.0f
		);
	Vector3 _leaderSkillIconPosUnder = new Vector3(
		340.0F, -79.0f , 0.0f
		);
	
	
	/// <summary>
	/// Shared menu state found in MonsterIconStart; it stays null until then, which keeps Update
	/// idle.
	/// </summary>
	SceneMonsterBox _monsterData = null;
	/// <summary>
	/// Clones created by MonsterIconStart and reused by MonsterIconUpdate; a non-null background
	/// clone marks the set-up as done.
	/// </summary>
	GameObject _monsterSelIcon = null;
	GameObject _monsterChangeIcon = null;
	GameObject _memberChangeBgCloneObj = null;
	GameObject _memberChangeParamCloneObj = null;
	#endregion
	#region JointFunction
	void Start () 
	{
	}
	
	
	/// <summary>
	/// Only clears the flag; nothing else in this class reacts to it.
	/// </summary>
	void Update () 
	{
		if ( _monsterData != null && _monsterData.PartyChangeUpdateFlag )
		{
			_monsterData.PartyChangeUpdateFlag = false;
		}
	}
	#endregion
	#region メソッド
	
	/// <summary>
	/// Fills the LeaderSkillDialogIconInfo child with the leader's localized title and description,
	/// the position pos and the limits, then refreshes it. It returns the length the caller cuts
	/// its description label to. A null leader gives empty texts.
	/// </summary>
	int UpdateLeaderSkillIcon( GameObject parent_obj, Monster leader, Vector3 pos )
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
		
		leader_dialog_info.IconPos = pos;
		leader_dialog_info.LeaderSkillMaxLine = _leaderSkillLineMax;
		leader_dialog_info.LeaderSkillMaxDispNum = _leaderSkillExpMax;
		leader_dialog_info.Invalidate();
		leader_dialog_info.IconUpdate();

		return leader_dialog_info.GetLeaderSkillTextPartNum( leader_dialog_info.LeaderSkillText, _leaderSkillExpMax );
	}
	
	/// <summary>
	/// Returns at once when already set up, so repeated calls do not duplicate the clones.
	/// </summary>
	public void MonsterIconStart () {
		if ( _memberChangeBgCloneObj != null )
		{
			return;
		}
		// Requires a scene object named MonsterBox carrying both SceneMonsterBox and
		// MonsterBoxCommon.
		GameObject go = GameObject.Find("MonsterBox");
		_monsterData = go.GetComponent<SceneMonsterBox>();
		MonsterBoxCommon monsterBox = GameObject.Find("MonsterBox").GetComponent<MonsterBoxCommon>();
		
		_memberChangeBgCloneObj = NGUITools.AddChild( gameObject, _memberChangeBgObj );
		_memberChangeBgCloneObj.name = _memberChangeBgObj.name;
		
		_memberChangeParamCloneObj = NGUITools.AddChild( gameObject, _memberChangeParamObj );
		_memberChangeParamCloneObj.name = _memberChangeParamObj.name;
		
		GameObject parent_obj = _memberChangeParamCloneObj;
		GameObject copy_obj = _iconObject;
		
		GameObject ric;
		GameObject gob;
		//選択中
		float X = -313.5F;
		float Y = 199.0F;
		// Selected monster's icon at a fixed spot; the extra arguments 700 and 702 are passed in
		// this set-up only, not in MonsterIconUpdate.
		GameObject smc2 = NGUITools.AddChild( parent_obj, copy_obj );
		_monsterSelIcon = smc2;
		smc2.name = "MemberChangeIcon1";
		smc2.transform.localPosition = new Vector3(X, Y, 0.0f);
					
		gob = smc2.transform.FindChild("Icon").gameObject;
		monsterBox.MonsterIconSetSprite( gob, _monsterData.SelectMonster, 700 );
		ric = smc2.transform.FindChild("Icon/RightIcon").gameObject;
		monsterBox.MonsterIconRightSetSprite( ric, _monsterData.SelectMonster, 0.0f, 0.0f, 702 );
		ric = smc2.transform.FindChild("Icon/LockedIcon").gameObject;
		monsterBox.MonsterIconLockedSetSprite( ric, _monsterData.SelectMonster );
		
		gob = smc2.transform.FindChild("Icon").gameObject;
		MonsterIconData data = gob.GetComponent<MonsterIconData>();
		data.BaseMonster = _monsterData.SelectMonster;
		GameObject lev, levnum;
		lev = smc2.transform.FindChild("Icon/LevelFont").gameObject;
		levnum = smc2.transform.FindChild("Icon/LevelNumFont").gameObject;
		monsterBox.MonsterIconLevelSet( lev, levnum, _monsterData.SelectMonster );
		

		//交換
		X = -202.5F;
		Y = -43.0F;
		// Same set-up for the swap candidate, ChangeMonster, at a lower position.
		GameObject smc3 = NGUITools.AddChild( parent_obj, copy_obj );
		_monsterChangeIcon = smc3;
		smc3.name = "MemberChangeIcon2";
		smc3.transform.localPosition = new Vector3(X, Y, 0.0f);
		
		gob = smc3.transform.FindChild("Icon").gameObject;
		monsterBox.MonsterIconSetSprite( gob, _monsterData.ChangeMonster, 700 );
		ric = smc3.transform.FindChild("Icon/RightIcon").gameObject;
		monsterBox.MonsterIconRightSetSprite( ric, _monsterData.ChangeMonster, 0.0f, 0.0f, 702 );
		ric = smc3.transform.FindChild("Icon/LockedIcon").gameObject;
		monsterBox.MonsterIconLockedSetSprite( ric, _monsterData.ChangeMonster );
		
		gob = smc3.transform.FindChild("Icon").gameObject;
		data = gob.GetComponent<MonsterIconData>();
		data.BaseMonster = _monsterData.ChangeMonster;
		lev = smc3.transform.FindChild("Icon/LevelFont").gameObject;
		levnum = smc3.transform.FindChild("Icon/LevelNumFont").gameObject;
		monsterBox.MonsterIconLevelSet( lev, levnum, _monsterData.ChangeMonster );
		
		// Raised here and cleared by Update on its next run.
		_monsterData.PartyChangeUpdateFlag = true;
	}
	/// <summary>
	/// SelectMonster and ChangeMonster are dereferenced without checks, so neither may be null, and
	/// MonsterIconStart must already have run.
	/// </summary>
	public void MonsterIconUpdate ()	
	{
		MonsterBoxCommon monsterBox = GameObject.Find("MonsterBox").GetComponent<MonsterBoxCommon>();
		
		GameObject gob;
		GameObject ric;
		GameObject lev, levnum;
		
		// Refreshes the selected icon's sprite, bound monster, corner icons and level before
		// filling its parameter labels.
		gob = _monsterSelIcon.transform.FindChild("Icon").gameObject;
		monsterBox.MonsterIconSetSprite( gob, _monsterData.SelectMonster );
		
		MonsterIconData data = gob.GetComponent<MonsterIconData>();
		data.BaseMonster = _monsterData.SelectMonster;
		
		ric = _monsterSelIcon.transform.FindChild("Icon/RightIcon").gameObject;
		monsterBox.MonsterIconRightSetSprite( ric, _monsterData.SelectMonster );
		ric = _monsterSelIcon.transform.FindChild("Icon/LockedIcon").gameObject;
		monsterBox.MonsterIconLockedSetSprite( ric, _monsterData.SelectMonster );
		lev = _monsterSelIcon.transform.FindChild("Icon/LevelFont").gameObject;
		levnum = _monsterSelIcon.transform.FindChild("Icon/LevelNumFont").gameObject;
		monsterBox.MonsterIconLevelSet( lev, levnum, _monsterData.SelectMonster );
		
		_memberChangeParamCloneObj.transform.FindChild("HpFont1").gameObject.GetComponent<UILabel>().text = _monsterData.SelectMonster.Hp.ToString();
		_memberChangeParamCloneObj.transform.FindChild("AtkFont1").gameObject.GetComponent<UILabel>().text = _monsterData.SelectMonster.Attack.ToString();
		gob = _memberChangeParamCloneObj.transform.FindChild("HpAddFont1").gameObject;
		// Bonus labels appear only for positive additions and get a plus sign, so 25 shows as +25;
		// zero or less hides the label.
		if ( _monsterData.SelectMonster.HpAddition > 0 )
		{
			gob.SetActive(true);
			gob.GetComponent<UILabel>().text = "+" + _monsterData.SelectMonster.HpAddition.ToString();
		}
		else
		{
			gob.SetActive(false);
		}
		gob = _memberChangeParamCloneObj.transform.FindChild("AtkAddFont1").gameObject;
		if ( _monsterData.SelectMonster.AttackAddition > 0 )
		{
			gob.SetActive(true);
			gob.GetComponent<UILabel>().text = "+" + _monsterData.SelectMonster.AttackAddition.ToString();
		}
		else
		{
			gob.SetActive(false);
		}
		_memberChangeParamCloneObj.transform.FindChild("CostFont1").gameObject.GetComponent<UILabel>().text = _monsterData.SelectMonster.Cost.ToString();
		
		UILabel labelTitle;
		labelTitle = _memberChangeParamCloneObj.transform.FindChild("LeaderSkillTitle1").gameObject.GetComponent<UILabel>();
		// The title falls back to the MO_95 text when the skill name is empty.
		if ( _monsterData.SelectMonster.LeaderSkillName != string.Empty )
		{
			labelTitle.text = Localized.Text( _monsterData.SelectMonster.LeaderSkillName );
		}
		else
		{
			labelTitle.text = Localized.Text( "MO_95" );
		}
		
		// The icon is refreshed before the description so that its returned length can cut the
		// label below.
		int RLS_Mojisuu = UpdateLeaderSkillIcon( _memberChangeParamCloneObj.transform.FindChild("LeaderSkillIcon1").gameObject, _monsterData.SelectMonster, _leaderSkillIconPos );
		
		UILabel lableExp;
		lableExp = _memberChangeParamCloneObj.transform.FindChild("LeaderSkillExp1").gameObject.GetComponent<UILabel>();
		if ( _monsterData.SelectMonster.LeaderSkillDescription != string.Empty )
		{
			lableExp.text = Localized.TextFormat( _monsterData.SelectMonster.LeaderSkillDescription, _monsterData.SelectMonster.LeaderSkillEffectValue ).Replace("\n", string.Empty);
		}
		else
		{
			lableExp.text = Localized.Text( "MO_95" );
		}
		// Over-long descriptions are cut to that length and get the MO_96 text appended; with a
		// length of 40, a 55-character text becomes its first 40 characters plus that suffix.
		if(lableExp.text.Length > RLS_Mojisuu){
			lableExp.text = lableExp.text.Substring(0,RLS_Mojisuu);
			lableExp.text = lableExp.text + Localized.Text("MO_96");
		}
		gob = _memberChangeParamCloneObj.transform.FindChild("Tapicon1").gameObject;
		monsterBox.MonsterTapIconSetSprite( gob, _monsterData.SelectMonster );

		
		// Same sequence for the swap candidate, using the suffix 2 labels and the lower leader
		// skill icon position.
		gob = _monsterChangeIcon.transform.FindChild("Icon").gameObject;
		monsterBox.MonsterIconSetSprite( gob, _monsterData.ChangeMonster );
		data = gob.GetComponent<MonsterIconData>();
		data.BaseMonster = _monsterData.ChangeMonster;
		
		ric = _monsterChangeIcon.transform.FindChild("Icon/RightIcon").gameObject;
		monsterBox.MonsterIconRightSetSprite( ric, _monsterData.ChangeMonster );
		ric = _monsterChangeIcon.transform.FindChild("Icon/LockedIcon").gameObject;
		monsterBox.MonsterIconLockedSetSprite( ric, _monsterData.ChangeMonster );
		lev = _monsterChangeIcon.transform.FindChild("Icon/LevelFont").gameObject;
		levnum = _monsterChangeIcon.transform.FindChild("Icon/LevelNumFont").gameObject;
		monsterBox.MonsterIconLevelSet( lev, levnum, _monsterData.ChangeMonster );
		
		_memberChangeParamCloneObj.transform.FindChild("HpFont2").gameObject.GetComponent<UILabel>().text = _monsterData.ChangeMonster.Hp.ToString();
		_memberChangeParamCloneObj.transform.FindChild("AtkFont2").gameObject.GetComponent<UILabel>().text = _monsterData.ChangeMonster.Attack.ToString();
		gob = _memberChangeParamCloneObj.transform.FindChild("HpAddFont2").gameObject;
		if ( _monsterData.ChangeMonster.HpAddition > 0 )
		{
			gob.SetActive(true);
			gob.GetComponent<UILabel>().text = "+" + _monsterData.ChangeMonster.HpAddition.ToString();
		}
		else
		{
			gob.SetActive(false);
		}
		gob = _memberChangeParamCloneObj.transform.FindChild("AtkAddFont2").gameObject;
		if ( _monsterData.ChangeMonster.AttackAddition > 0 )
		{
			gob.SetActive(true);
			gob.GetComponent<UILabel>().text = "+" + _monsterData.ChangeMonster.AttackAddition.ToString();
		}
		else
		{
			gob.SetActive(false);
		}
		_memberChangeParamCloneObj.transform.FindChild("CostFont2").gameObject.GetComponent<UILabel>().text = _monsterData.ChangeMonster.Cost.ToString();
		
		labelTitle = _memberChangeParamCloneObj.transform.FindChild("LeaderSkillTitle2").gameObject.GetComponent<UILabel>();
		if ( _monsterData.ChangeMonster.LeaderSkillName != string.Empty )
		{
			labelTitle.text = Localized.Text( _monsterData.ChangeMonster.LeaderSkillName );
		}
		else
		{
			labelTitle.text = Localized.Text( "MO_95" );
		}
		
		RLS_Mojisuu = UpdateLeaderSkillIcon( _memberChangeParamCloneObj.transform.FindChild("LeaderSkillIcon2").gameObject, _monsterData.ChangeMonster, _leaderSkillIconPosUnder );
		
		lableExp = _memberChangeParamCloneObj.transform.FindChild("LeaderSkillExp2").gameObject.GetComponent<UILabel>();
		if ( _monsterData.ChangeMonster.LeaderSkillDescription != string.Empty )
		{
			lableExp.text = Localized.TextFormat( _monsterData.ChangeMonster.LeaderSkillDescription, _monsterData.ChangeMonster.LeaderSkillEffectValue ).Replace("\n", string.Empty);
		}
		else
		{
			lableExp.text = Localized.Text( "MO_95" );
		}
		if(lableExp.text.Length > RLS_Mojisuu){
			lableExp.text = lableExp.text.Substring(0,RLS_Mojisuu);
			lableExp.text = lableExp.text + Localized.Text("MO_96");
		}
		gob = _memberChangeParamCloneObj.transform.FindChild("Tapicon2").gameObject;
		monsterBox.MonsterTapIconSetSprite( gob, _monsterData.ChangeMonster );
	}
	#endregion
}	
}

/*
 * Caches one monster icon's child marker objects and the behaviour components on its base object,
 * and carries the monster and party ids set by its callers. Child objects come from serialized
 * fields. Behaviours are fetched from GoBase on first access and then kept. GoBase falls back to
 * the icon's own object, so every behaviour lookup starts there. The MonsterData setter hands the
 * scene to whichever behaviours exist.
 */
using UnityEngine;

using Pluto.Model;

namespace Pluto.Menu {
public class MonsterIconData : MonoBehaviour {
    [SerializeField] GameObject _goBase;
	[SerializeField] GameObject _goNumber;
	[SerializeField] GameObject _goLevelMark;
	[SerializeField] GameObject _goBadgeMark;
	[SerializeField] GameObject _goTapeMark;
	[SerializeField] GameObject _goLockMark;
	[SerializeField] GameObject _goSelectBG;
    [SerializeField] GameObject _goSelectNo;
     
    /// <summary>
    /// Caches filled on first access by the matching Bhv properties below.
    /// </summary>
    MonsterMenuBtnClick	 _bhvButtonClick;
	TapReaction			 _bhvTapReaction;
	WhHoldPressBtn		 _bhvHoldPressButton;
	SellMonsterSetIcon	 _bhvSellIcon;
	PowerUpMatSelSetIcon _bhvPowerUpIcon;
	SkillUpMatSelSetIcon _bhvSkillUpIcon;
	
	
	/// <summary>
	/// Write-only. Reading each Bhv property triggers its lookup, and absent components are
	/// skipped. BhvTapReaction is never given the scene.
	/// </summary>
	public SceneMonsterBox MonsterData {
		set {
			if (BhvButtonClick != null) {
				BhvButtonClick.MonsterData = value;
			}
			
			if (BhvHoldPressButton != null) {
				BhvHoldPressButton.MonsterData = value;
			}
			if (BhvSellIcon != null) {
				BhvSellIcon.MonsterData = value;
			}
			if (BhvPowerUpIcon != null) {
				BhvPowerUpIcon.MonsterData = value;
			}
			if (BhvSkillUpIcon != null) {
				BhvSkillUpIcon.MonsterData = value;
			}
		}
	}
	
	// 对应的Monster
	public int BaseMonsterId { get; set; }
	
	// 对应的Monster
	public Pluto.Model.Monster BaseMonster { get; set;}
	
	public int PartyId {get;set;}
	
	public int PartySlotId {get;set;}
	
	public GameObject GoBase {
		get{ 
			// With no base assigned in the inspector, the icon's own object is used and kept.
			if (_goBase == null) {
				_goBase	= this.gameObject; 
			} 
			return _goBase; 
		}
	}
	
	public GameObject GoNumber{
		get{ 
            return _goNumber; 
		}
	}
	
	public GameObject GoLvMark{
		get{ 
			return _goLevelMark; 
		}
	}
	
	/// <summary>
	/// Returns the same object as GoNumber.
	/// </summary>
	public GameObject GoLvNumber{
		get{ 
			return _goNumber; 
		}
	}
	
	public GameObject GoBadgeMark{
		get{
			return _goBadgeMark; 
		}
	}
	
	public GameObject GoTapeMark{
		get{ 
			return _goTapeMark; 
		}
	}
	
	public GameObject GoLockMark{
		get{ 
			return _goLockMark; 
		}
	}
	
	public GameObject GoSelectBG{
		get{ 
			return _goSelectBG; 
		}
	}

    public GameObject GoSelectNo
    {
        get
        { 
            return _goSelectNo; 
        }
    }

	/// <summary>
	/// Each Bhv getter calls GetComponent only while its field is null. If the component is absent,
	/// the field stays null and the lookup repeats on every read.
	/// </summary>
	public MonsterMenuBtnClick BhvButtonClick {
		get { 
			if (_bhvButtonClick == null) {
				_bhvButtonClick = GoBase.GetComponent<MonsterMenuBtnClick>();
			}
			return _bhvButtonClick; 
		}
	}
	
	public TapReaction BhvTapReaction {
		get {
			if (_bhvTapReaction == null) {
				_bhvTapReaction = GoBase.GetComponent<TapReaction>();
			}
			return _bhvTapReaction;
		}
	}

	public WhHoldPressBtn BhvHoldPressButton {
		get {
			if (_bhvHoldPressButton == null) {
				_bhvHoldPressButton = GoBase.GetComponent<WhHoldPressBtn>();
			}
			return _bhvHoldPressButton;
		}
	}
	
	public SellMonsterSetIcon BhvSellIcon {
		get {
			if (_bhvSellIcon == null) {
				_bhvSellIcon = GoBase.GetComponent<SellMonsterSetIcon>();
			}
			return _bhvSellIcon;
		}
	}

	public PowerUpMatSelSetIcon BhvPowerUpIcon {
		get {
			if (_bhvPowerUpIcon == null) {
				_bhvPowerUpIcon = GoBase.GetComponent<PowerUpMatSelSetIcon>();
			}
			return _bhvPowerUpIcon;
		}
	}
	
	/// <summary>
	/// Same lazy lookup on GoBase as the other Bhv getters.
	/// </summary>
	public SkillUpMatSelSetIcon BhvSkillUpIcon {
		get {
			if (_bhvSkillUpIcon == null) {
				_bhvSkillUpIcon = GoBase.GetComponent<SkillUpMatSelSetIcon>();
			}
			return _bhvSkillUpIcon;
		}
	}
}



}

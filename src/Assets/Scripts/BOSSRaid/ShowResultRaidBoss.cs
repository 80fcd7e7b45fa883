/*
 * Fills in the raid boss result plate from the shared RaidMenuData. When _resultmode is 0 it reads
 * RaidInfo[SelectRaidMonster]; otherwise it reads CheckInfoRaidResponse.Result. While ShowBossFlag
 * is false, OnEnable first sets the smash or getaway marks. LateUpdate then sets ShowBossFlag to
 * true and fills the name, level, summoner, chips, HP gauge, relief icon and monster model.
 * Because the flag is set to true, the plate is filled only once until other code clears the flag.
 * Each fill also records the shown raid's Id in DeleteRaidMonster.
 */
using System;
using UnityEngine;
using Pluto.Model;
using Pluto.Network;
using Pluto.Engine;

namespace Pluto.Raid
{
	public class ShowResultRaidBoss : MonoBehaviour
	{
        AssetsController assetsControl;
        GameObject monsObj;
	
		/// <summary>
		/// This is looked up by scene object name in Awake and shared with other raid menu scripts
		/// through its flags.
		/// </summary>
		RaidMenuData _raidmenuData;

		/// <summary>
		/// Gauge is assigned in Boss or AfterBoss just before SetGaugeBar reads it.
		/// </summary>
		UISprite Gauge;
	
		public GameObject YellowLine;
		public GameObject ReliefMarkOBJ;
		public GameObject smashOBJ;
		public GameObject getawayOBJ;
	
		public GameObject ResultMark;
	
		bool secondFlag = false;

		/// <summary>
		/// 0 selects the raid list entry; any other value selects the check response and the
		/// AfterResultLocator.
		/// </summary>
		[SerializeField]
		int _resultmode;
		
		GameObject GaugeObj;


		/// <summary>
		/// This needs scene objects named RaidMenuData and a child path
		/// RaidResultInfoPlate/GaugeBar under this object.
		/// </summary>
		private void Awake()
		{

			_raidmenuData = GameObject.Find ("RaidMenuData").GetComponent<RaidMenuData>();

			
			var wrapper = this.gameObject;
			var infoPlate = wrapper.transform.FindChild("RaidResultInfoPlate").gameObject;

			GaugeObj = infoPlate.transform.FindChild("GaugeBar").gameObject;

			assetsControl = SingletonBase<AssetsController>.Instance;

		}

	
		void Start()
		{
		}

		void OnEnable ()
		{
			if(!_raidmenuData.ShowBossFlag)
			{
				if (_resultmode == 0)
					BossMark();
				else
					AfterBossMark();

			}

		}


		void Update () 
		{
			if (!secondFlag)
			{
				secondFlag = true;
			}
		}

		void LateUpdate ()
		{
			if (!_raidmenuData.ShowBossFlag)
			{
				_raidmenuData.ShowBossFlag = true;

				if (_resultmode == 0)
					Boss();
				else
					AfterBoss();

			}

		}

		/// <summary>
		/// An AliveStatus of 2 shows smash and 3 shows getaway. Any other value leaves both objects
		/// as they were. ResultMark is hidden here and shown again when Boss runs.
		/// </summary>
		void BossMark()
		{
			ResultMark.SetActive(false);
			
			int target = _raidmenuData.SelectRaidMonster;
			switch ((long)_raidmenuData.RaidInfo[target].AliveStatus)
			{
			case 2:
				smashOBJ.SetActive(true);
				getawayOBJ.SetActive(false);
				ResultMark.GetComponent<RaidMenuResultMark>().result_smash();
				break;
			case 3:
				smashOBJ.SetActive(false);
				getawayOBJ.SetActive(true);
				ResultMark.GetComponent<RaidMenuResultMark>().result_getaway();
				break;
			}
		}

		/// <summary>
		/// Unlike BossMark, this only turns on the matching object and never turns the other one
		/// off.
		/// </summary>
		void AfterBossMark()
		{
			ResultMark.SetActive(false);

			switch ((long)_raidmenuData.CheckInfoRaidResponse.Result.AliveStatus)
			{
			case 2:
				smashOBJ.SetActive(true);
				ResultMark.GetComponent<RaidMenuResultMark>().result_smash();
				break;
			case 3:
				getawayOBJ.SetActive(true);
				ResultMark.GetComponent<RaidMenuResultMark>().result_getaway();
				break;
			}
		}

		void Boss() 
		{
			ResultMark.SetActive(true);
			
			int target = _raidmenuData.SelectRaidMonster;
			// For an index below 1, the index is read from this object's name instead. For
			// example, "SummonBtn3" gives 3. int.Parse throws if what remains after removing
			// "SummonBtn" is not a number.
			if(target < 1)
			{
				GameHelper.Log("n:"+target);
				string getName = gameObject.name.Replace("SummonBtn","");
				target = int.Parse(getName);
				GameHelper.Log("new n:"+target);
			}
			var wrapper = this.gameObject;
			var infoPlate = wrapper.transform.FindChild("RaidResultInfoPlate").gameObject;
			
			UILabel BossName = infoPlate.transform.FindChild("BossNameFont").GetComponent<UILabel>();
			BossName.text = Localized.Text (_raidmenuData.RaidInfo[target].Name);
			
			UILabel BossLevel = infoPlate.transform.FindChild("BossLevelFont").GetComponent<UILabel>();
			BossLevel.text = "Lv." + _raidmenuData.RaidInfo[target].Level;
			
			UILabel SummerName = infoPlate.transform.FindChild("SummonPlayerFont").GetComponent<UILabel>();
			SummerName.text = _raidmenuData.RaidInfo[target].SummonerName;
			
			UILabel GachaCoinNum = YellowLine.transform.FindChild("CoinNumFont").GetComponent<UILabel>();
			GachaCoinNum.text =	_raidmenuData.RaidInfo[target].GachaChip.ToString();
			
			long BaseHP = _raidmenuData.RaidInfo[target].MaxHp;
			long NowHP = _raidmenuData.RaidInfo[target].Hp;
			
			// A boss with 0 HP gets no gauge, but its HP text is still written below.
			if (NowHP == 0)
			{
				GaugeObj.SetActive (false);
			}
			else
			{
				GaugeObj.SetActive (true);
				Gauge = infoPlate.transform.FindChild("GaugeBar").GetComponent("UISprite") as UISprite;
				SetGaugeBar(BaseHP,NowHP);
			}
			
			NumberOfSprites BossHP = infoPlate.transform.FindChild("BossHP").GetComponent<NumberOfSprites>();
			BossHP.text = NowHP + "/" + BaseHP;
		
			var reliefstate = ReliefMarkOBJ.GetComponent("UISprite") as UISprite;
			// SummonStatus 2 maps to the rescue icon and 3 to the enter icon. Both 1 and any
			// unknown value map to the self icon.
			switch((long)_raidmenuData.RaidInfo[target].SummonStatus)
			{
			case 1:
				reliefstate.spriteName = "icon_self";
				break;
			case 2:
				reliefstate.spriteName = "icon_rescue";
				break;
			case 3:
				reliefstate.spriteName = "icon_enter";
				break;
			default:
				reliefstate.spriteName = "icon_self";
				break;
			}
			
			
			monsObj = assetsControl.GetMonsterPrefab(_raidmenuData.RaidInfo[target].MonsterModelId);
			if(monsObj!=null)
			{	
				MonsterSetSprite(_raidmenuData, monsObj);	
			}

			// The shown raid's Id is recorded in every case here. AfterBoss records it only for
			// AliveStatus 2 or 3.
			_raidmenuData.DeleteRaidMonster = _raidmenuData.RaidInfo[target].Id;

			GameHelper.Log("DeleteRaidMonster:" + _raidmenuData.DeleteRaidMonster);

		}


		void AfterBoss()
		{
			ResultMark.SetActive(true);

			var wrapper = this.gameObject;
			var infoPlate = wrapper.transform.FindChild("RaidResultInfoPlate").gameObject;
			
			UILabel BossName = infoPlate.transform.FindChild("BossNameFont").GetComponent<UILabel>();
			BossName.text = Localized.Text (_raidmenuData.CheckInfoRaidResponse.Result.Name);
			
			UILabel BossLevel = infoPlate.transform.FindChild("BossLevelFont").GetComponent<UILabel>();
			BossLevel.text = "Lv." + _raidmenuData.CheckInfoRaidResponse.Result.Level.ToString();
			
			UILabel SummerName = infoPlate.transform.FindChild("SummonPlayerFont").GetComponent<UILabel>();
			SummerName.text = _raidmenuData.CheckInfoRaidResponse.Result.SummonerName;
			
			UILabel GachaCoinNum = YellowLine.transform.FindChild("CoinNumFont").GetComponent<UILabel>();
			GachaCoinNum.text =	_raidmenuData.CheckInfoRaidResponse.Result.GachaChip.ToString();
			
			long BaseHP = _raidmenuData.CheckInfoRaidResponse.Result.MaxHp;
			long NowHP = _raidmenuData.CheckInfoRaidResponse.Result.Hp;
			
			if (NowHP == 0)
			{
				GaugeObj.SetActive (false);
			}
			else
			{
				GaugeObj.SetActive (true);
				Gauge = infoPlate.transform.FindChild ("GaugeBar").GetComponent<UISprite>();
				SetGaugeBar(BaseHP,NowHP);
			}
			
			var BossHP = infoPlate.transform.FindChild ("BossHP").GetComponent<NumberOfSprites>();
			BossHP.text = NowHP + "/" + BaseHP;
			
			var reliefstate = ReliefMarkOBJ.GetComponent ("UISprite") as UISprite;
			switch((long)_raidmenuData.CheckInfoRaidResponse.Result.SummonStatus)
			{
			case 1:
				reliefstate.spriteName = "icon_self";
				break;
			case 2:
				reliefstate.spriteName = "icon_rescue";
				break;
			case 3:
				reliefstate.spriteName = "icon_enter";
				break;
			default:
				reliefstate.spriteName = "icon_self";
				break;
			}
			
			
			monsObj = assetsControl.GetMonsterPrefab(_raidmenuData.CheckInfoRaidResponse.Result.MonsterModelId);
			if(monsObj!=null)
			{	
				MonsterSetSprite(_raidmenuData, monsObj);

				// LateUpdate has already set this flag before calling AfterBoss.
				_raidmenuData.ShowBossFlag = true;
			}
				
			// DeleteRaidMonster is only overwritten for status 2 or 3. Any other status keeps
			// whatever value was there before.
			switch((long)_raidmenuData.CheckInfoRaidResponse.Result.AliveStatus)
			{
			case 2:
			case 3:
				_raidmenuData.DeleteRaidMonster = _raidmenuData.CheckInfoRaidResponse.Result.Id;
				break;
			}

			GameHelper.Log("DeleteRaidMonsterAfter:" + _raidmenuData.DeleteRaidMonster);
			GameHelper.Log("BossResult:" + _raidmenuData.CheckInfoRaidResponse.Result.Id);
			GameHelper.Log("ShowBossFlag:" + _raidmenuData.ShowBossFlag);
		}

		/// <summary>
		/// Width is 310 × nowHP / baseHP using long integer division. For example, 1500 of 6000 HP
		/// gives 77. baseHP must be nonzero or the division throws. The local position is saved and
		/// restored around SetRect so resizing does not move the bar.
		/// </summary>
		void SetGaugeBar(long baseHP, long nowHP)
		{
			long gaugeStanWidth = 310;
			long gaugewidth = gaugeStanWidth * nowHP / baseHP;
			UIRect rect = Gauge.GetComponent<UIRect>();
			Vector3 reset = rect.transform.localPosition;
			rect.SetRect(0, 0, gaugewidth, 16);
			rect.transform.localPosition = reset;
		
		}
		
		/// <summary>
		/// Spawns a copy of the monster prefab under the result locator for the current mode. It
		/// turns off physics on the copy and plays its enter sequence. The model's half-width is
		/// then capped: with extents.x of 1.2, the scale becomes MonsterScale × 0.5.
		/// </summary>
		public void MonsterSetSprite(RaidMenuData data, GameObject monster) 
		{ 		    
           	if(monster != null) 
			{
			    data.DetaileMonsterObj = Instantiate (monster) as GameObject;
				GameObject monspos;
				if(_resultmode == 0)
				{
					monspos = GameObject.Find ("ResultLocator");
				}
				else
				{
					monspos = GameObject.Find ("AfterResultLocator");
				}
				data.DetaileMonsterObj.transform.parent = monspos.transform;
				PLBtlUnit plunit = data.DetaileMonsterObj.GetComponent<PLBtlUnit>();
				plunit.rigidbody2D.isKinematic = true;
				plunit.IsStandalone = true;
				plunit.ApplyAttachSequence(PLObjUnit.SkillEnter, true);
				
				float STANDARD_WIDTH = 0.6f;
				if (STANDARD_WIDTH <= plunit.ShapeBounds.extents.x) 
				{
					plunit.Scale = data.MonsterScale * (STANDARD_WIDTH/plunit.ShapeBounds.extents.x);
				} 
				else 
				{
					plunit.Scale = data.MonsterScale;
				}
				
				data.DetaileMonsterObj.transform.localPosition = new Vector3(-1.5f,0.0f,0.0f);
				
				GameHelper.Log (plunit.ShapeBounds);
				
            } 
			else 
			{
                // A null prefab clears the stored model reference instead of keeping an older one.
                data.DetaileMonsterObj = null;
	        }
        }
	
}
}

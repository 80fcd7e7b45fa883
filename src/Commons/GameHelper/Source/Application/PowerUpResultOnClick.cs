/*
 * Handles a click on the power-up result screen. While a PowerUpResultSetBase on _baseObj is not
 * yet in level-up end mode, a click only calls SetLevelUpEnd and plays the select sound. Otherwise
 * the click clears the material selection held by the shared SceneMonsterBox, raises its redraw
 * flags, destroys the result title and detail objects, and plays the decide sound.
 */
using UnityEngine;

namespace Pluto.Menu
{
	public class PowerUpResultOnClick : MonoBehaviour
	{
		public GameObject _baseObj = null;
		
		private PowerUpResultSetBase _baseSet = null;
		
		private string _seButtonDecide = "se_button_decide";
		private string _seButtonSelect = "se_button_select";
		
		// Use this for initialization
		void Start ()
		{
			// _baseSet stays null when _baseObj is unset, and OnClick then always takes the
			// teardown branch.
			if( _baseObj != null )
			{
				_baseSet = _baseObj.GetComponent< PowerUpResultSetBase >();
			}
		}
		
		void OnClick()
		{
			if( _baseSet == null || ( _baseSet != null && _baseSet.GetLevelUpEndMode() ) )
			{
				SceneMonsterBox tempScript = GameObject.Find( "MonsterBox" ).GetComponent< SceneMonsterBox >();
				tempScript.root_id = SceneMonsterBox.MONSTERBOX_ROOT_ID.POWERUP_CONFIRM;
				
				SceneMonsterBox monsterBoxScript = GameObject.Find( "MonsterBox" ).GetComponent< SceneMonsterBox >();
				MonsterBoxCommon monsterBoxCommon = GameObject.Find( "MonsterBox" ).GetComponent< MonsterBoxCommon >();

				monsterBoxScript.SelectMonstersDummy.Clear();
				// Icons are reset while SelectNumObj still holds them, and the list is cleared
				// only afterwards, so this loop has to come first. A TargetListId of -1 marks each
				// icon as unselected for PowerUpMatSelSetIcon.
				for( int i = 0; i < monsterBoxScript.SelectNumObj.Count; i++ )
				{
					monsterBoxCommon.MonsterIconSetDefault( monsterBoxScript.SelectNumObj[ i ] );
					monsterBoxScript.SelectNumObj[ i ].GetComponent< PowerUpMatSelSetIcon >().TargetListId = -1;
				}
				monsterBoxScript.NeedCoinNum = 0;
				monsterBoxScript.GetAtkUp = monsterBoxScript.GetHpUp = monsterBoxScript.GetExpNum = 0;
				monsterBoxScript.SelectMonsters.Clear();
				monsterBoxScript.SelectNumObj.Clear();
				monsterBoxScript.MonsterMatUpdateFlag = true;
				monsterBoxScript.IconUpdateFlag = true;
				monsterBoxScript.EnterBtnUpdateFlag = true;
                monsterBoxScript.MonsterBaseIconResetFlag = true;

                
				if( monsterBoxScript.PowerUpResultTitle != null )
				{
					GameObject.DestroyImmediate( monsterBoxScript.PowerUpResultTitle );
				}				
				if( monsterBoxScript.DetaileMonsterObj != null )
				{
					GameObject.DestroyImmediate( monsterBoxScript.DetaileMonsterObj, true );
                    monsterBoxScript.DetaileMonsterObj = null;
				}
				Director.SoundManager.Play( _seButtonDecide, 1, 1 );
			}
			else
			{
				_baseSet.SetLevelUpEnd();
				Director.SoundManager.Play( _seButtonSelect, 1, 1 );
			}
		}
	}
}

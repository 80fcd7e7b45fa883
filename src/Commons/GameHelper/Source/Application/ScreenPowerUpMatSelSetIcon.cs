/*
 * Lets a monster icon toggle itself as a power-up material. A click on an unselected icon appends
 * its monster and object to the SceneMonsterBox selection lists and adds to the shared totals. A
 * click on a selected icon, or a call to ResetIcon, takes them out again and subtracts the same
 * amounts. In every case the stat additions are recomputed, the coin cost is rebuilt from the
 * remaining list, and PowerUpMatUpdateFlag asks the info panel to redraw.
 */
using UnityEngine;
using System.Collections.Generic;
using Pluto.Model;

namespace Pluto.Menu
{
	public class PowerUpMatSelSetIcon : MonoBehaviour
	{
		[SerializeField] private string _seName = string.Empty;		// 使用するSE名

		private SceneMonsterBox _monsterData = null;
		private MonsterIconData _iconData = null;

		private Monster _targetMonster;
		public SceneMonsterBox MonsterData{
			set{ _monsterData = value; }
		}
		public Monster TargetMonster{
			get{ return _targetMonster; }
			set{ _targetMonster = value; }
		}
		/// <summary>
		/// This is -1 while unselected. Otherwise it holds the 1-based place in SelectMonsters at
		/// the time of adding, which also picks the number sprite.
		/// </summary>
		private int _targetListId = -1;
		public int TargetListId{
			get{ return _targetListId; }
			set{ _targetListId = value; }
		}
		
		void Start()
		{
			// MonsterData may be assigned before Start, so only missing references are looked up.
			if( _monsterData == null )
				_monsterData = GameObject.Find( "MonsterBox" ).GetComponent< SceneMonsterBox >();
			if( _iconData == null )
				_iconData = GetComponent< MonsterIconData >();
		}
		
		public void OnClickIcon()
		{
			SceneMonsterBox monsterBoxScript = _monsterData;

			// Clicks are ignored for locked monsters and for monsters that PowerUpUseMonster
			// refuses.
			if( !monsterBoxScript.PowerUpUseMonster( _iconData.BaseMonster.Id ) || _iconData.BaseMonster.Locked )
				return;

			// Selecting needs a free slot out of 5. With 5 already selected, a click on an
			// unselected icon leaves the selection unchanged but still recomputes the totals and
			// plays the sound.
			if( _targetListId == -1 && monsterBoxScript.SelectMonsters.Count < 5 )
			{
				_targetMonster = _iconData.BaseMonster;
				monsterBoxScript.SelectMonsters.Add( _targetMonster );
				monsterBoxScript.SelectNumObj.Add( gameObject );

				if( _targetMonster.Element == monsterBoxScript.SelectMonster.Element )
				{
					// A same-element material rounds the multiplied experience up, while other
					// elements truncate. With MaterialExperience 250 and CompPowerUpItem 5 the
					// factor is 1.5, so a different element adds 375.
					monsterBoxScript.GetExpNum += ( long )global::System.Math.Ceiling( ( _targetMonster.MaterialExperience * Rules.PowerUpSameElementMultiplier ) * ( ( monsterBoxScript.CompPowerUpItem * 0.1 ) + 1 ) );
				}
				else
				{
					monsterBoxScript.GetExpNum += ( long )( _targetMonster.MaterialExperience * ( ( monsterBoxScript.CompPowerUpItem * 0.1 ) + 1 ) );
				}
				monsterBoxScript.GetHpAdd += _targetMonster.HpAddition;
				monsterBoxScript.GetAtkAdd += _targetMonster.AttackAddition;
				// The count after adding gives the 1-based slot: the third pick gets 3 and the
				// sprite icon_select_3.
				_targetListId = monsterBoxScript.SelectMonsters.Count;
				monsterBoxScript.MonsterMatUpdateFlag = true;

				_iconData.GoSelectBG.SetActive( true );
				_iconData.GoSelectNo.SetActive( true );

				UISprite tempSelectNoSprite = _iconData.GoSelectNo.GetComponent< UISprite >();
				UIWidget tempSelectNoWidget = tempSelectNoSprite.GetComponent< UIWidget >();
				tempSelectNoSprite.spriteName = "icon_select_" + monsterBoxScript.SelectMonsters.Count;
				if( tempSelectNoWidget != null )
				{
					UISpriteData spriteData = tempSelectNoSprite.atlas.GetSprite( tempSelectNoSprite.spriteName );
					// The number badge is sized to 80% of its atlas sprite.
					tempSelectNoWidget.width = ( int )( spriteData.width * 0.8f );
					tempSelectNoWidget.height = ( int )( spriteData.height * 0.8f );
				}

				// イメージを暗くする
				TweenColor tempTween = GetComponent< TweenColor >();
				UIButtonColor tempButtonColor = GetComponent< UIButtonColor >();
				// Every button state and both tween ends get the same dark grey, so hover and
				// press don't brighten a selected icon.
				tempButtonColor.defaultColor = tempButtonColor.hover = tempButtonColor.pressed = tempTween.to = tempTween.from = new Color( 0.3f, 0.3f, 0.3f );

				tempSelectNoSprite = GetComponent< UISprite >();
				tempSelectNoWidget = tempSelectNoSprite.GetComponent< UIWidget >();
				tempSelectNoWidget.color = new Color( 0.3f, 0.3f, 0.3f );

			}
			else if( _targetListId != -1 )
			{
				if( _targetMonster.Element == monsterBoxScript.SelectMonster.Element )
				{
					monsterBoxScript.GetExpNum -= ( long )global::System.Math.Ceiling( ( _targetMonster.MaterialExperience * Rules.PowerUpSameElementMultiplier ) * ( ( monsterBoxScript.CompPowerUpItem * 0.1 ) + 1 ) );
				}
				else
				{
					monsterBoxScript.GetExpNum -= ( long )( _targetMonster.MaterialExperience * ( ( monsterBoxScript.CompPowerUpItem * 0.1 ) + 1 ) );
				}
				// The subtraction mirrors the addition, and the clamp keeps the total from going
				// below 0.
				if( monsterBoxScript.GetExpNum < 0 )monsterBoxScript.GetExpNum = 0;
				monsterBoxScript.GetHpAdd -= _targetMonster.HpAddition;
				monsterBoxScript.GetAtkAdd -= _targetMonster.AttackAddition;

				MonsterBoxCommon monsterBoxCommon = monsterBoxScript.GetComponent< MonsterBoxCommon >();
				monsterBoxCommon.MonsterIconSetDefault( gameObject );

				monsterBoxScript.SelectMonsters.Remove( _targetMonster );
				monsterBoxScript.SelectNumObj.Remove( gameObject );
				// This takes the vacated slot number before it is reset to -1.
				monsterBoxScript.PowerUpSelectNumObjSort( _targetListId );
				_targetListId = -1;
				monsterBoxScript.MonsterMatUpdateFlag = true;
			}

			monsterBoxScript.SetMonsterHpAddParam( monsterBoxScript.SelectMonster );
			monsterBoxScript.SetMonsterAtkAddParam( monsterBoxScript.SelectMonster );

			long totalExp = 0;//選択中の素材経験値合計
			foreach( Monster monster in monsterBoxScript.SelectMonsters )
			{
				totalExp += monster.MaterialExperience;
			}
			// The cost is half the raw MaterialExperience of all selected monsters, rounded up,
			// without the element or item factors. For example, 101 and 50 give ceil(75.5) = 76.
			monsterBoxScript.NeedCoinNum = ( long )global::System.Math.Ceiling( totalExp * 0.5 );//消費ゴールド合計
			monsterBoxScript.PowerUpMatUpdateFlag = true;
			monsterBoxScript.SePlay( _seName );
		}

		//選択されたモンスター解除（表示はリセットしてる）
		public void ResetIcon()
		{
			// Performs the same removal as a click on a selected icon, but plays no sound.
			// Unselected icons return at once.
			if( _targetListId == -1 )
				return;
			
			SceneMonsterBox monsterBoxScript = _monsterData;
			if( _targetMonster.Element == monsterBoxScript.SelectMonster.Element )
			{
				monsterBoxScript.GetExpNum -= ( long )global::System.Math.Ceiling( ( _targetMonster.MaterialExperience * Rules.PowerUpSameElementMultiplier ) * ( ( monsterBoxScript.CompPowerUpItem * 0.1 ) + 1 ) );
			}
			else
			{
				monsterBoxScript.GetExpNum -= ( long )( _targetMonster.MaterialExperience * ( ( monsterBoxScript.CompPowerUpItem * 0.1 ) + 1 ) );
			}			
			if( monsterBoxScript.GetExpNum < 0 )monsterBoxScript.GetExpNum = 0;
			monsterBoxScript.GetHpAdd -= _targetMonster.HpAddition;
			monsterBoxScript.GetAtkAdd -= _targetMonster.AttackAddition;

			MonsterBoxCommon monsterBoxCommon = monsterBoxScript.GetComponent< MonsterBoxCommon >();
			monsterBoxCommon.MonsterIconSetDefault( gameObject );

			monsterBoxScript.SelectMonsters.Remove( _targetMonster );
			monsterBoxScript.SelectNumObj.Remove( gameObject );
			monsterBoxScript.PowerUpSelectNumObjSort( _targetListId );
			_targetListId = -1;
			monsterBoxScript.MonsterMatUpdateFlag = true;
			monsterBoxScript.SetMonsterHpAddParam( monsterBoxScript.SelectMonster );
			monsterBoxScript.SetMonsterAtkAddParam( monsterBoxScript.SelectMonster );

			long totalExp = 0;//選択中の素材経験値合計
			foreach( Monster monster in monsterBoxScript.SelectMonsters )
			{
				totalExp += monster.MaterialExperience;
			}
			monsterBoxScript.NeedCoinNum = ( long )global::System.Math.Ceiling( totalExp * 0.5 );//消費ゴールド合計
			monsterBoxScript.PowerUpMatUpdateFlag = true;
		}
	}
}

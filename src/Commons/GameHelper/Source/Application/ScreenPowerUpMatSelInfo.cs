/*
 * Fills the info panel for the power-up material selection. Start makes a copy of a panel
 * template, and Update rewrites that copy from SceneMonsterBox whenever its PowerUpMatUpdateFlag
 * is set, which other scripts raise after they change the selection. The panel shows level, max
 * level, needed coins, gained experience, two gauge values for ExpGauge, the experience left to
 * the next level and a next-level preview. When the player's coins fall short of NeedCoinNum, the
 * coin label blinks on a timer that Update counts down every frame. SlidInfoResetPos snaps the
 * panel back to its resting position.
 */
using UnityEngine;
using Pluto.Model;

namespace Pluto.Menu
{
	public class PowerUpMatSelInfo : MonoBehaviour
	{
		private SceneMonsterBox _monsterData = null;			// 怪物情報クラス(キャッシュ用メンバ)

		private bool _costOverFlag = false;						// 素材モンスター選択時、ゴールドが足りているかのフラグ(true:超過,false:そうでない)

		private GameObject _costOverObj = null;					// 素材モンスター選択時、超過した時に点滅する文字
		private float _delayTime = 0f;							// 点滅用ディレイタイマー(0なら点滅しない)
		private bool _delayFlag = false;						// 点滅状態フラグ
		private float _switchTime = 0.4f;						// 文字点滅時間

		private const int _fontXOfs = 14;						// 文字間隔オフセット
				
		private GameObject _powerUpMatSelPanelCloneObj = null;	// 進化合成パネル(複製後データ格納用)
		
		[SerializeField]
		private GameObject _powerUpMatSelPanelObj = null;		// 進化合成パネル(複製前データ)
		
		[SerializeField]
		private UIScrollView _scrollView = null;				// UIScrollView
		
		// iPad縦かiPadminiならSlidOut座標補正
		private const float _ipadOfsY = -76f;					// iPad用Y座標オフセット値
		private const float _ipadOfsY2 = -12f;					// iPad用Y座標オフセット値
		private readonly Vector3 _lvFontPosOfs = new Vector3( -14, 0, 0 );		// Lv部位置補正値
		
		void Start()
		{
			_monsterData = GameObject.Find( "MonsterBox" ).GetComponent< SceneMonsterBox >();			
			
			// 進化合成詳細領域複製
			_powerUpMatSelPanelCloneObj = NGUITools.AddChild( gameObject, _powerUpMatSelPanelObj );
			// The copy keeps the template's name, and raising the flag makes the first Update fill
			// it.
			_powerUpMatSelPanelCloneObj.name = _powerUpMatSelPanelObj.name;

			_monsterData.PowerUpMatUpdateFlag = true;
		}

		void Update()
		{
			if( _monsterData.PowerUpMatUpdateFlag )
			{
				// The flag is cleared before the rebuild, so each request redraws the panel once.
				_monsterData.PowerUpMatUpdateFlag = false;

				GameObject tempObj;
				GameObject tempObj2;
				Vector3 tempVec;
				Vector3 tempVec2;
				int fontLen;
				
				// 情報フォーム[Lv]
				tempObj = _powerUpMatSelPanelCloneObj.transform.Find( "InfoLv/InfoLvNowFont" ).gameObject;
				UILabel tempLabel = tempObj.GetComponent< UILabel >();
				tempLabel.text = _monsterData.SelectMonster.Level.ToString();
				fontLen = tempLabel.text.Length;
				tempObj2 = _powerUpMatSelPanelCloneObj.transform.Find( "InfoLv/InfoLvFont" ).gameObject;
				tempVec = tempObj.transform.localPosition;
				tempVec2 = tempObj2.transform.localPosition;
				// The caption moves left by 14 for each character of the level text, so a level of
				// 12 puts it 28 units left of the number label.
				tempVec.x -= ( _fontXOfs * fontLen );
				tempVec2.x = tempVec.x;
				tempObj2.transform.localPosition = tempVec2;
				
				
				// 素材モンスター選択詳細領域
				tempObj = _powerUpMatSelPanelCloneObj.transform.Find( "PowerUpMatSelBg1" ).gameObject;
				UIDragScrollView dragScrollView = tempObj.GetComponent< UIDragScrollView >();
				dragScrollView.scrollView = _scrollView;

				tempObj = _powerUpMatSelPanelCloneObj.transform.Find( "InfoLv" ).gameObject;
				// A one-digit level shifts the whole Lv group 14 to the left through
				// _lvFontPosOfs, while longer levels leave it at the origin.
				if( fontLen == 1 )
				{
					tempObj.transform.localPosition = _lvFontPosOfs;
				}
				else
				{
					tempObj.transform.localPosition = Vector3.zero;
				}
				

				// Lv
				tempLabel = _powerUpMatSelPanelCloneObj.transform.Find( "InfoLv/InfoLvMaxFont" ).gameObject.GetComponent< UILabel >();
				tempLabel.text = "/" + _monsterData.SelectMonster.MaxLevel.ToString();
								
				// G数
				tempLabel = _powerUpMatSelPanelCloneObj.transform.Find( "InfoCoinFont" ).gameObject.GetComponent< UILabel >();
				tempLabel.text = _monsterData.NeedCoinNum.ToString();
				
				// 獲得経験値
				tempLabel = _powerUpMatSelPanelCloneObj.transform.Find( "InfoExpFont" ).gameObject.GetComponent< UILabel >();
				tempLabel.text = _monsterData.GetExpNum.ToString();
					
				_costOverFlag = false;
				_delayTime = 0f;
				_costOverObj = _powerUpMatSelPanelCloneObj.transform.Find( "InfoCoinFont" ).gameObject;
				// With no player data the coin check is skipped. A shortfall starts the blink
				// after _switchTime. Otherwise the label turns yellow and every TweenColor left
				// over from blinking is destroyed so it stays yellow.
				if( UniqueComponent< gv >.Instance.My != null && UniqueComponent< gv >.Instance.My.Coin < _monsterData.NeedCoinNum )
				{
					_costOverFlag = true;
					_delayTime = _switchTime;
				}
				else{
					tempLabel = _costOverObj.GetComponent< UILabel >();
					tempLabel.color = new Color( 1, 1, 0 );
					if( _costOverObj.GetComponents< TweenColor >() != null ){
						var tempTween = _costOverObj.GetComponents< TweenColor >();
					    foreach( TweenColor tween in tempTween )
					    {
							GameObject.DestroyImmediate( tween, true );
					    }
					}
				}
				
				// オーバーレイゲージ[経験値一本目]
				ExpGauge exp = _powerUpMatSelPanelCloneObj.transform.Find( "InfoGauge" ).gameObject.GetComponent< ExpGauge >();

				// 現在レベルのスタート経験値を取得
				long exp_start = _monsterData.GetMonsterNowStartExp( _monsterData.SelectMonster );
				
				// Experience 0 puts the start above the end, and at max level (NextExperience 0)
				// the gauge sits just under full. Otherwise both ends are the percent of progress
				// inside the current level, with the start 0.1 lower. For example, exp_start 100,
				// Experience 150 and NextExperience 300 give 50/(200/100) = 25, so the start is
				// 24.9 and the end is 25.
				if( _monsterData.SelectMonster.Experience == 0 )		// アニメーションの都合
				{
					exp.StartGauge = 1;
					exp.EndGauge = 0;
				}
				else if( _monsterData.SelectMonster.NextExperience == 0 )
				{
					exp.StartGauge = 99.9f;
					exp.EndGauge = 100f;
				}
				else
				{
					exp.StartGauge = exp.EndGauge = ( float )( ( _monsterData.SelectMonster.Experience - exp_start ) / ( ( _monsterData.SelectMonster.NextExperience - exp_start ) / 100d ) );
					exp.StartGauge -= 0.1f;
				}
				

			    // オーバーレイゲージ[経験値二本目]
				if( _monsterData.SelectMonster.Experience + _monsterData.GetExpNum <= 0 )
				{
					exp.StartUnderGauge = 0;
				}
				else
				{
					// The second gauge uses the same scale with the pending GetExpNum added. In
					// the example above, 100 gained experience gives (250-100)/2 = 75, and this
					// value can go past 100. A sum of 0 or less gives 0.
					exp.StartUnderGauge = ( float )( ( _monsterData.SelectMonster.Experience + _monsterData.GetExpNum - exp_start ) / ( ( _monsterData.SelectMonster.NextExperience - exp_start ) / 100d ) );
				}

				
				// Color switching needs both pending experience and a level that is not maxed.
				if( _monsterData.GetExpNum > 0 && _monsterData.SelectMonster.NextExperience != 0 )
				{
					exp.SwitchColor = true;
				}
				else
				{
					exp.SwitchColor = false;
				}
				
				// 次のレベルまで
				tempObj = _powerUpMatSelPanelCloneObj.transform.Find( "InfoExpNextNumFont" ).gameObject;
				tempLabel = tempObj.GetComponent< UILabel >();
				long tempNum = 0;
				// At NextExperience 0 the label shows that 0. Otherwise it shows the remaining
				// amount, which is 300-150 = 150 in the example. The caption is then placed by the
				// same 14-per-character rule as the level.
				if( _monsterData.SelectMonster.NextExperience == 0 )
				{
					// MAXまでオーバー表示(そのまま次のレベルに設定しておく)
					tempNum = _monsterData.SelectMonster.NextExperience;
				}
				else
				{
					tempNum = _monsterData.SelectMonster.NextExperience - _monsterData.SelectMonster.Experience;
				}
				tempLabel.text = tempNum.ToString();
				fontLen = tempLabel.text.Length;
				tempObj2 = _powerUpMatSelPanelCloneObj.transform.Find( "InfoExpNextFont" ).gameObject;
				tempVec = tempObj.transform.localPosition;
				tempVec2 = tempObj2.transform.localPosition;
				tempVec.x -= ( _fontXOfs * fontLen );
				tempVec2.x = tempVec.x;
				tempObj2.transform.localPosition = tempVec2;				

				// LvMAXでない時のみ
				// 獲得経験値次第で、LvアップしそうであればNextLvを表示する
				if( ( int )( _monsterData.SelectMonster.Experience + _monsterData.GetExpNum ) >= ( int )_monsterData.SelectMonster.NextExperience &&
				   _monsterData.SelectMonster.Level < _monsterData.SelectMonster.MaxLevel )
				{
					// Both sides of the test are cast to int. The arrow and GetMonsterNextLv
					// appear only when the pending experience reaches NextExperience and Level is
					// below MaxLevel.
					_powerUpMatSelPanelCloneObj.transform.Find( "InfoLv/InfoArrow" ).gameObject.SetActive( true );
					_powerUpMatSelPanelCloneObj.transform.Find( "InfoLv/InfoLvNextFont" ).gameObject.SetActive( true );
					tempObj = _powerUpMatSelPanelCloneObj.transform.Find( "InfoLv/InfoLvNextNumFont" ).gameObject;
					tempObj.SetActive( true );
					tempLabel = tempObj.GetComponent< UILabel >();
					tempLabel.text = _monsterData.GetMonsterNextLv().ToString();
				}
				else
				{
					_powerUpMatSelPanelCloneObj.transform.Find( "InfoLv/InfoArrow" ).gameObject.SetActive( false );
					_powerUpMatSelPanelCloneObj.transform.Find( "InfoLv/InfoLvNextFont" ).gameObject.SetActive( false );
					_powerUpMatSelPanelCloneObj.transform.Find( "InfoLv/InfoLvNextNumFont" ).gameObject.SetActive( false );
				}

				BoxCollider tempCollider = _powerUpMatSelPanelCloneObj.transform.Find( "ResetBtn" ).GetComponent< BoxCollider >();
				// The reset button takes clicks only while materials are selected.
				if( _monsterData.SelectMonsters.Count == 0 )
				{
					tempCollider.enabled = false;
				}
				else{
					tempCollider.enabled = true;	
				}				
			}
			
			// The timer runs apart from the rebuild. Once started, it reloads every _switchTime,
			// and only a rebuild without a coin shortfall sets it back to 0.
			if( _delayTime > 0f )
			{
				_delayTime -= Director.DeltaTime;
				if( _delayTime <= 0f )
				{
					GameObject tempObj = _costOverObj;
					// Each expiry starts a 0.39 s BounceIn color tween toward the other color, so
					// the label alternates between white and pale red as _delayFlag flips.
					if( _costOverFlag )
					{
						if( _delayFlag )
						{
							var tempTween = TweenColor.Begin( tempObj, _switchTime - 0.01f, new Color( 1, 1, 1 ) );
							tempTween.from = new Color( 1f, 0.6f, 0.6f );
							tempTween.method = UITweener.Method.BounceIn;
						}
						else
						{
							var tempTween = TweenColor.Begin( tempObj, _switchTime - 0.01f, new Color( 1f, 0.6f, 0.6f ) );
							tempTween.from = new Color( 1, 1, 1 );
							tempTween.method = UITweener.Method.BounceIn;
						}
					}
					
					_delayFlag = ! _delayFlag;
					_delayTime = _switchTime;
				}
			}
		}
		
		//スライドイン時のリセット
		public void SlidInfoResetPos()
		{
			GameObject tempObj;
			Vector3 tempVec;
			
			tempObj = gameObject;
			tempVec = tempObj.transform.localPosition;
			// x and z go to 0. y becomes _ipadOfsY (-76) when ScreenHeight is 767 to 769 and
			// _ipadOfsY2 (-12) otherwise.
			tempVec.x = 0;
			//ipad縦補正
			tempVec.y = ( ( Director.ScreenHeight >= 767 ) && ( Director.ScreenHeight <= 769 ) ) ? _ipadOfsY : _ipadOfsY2;
			tempVec.z = 0;
			tempObj.transform.localPosition = tempVec;
		}
	}
}

/*
 * Handles a pickup lying on the battlefield. Start sets its idle animation and, for the potion,
 * huge and guard types, attaches a looping effect when an AssetsController has been assigned. The
 * first trigger contact with an eligible unit applies the effect to that unit, reports it to the
 * BattleController and disables further pickup; a pushed state then raises _killSignal, which
 * Update turns into destroying the object.
 */
using UnityEngine;
using Pluto.Engine;

namespace Pluto.Battle {
	public class BattleGoods : MonoBehaviour {
		// Enum
		public enum Types {
			None,
			CoinS,
			CoinL,
			Potion ,
			Huge,
			Guard,
		}
		
		// Serialize
		[SerializeField] private Types _type = Types.None;
		[SerializeField] private int _spawnIndex = 0;
		// Member
		private bool _isEnabled = true;
		private StateStack _stateStack = new StateStack();
		private AssetsController _assetsPool = null;
		private bool _killSignal = false;
		private PLBtlUnit _target = null;
		// PublicProperty
		public Types Type { get { return _type; } set { _type = value; } }
		public int SpawnIndex { get { return _spawnIndex; } set { _spawnIndex = value; } }
		public AssetsController AssetsPool { get { return _assetsPool; } set { _assetsPool = value; } }
		// Member Property
		private StateStack State { get { return _stateStack; } }
		
		// Use this for initialization
		private void Start () {
			// Initialize
			var animator = GetComponent<Animator>();
			string seName = string.Empty;
			switch (_type) {
			case Types.CoinS:
				animator.SetTrigger("CoinIdle");
				break;
			case Types.CoinL:
				animator.SetTrigger("CoinIdle");
				transform.localScale = new Vector3(1.5f, 1.5f, 1.0f);
				break;
			case Types.Potion:
				animator.SetTrigger("PotionIdle");
				seName = "SEF_itemget_healing_d";
				break;
			case Types.Huge:
				animator.SetTrigger("HugeIdle");
				seName = "SEF_itemget_big_d";
				break;
			case Types.Guard:
				animator.SetTrigger("GuardIdle");
				seName = "SEF_itemget_armor_d";
				break;
			}
			if (_assetsPool == null) {
				return;
			}
			if (string.IsNullOrEmpty(seName)) {
				return;
			}
			// The effect is parented to this object at its own local position nudged 0.1 further
			// along z.
			var ssa = SojournSSA.Factory(_assetsPool, seName, null);
			if (ssa != null) {
				var trfm = ssa.gameObject;
				var p = trfm.transform.localPosition;
				p.z += 0.1f;
				trfm.transform.parent = this.transform;
				trfm.transform.localPosition = p;
				trfm.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
				ssa.PlayTimes = 0;
			}
		}

		private void Update() {
			State.Update();
			// 「サイズのscale設定」＝「反転」で小さく映ってしまう場合の対処
			var tmp_scale = transform.localScale;
			// Negates local x whenever the world x scale is negative, so a mirrored parent never
			// leaves this object drawn flipped; once world x is positive, later frames change
			// nothing.
			if (transform.lossyScale.x < 0.0f) {
				tmp_scale.x = - tmp_scale.x;
			}
			transform.localScale = tmp_scale;
			// 破壊
			if (_killSignal) {
				Destroy(gameObject);
			}
		}

		private void OnTriggerStay2D( Collider2D coll ) {
			if (_isEnabled == false) {
				return;
			}
			var go = coll.gameObject;
			var unitGo = go;
			var intersect = go.GetComponent<PLCmdIntersect>();
			_target = null;
			// 地上に居る場合
			if (go.name == PLObjUnit.CollisionNode) {
				unitGo = GameHelper.UpstreamObjectWithBehaviourType(go, typeof(PLBtlUnit));
				if (unitGo == null) {
					return;
				}
				_target = unitGo.GetComponent<PLBtlUnit>();
			// 空中に居る場合
			} else if (intersect != null) {
				_target = intersect.OwnerUnit.Spawner as PLBtlUnit;
				unitGo = _target.gameObject;
			}
			if (_target == null) {
				return;
			}
			// 姫以外にはねられても取れない。
			if (_target.IsPartyUnit == false && _target.IsBall == false) {
				return ;
			}
			// Navi units can collect only while in their SkillEnter sequence.
			if (_target.IsNavi && _target.CurrentSeq != PLObjUnit.SkillEnter) {
				return ;
			}
			if (_target.IsBall == false) {
				// A Huge pickup grows the touching unit itself if it is neither its own spawner
				// nor a child; every other non-ball case credits the spawner. Setting IsHuge here
				// makes the Huge branch below take its else path for this unit.
				if (_type == Types.Huge && _target != _target.Spawner && _target.IsChild == false) {
					Director.SoundManager.Play("se_item_growth");
					_target.ApplyPause(0.75f);
					_target.IsHuge = true;
				} else {
					_target = _target.Spawner as PLBtlUnit;
				}
			}
			var controller = BattleController.Instance;
			var locator = _target.FindObject("Center_scale");
			// Effects fall back to the unit object found above when there is no Center_scale
			// object.
			if (locator == null) {
				locator = unitGo;
			}
			if (_type == Types.CoinS) {
				var ssa = OneShotSSA.Factory(_assetsPool, "sef_itemget_coin", null, true);
				if (ssa != null) {
					ssa.transform.parent = this.transform;
					ssa.transform.localPosition = Vector3.zero;
					ssa.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
					ssa.transform.parent = null;
					ssa.Layer = GameHelper.GoodsLayer;
					ssa.ExitCallback = delegate(){return(false);};
				}
				Director.SoundManager.Play("se_itemget");
				controller.ApplyGetSmallCoin(_spawnIndex, _target.Spawner as PLBtlUnit);
				State.Push(StateDelay_);
				// With the timer at 0 the next StateDelay_ pass already drops below zero, so the
				// coin is destroyed on the following frame.
				State.Timer = 0.0f;
				_isEnabled = false;
			} else if (_type == Types.CoinL) {
				var ssa = OneShotSSA.Factory(_assetsPool, "sef_itemget_coin", null, true);
				if (ssa != null) {
					ssa.transform.parent = this.transform;
					ssa.transform.localPosition = Vector3.zero;
					ssa.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
					ssa.transform.parent = null;
					ssa.Layer = GameHelper.GoodsLayer;
					ssa.ExitCallback = delegate(){return(false);};
				}
				Director.SoundManager.Play("se_itemget");
				controller.ApplyGetBigCoin(_spawnIndex, _target.Spawner as PLBtlUnit);
				State.Push(StateDelay_);
				State.Timer = 0.0f;
				_isEnabled = false;
			} else if (_type == Types.Potion) {
				// SE
				Director.SoundManager.Play("SE_item_growth");
				InstantiateSSA_("sef_itemget_healing", locator);
				_target.ApplyPause(0.75f);
				// ダメージ数表記
				if (_target.IsPartyUnit || _target.IsBall) {
					// Pops the missing HP before healing, e.g. 70 for a unit at 30 of 100, then
					// refills to HpMax.
					controller.ApplyPopHpNumber(_target.transform.position, BattleHpNumber.Types.Recover, _target.HpMax - _target.Hp);
				}
				// 回復実行
				_target.ApplyRecovery(_target.HpMax);
				_target.ApplyChangeNaviType(PLBtlUnit.NaviTypes.Heal);
				// Drop数を更新
				controller.ApplyItemUse(_spawnIndex);
				State.Push(StateDelay_);
				_isEnabled = false;
			} else if (_type == Types.Huge) {
				InstantiateSSA_("sef_itemget_big", locator);
				if (_target.IsHuge == false) {
					// 乗り物に乗っている場合
					var extraUnit = _target.ExtraUnit;
					if (extraUnit != null) {
						extraUnit.ApplyHuge(true);
					}
					State.Push(StateHuge_);
				} else {
					State.Push(StateDelay_);
					_isEnabled = false;
				}
				controller.ApplyItemUse(_spawnIndex);
			} else if (_type == Types.Guard) {
				Director.SoundManager.Play("se_item_invincible");
				InstantiateSSA_("sef_itemget_armor", locator);
				// 魔法陣が被らないようにガードフラグをここでも立てておく
				if (_target.IsGuard == false) {
					// 再生
					_target.ApplyPause(0.75f);
					// ガード
					_target.ApplyGuard(true);
					// Naviのボイスタイプ変更
					_target.ApplyChangeNaviType(PLBtlUnit.NaviTypes.Wall);
					// 乗り物に乗っている場合
					var extraUnit = _target.ExtraUnit;
					if (extraUnit != null) {
						extraUnit.ApplyGuard(true);
					}
				}
				State.Push(StateDelay_);
				_isEnabled = false;
				controller.ApplyItemUse(_spawnIndex);
			}
			// Also covers the Huge path that pushed StateHuge_, so each goods applies its effect
			// at most once.
			_isEnabled = false;
		}
		
		private OneShotSSA InstantiateSSA_( string assetName, GameObject locator ) {
			var ssa = OneShotSSA.Factory(_assetsPool, assetName, null, true);
			if (ssa == null) {
				return(null);
			}
			// Parenting to the locator and then unparenting places the effect at the locator's
			// position while keeping it out of the hierarchy, so destroying the unit or these
			// goods does not take it along.
			ssa.transform.parent = locator.transform;
			ssa.transform.localPosition = Vector3.zero;
			ssa.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
			ssa.transform.parent = null;
			ssa.Layer = GameHelper.GoodsLayer;
			ssa.ExitCallback = delegate(){return(false);};
			return(ssa);
		}
		
		private StateStack.Result StateDelay_() {
			var result = StateStack.Result.Yield;
			State.Timer -= Director.DeltaTime;
			// Counts down from whatever State.Timer holds; Update destroys the object once it
			// reaches 0.
			if (State.Timer <= 0.0f) {
				_killSignal = true;
			}
			return(result);
		}
		
		private StateStack.Result StateHuge_() {
			var result = StateStack.Result.Yield;
			if (_killSignal) {
				return(result);
			}
			// Growth is applied once on the state's first frame; after 0.5 s _killSignal ends the
			// goods, and neither state ever pops itself.
			if (State.Begin) {
				Director.SoundManager.Play("se_item_growth");
				_target.ApplyPause(0.75f);
				_target.ApplyHuge(true);
				_target.ApplyChangeNaviType(PLBtlUnit.NaviTypes.Huge);
			}
			State.Timer += Director.DeltaTime;
			if(State.Timer >= 0.5f)
			{
				_killSignal = true;
			}

			return(result);
		}
	}
}

/*
 * Runs one battle participant, whether a party member, enemy, spawned object or ball, through a
 * stack of state methods, and keeps its combat numbers in a nested Param object. Each Tick clears
 * the damage flag, runs the state on top of the StateStack, drops finished spawns, eases the huge
 * scale and rewrites the transform scale. StateMain_ plays sequences and hands over to StatePause_
 * while paused, or to StateDefeat_ once Dead is the current sequence; StateDefeat_ hands over to
 * StateRetire_, which finally clears IsAlive. ApplyDamage lowers HP through Param and calls
 * ApplyDrop, which sends coins and experience to the BattleController in HP bands.
 */
using Pluto.Battle;
using Pluto.Model;
using static gv;
using System.Collections.Generic;
using UnityEngine;

namespace Pluto.Engine
{
    /// <summary>
    /// 주인공, 적, 몬스터,..
    /// </summary>
    public class PLBtlUnit : PLObjUnit
    {
        /// <summary>
        /// How long the unit lingers in the defeat state after the killing blow and after each
        /// later hit. StateDefeat_ counts it down by the dt passed to Tick, so 0.16666667 is one
        /// sixth of that time unit.
        /// </summary>
        private const float DefeatExtend    = 0.16666667f;

        /// <summary>
        /// Combat numbers for this unit. ShareParam can make several units hold the same instance,
        /// so a write through one of them shows on all of them.
        /// </summary>
        [SerializeField]
        private PLBtlUnit.Param _param = new PLBtlUnit.Param();
        /// <summary>
        /// Position in the party. Index 0 marks the leader through IsLeader, and PopId returns the
        /// same value.
        /// </summary>
        private int _unitIndex;
        private bool _isAlive               = true;     // false일 경우 씬에서 사라진다
        /// <summary>
        /// Together with _isAlive and the inherited active flag this forms Exists. A unit that is
        /// alive but not spawned reports CanThrow.
        /// </summary>
        private bool _isSpawned;
        private bool _isChild;
        /// <summary>
        /// Cleared at the start of every Tick and set by ApplyDamage. StateDefeat_ reads it to
        /// restart the linger countdown.
        /// </summary>
        private bool _isDamaged;
        /// <summary>
        /// Set when StateRetire_ begins. Retired units ignore ApplyDamage, and Tick hides the life
        /// gauge of retired non-boss units.
        /// </summary>
        private bool _isRetired;
        /// <summary>
        /// Linger countdown for StateDefeat_. It is reset to DefeatExtend by the killing blow and
        /// again by every hit taken while defeated.
        /// </summary>
        private float _restOfLife;
        [SerializeField]
        private PLBtlUnit.Roles _role;
        private bool _isAssistant           = false;    // 서원여부
        private bool _isDrop                = false;
        /// <summary>
        /// ApplyChain combines _keyChain and _canChain into _reqChain. StateMain_ plays the Chain
        /// sequence once and clears _canChain, and ApplyTurnInit sets it again for party monsters
        /// only.
        /// </summary>
        private bool _keyChain              = false;
        private bool _reqChain              = false;
        private bool _canChain              = false;
        [SerializeField]
        private bool _isHuge                = false;    // 거대화
        [SerializeField]
        private bool _isGuard               = false;    // 가드
        private bool _isTargeting           = false;    // 타겟팅
        /// <summary>
        /// Kept between 0 and 1. Tick moves it by twice dt per tick, toward 1 while huge and toward
        /// 0 otherwise, so a full change takes half a time unit.
        /// </summary>
        private float _hugeTimer            = 0f;       // 거대화 타이머
        /// <summary>
        /// Multiplied into LossyScale. Tick sets it between 1 and 1.5 from the controller's
        /// HugeCurve.
        /// </summary>
        private float _hugeScale            = 1f;       // 거대화 배율
        private bool _isLifeGauge;
        // AI related members:
        private bool _aiEnd;
        private int _aiCount                = 0;
        private PLBtlUnit _aiTarget         = null;
        private int _aiScore                = 0;
        /// <summary>
        /// While set at step 0, QueryAIScore returns 6 unless the target is already in sight or an
        /// earlier check in that method has cleared the flag.
        /// </summary>
        private bool _aiBrink               = false;
        [SerializeField]
        protected float _textureScale       = 1f;       // 텍스쳐 스케일
        [SerializeField]
        private float _altitude             = 0f;       // 공중유닛 고도
        /// <summary>
        /// Distance per time unit that StateMain_ moves an air unit toward its hover height once it
        /// is within 1 of it.
        /// </summary>
        [SerializeField]
        private float _liftSpeed            = 0f;       // 상승속도
        [SerializeField]
        private float _linerDrag            = 0f;
        [SerializeField]
        private float _gravityScale         = 1f;
        /// <summary>
        /// World position stored by ApplyEnemyType for towers. StateMain_ puts a tower back here on
        /// every tick.
        /// </summary>
        private Vector3 _initPosition       = Vector3.zero; // 탑 위치 조정용
        [SerializeField]
        protected string _debugSeq          = string.Empty;
        private bool _isPaused              = false;
        /// <summary>
        /// Remaining pause time. ApplyPause stores it and StatePause_ counts it down.
        /// </summary>
        private float _pausedTimer          = 0f;
        /// <summary>
        /// Position saved by ApplyPause. StatePause_ pins the unit to it on every paused tick.
        /// </summary>
        private Vector3 _pausedPosition     = Vector3.zero;
        /// <summary>
        /// Velocity saved by ApplyPause and written back to the rigidbody when the pause ends.
        /// </summary>
        private Vector3 _pausedVelocity     = Vector3.zero;
        private PLBtlUnit.NaviTypes _naviType;
        private Pluto.Battle.BattleController _controller;          // Spawn 후 설치
        private Pluto.Model.Monster _monsterData;       // 몬스터 정보
        private GameObject _iconObject;                 // 아이콘 오브젝트 (몬스터만 사용)
        private BattleLifeGauge _lifeGauge;              // 보스 체력바
        private SojournSSA _hugeSSA;                    // 거대 표시 SSA
        private SojournSSA _guardSSA;                   // 가드 표시 SSA
        private PLBtlUnit _extraUnit;                   // 메인 이미지와 함께 출력할 유닛
        /// <summary>
        /// Instance IDs of units created by ApplySpawn. Tick removes the IDs the controller no
        /// longer finds, and IsIdle stays false while any remain.
        /// </summary>
        private List<int> _spawns           = new List<int>();
        /// <summary>
        /// Initialize and Respawn push StateMain_. After that the states replace each other through
        /// Swap.
        /// </summary>
        private StateStack _stateStack      = new StateStack();
        /// <summary>
        /// Copy of Tick's dt, so the state methods, which take no arguments, can use it.
        /// </summary>
        private float _dt                   = 0;        // 현재 프레임의 시간 경과

        /// <summary>
        /// Sightノードの名称
        /// </summary>
        public static readonly string SightNode = "Sight";

        /// <summary>
        /// _LockOnノードの名称
        /// </summary>
        public static readonly string LockOnNode = "_LockOn";

        /// <summary>
        /// Overheadノードの名称
        /// </summary>
        public static readonly string OverheadNode = "LocatorOverhead";

        /// <summary>
        /// ロケータSightノードの名称
        /// </summary>
        public static readonly string ToSightNode = "Sight";

        /// <summary>
        /// ロケータ_LockOnノードの名称
        /// </summary>
        public static readonly string ToLockOnNode = "_LockOn";

        public static readonly string ToOverheadNode = "LocatorOverhead";

        /// <summary>
        /// Sequence names that this class uses with InstantiateSequence, ApplyRequestSequence and
        /// CurrentSeq checks. AttachSequence tags Attack, Tap and Chain with a damage type.
        /// </summary>
        public static readonly string SkillBack = "Back";
        public static readonly string SkillFront = "Front";
        public static readonly string SkillAttack = "Attack";
        public static readonly string SkillTap = "Tap";
        public static readonly string SkillChain = "Chain";
        public static readonly string SkillDamage = "Damage";
        public static readonly string SkillWin = "Win";
        public static readonly string SkillDead = "Dead";
        public static readonly string SkillEnterBoss = "EnterBoss";
        public static readonly string SkillEscape = "Escape";
        public static readonly string SkillPull = "Pull";
        public static readonly string SkillGameOver = "GameOver";
        public static readonly string SkillContinue = "Continue";

        // -----------------------------------------------------------------------------------
        // 거대화
        // -----------------------------------------------------------------------------------
        public float HugeScale
        {
            get { return this._hugeScale; }
            set { this._hugeScale = value; }
        }

        public float HugeTimer
        {
            // Write-only. The value is clamped to 0..1, and Tick keeps moving it from there.
            set
            {
                this._hugeTimer = Mathf.Clamp01(value);
            }
        }

        public override float LossyScale
        {
            // For example, _scale 1.2 with _hugeScale 1.5 gives 1.8. Tick writes this into the
            // transform and CollisionBounds grows by it.
            get { return this._scale * this._hugeScale; }
        }

        public float TextureScale
        {
            get { return this._textureScale; }
            set { this._textureScale = value; }
        }

        //----------------------------------------------------------------------------------------------
        // 그룹
        //----------------------------------------------------------------------------------------------
        public override PLObject.UnitGroups UnitGroup
        {
            get { return this._unitGroup; }
            // Setting the group runs SyncUnit_ again, so the physics layer follows the new group.
            set
            {
                this._unitGroup = value;
                this.SyncUnit_();
            }
        }

        public int PhysicsLayer
        {
            get { return this.gameObject.layer; }
            // The setter changes the layer of the whole object tree through GameHelper, while the
            // getter reads only the root object's layer.
            set { GameHelper.SetLayerToAllGameObjects(this.gameObject, value); }
        }

        public void ResetPhysicsLayer()
        {
            // Recomputes the layer from the group and kind of the unit. This also undoes a manual
            // change such as the Stray layer set on retirement.
            this.SyncUnit_();
        }

        // -----------------------------------------------------------------------------------
        // SightObject
        // -----------------------------------------------------------------------------------
        public GameObject SightObject
        {
            // FindObject runs again on every access, and Sight returns null when the node is
            // missing.
            get { return this.FindObject(PLBtlUnit.SightNode); }
        }

        public PLSight Sight
        {
            get
            {
                GameObject obj = this.SightObject;
                if(obj == null) { return null; }
                return obj.GetComponent<PLSight>();
            }
        }

        // -----------------------------------------------------------------------------------
        // LockOnObject
        // -----------------------------------------------------------------------------------
        public GameObject LockOnObject
        {
            get { return this.FindObject(PLBtlUnit.LockOnNode); }
        }

        // -----------------------------------------------------------------------------------
        // TextObject
        // -----------------------------------------------------------------------------------
        public GameObject OverheadObject
        {
            get { return this.FindObject(PLBtlUnit.OverheadNode); }
        }

        public int UnitIndex
        {
            get { return this._unitIndex; }
            set { this._unitIndex = value; }
        }

        public int PopId
        {
            get { return this._unitIndex; }
        }

        public PLBtlUnit.Roles Role
        {
            // Only this class can read the role. Other code uses IsBoss, IsRaid, IsTreasure and
            // IsTower.
            private get { return this._role; }
            set { this._role = value; }
        }

        public bool IsNavi {
            get
            {
                // A ball whose element is 0 counts as a navi. ApplyChangeNaviType and the
                // huge/guard effect rules depend on this.
                return this.IsBall && this.Element == 0;
            }
        }

        public bool IsBoss {
            get
            {
                bool exitFlag = true;
                // Raid units count as bosses too. They therefore get the boss layers in
                // AttachSequence and the boss life gauge rule in Tick.
                return (this._role == PLBtlUnit.Roles.Boss || this.IsRaid == exitFlag);
            }
        }

        public bool IsRaid {
            get
            {
                return this._role == PLBtlUnit.Roles.Raid;
            }
        }

        public bool IsTreasure {
            get
            {
                return this._role == PLBtlUnit.Roles.Treasure;
            }
        }

        public bool IsTower {
            get
            {
                return this._role == PLBtlUnit.Roles.Tower;
            }
        }

        public bool IsLeader
        {
            // Only the party unit at index 0. HasLeaderSkill depends on this.
            get { return this.IsPartyUnit && this.UnitIndex == 0; }
        }

        public bool IsAssistant
        {
            get { return this._isAssistant; }
            set { this._isAssistant = value; }
        }

        /// <summary>
        /// Old alias that reads and writes the same field as IsAssistant.
        /// </summary>
        [System.Obsolete("Use IsAssistant")]
        public bool IsFriend
        {
            get { return this._isAssistant; }
            set { this._isAssistant = value; }
        }

        public bool IsDrop
        {
            get { return this._isDrop; }
            set { this._isDrop = value; }
        }

        public bool KeyChain
        {
            get { return this._keyChain; }
            set { this._keyChain = value; }
        }

        public bool ReqChain
        {
            get { return this._reqChain; }
            set { this._reqChain = value; }
        }

        public bool CanChain
        {
            get { return this._canChain; }
            set { this._canChain = value; }
        }

        public bool IsHuge
        {
            get { return this._isHuge; }
            set { this._isHuge = value; }
        }

        public bool IsGuard
        {
            get { return this._isGuard; }
            set { this._isGuard = value; }
        }

        public bool IsTargeting
        {
            get { return this._isTargeting; }
            set { this._isTargeting = value; }
        }

        public override bool IsActive
        {
            get { return this._isActive; }
            set
            {
                // The setters of IsActive, IsAlive and IsSpawned all call SetActive_. Turning any
                // one of them off deactivates the GameObject, and Unity then stops calling its
                // Update and FixedUpdate.
                this._isActive = value;
                this.SetActive_();
            }
        }

        public bool IsAlive
        {
            get { return this._isAlive; }
            set
            {
                this._isAlive = value;
                this.SetActive_();
            }
        }

        public bool IsSpawned
        {
            get { return this._isSpawned; }
            set
            {
                this._isSpawned = value;
                this.SetActive_();
            }
        }

        public bool IsChild
        {
            get { return this._isChild; }
            set { this._isChild = value; }
        }

        public bool Exists
        {
            get
            {
                bool exitFlag = true;
                // True only when the unit is alive, spawned and active at once.
                return (this.IsAlive && this.IsSpawned && this.IsActive == exitFlag);
            }
        }

        public bool IsDead
        {
            // Dead means retirement has finished. A defeated unit, with HP at 0, still exists
            // while its Dead sequence and linger time run.
            get { return !this._isAlive; }
        }

        public bool IsDefeated
        {
            get { return this._param.Hp <= 0; }
        }

        public bool IsRetired
        {
            get { return this._isRetired; }
            set { this._isRetired = value; }
        }

        public bool IsPaused
        {
            get
            {
                bool exitFlag = true;
                // A pause counts only while the unit exists.
                return (this.Exists && this._isPaused == exitFlag);
            }
        }

        public bool CanThrow
        {
            // Alive but not yet placed in the field.
            get { return this.IsAlive && !this.IsSpawned; }
        }

        public bool IsTargetable
        {
            // Only monsters that exist and still have HP can be targeted.
            get { return this.IsMonster && this.Exists && !this.IsDefeated; }
        }

        /// <summary>
        /// アイドル状態であるかどうか
        /// </summary>
        /// <remarks>
        /// パッシブシーケンスもスポーンもなく、アイドルシーケンスが実行している場合にtrueを返します。
        /// </remarks>
        public bool IsIdle
        {
            get
            {
                // Missing or dead units report idle, so code waiting for idle units does not wait
                // on them.
                if(!this.Exists) { return true; }
                if(this.IsDead) { return true; }
                if(this.IsPaused) { return false; }
                // Running passive sequences or living spawns keep the unit busy even while Idle is
                // the current sequence.
                if(this._passiveSeqs.Count > 0) { return false; }
                if(this._spawns.Count > 0) { return false; }

                return (this.CurrentSeq == PLObjUnit.SkillIdle);
            }
        }

        /// <summary>
        /// 待機状態であるかどうか
        /// </summary>
        public bool IsWait
        {
            get
            {
                // An idle unit is never waiting. Otherwise the answer comes from the running
                // sequence.
                if(this.IsIdle) { return false; }
                if(this._currentSeq == null) { return false; }
                return this._currentSeq.IsWait;
            }
        }

        /// <summary>
        /// チェイン中かどうか
        /// </summary>
        public bool IsInTheChain
        {
            get
            {
                if(!this.Exists) { return false; }
                // True only while an existing unit plays the Chain sequence.
                return (this.CurrentSeq == PLBtlUnit.SkillChain);
            }
        }

        /// <summary>
        /// 高度と上昇速度が0なら地上タイプ
        /// </summary>
        public bool IsGroundType
        {
            // The absolute values are compared with float.Epsilon, so only zeros count as ground.
            // Any other altitude or lift speed makes the unit an air type.
            get { return (Mathf.Abs(this._altitude) < float.Epsilon) && (Mathf.Abs(this._liftSpeed) < float.Epsilon); }
        }

        /// <summary>
        /// 地上タイプでなければ空中格闘タイプ
        /// </summary>
        public bool IsAirCombatType
        {
            get { return !this.IsGroundType; }
        }

        public float Altitude
        {
            get { return this._altitude; }
            set { this._altitude = value; }
        }

        public float LiftSpeed
        {
            get { return this._liftSpeed; }
            set { this._liftSpeed = value; }
        }

        public float LinerDrag
        {
            get { return this._linerDrag; }
            set { this._linerDrag = value; }
        }

        /// <summary>
        /// 重力スケール
        /// </summary>
        public float GravityScale
        {
            get
            {
                return this._gravityScale;
            }
            set
            {
                this._gravityScale = value;
            }
        }

        /// <summary>
        /// ライフゲージ表示フラグ
        /// </summary>
        public bool IsLifeGauge
        {
            get { return this._isLifeGauge; }
            set { this._isLifeGauge = value; }
        }

        public PLBtlUnit.NaviTypes NaviType
        {
            get { return this._naviType; }
            set { this._naviType = value; }
        }

        public Pluto.Battle.BattleController Controller
        {
            get { return this._controller; }
            set { this._controller = value; }
        }

        /// <summary>
        /// サーバモデル情報
        /// </summary>
        public Pluto.Model.ModelBase ServerModel
        {
            get { return this._monsterData; }
            set
            {
                // Compares exact runtime types, so subclasses of Monster or Enemy are ignored and
                // MonsterData stays as it was. An Enemy is converted through
                // GameData.ConvertToMonster, and the getter then returns that converted Monster.
                System.Type type = value.GetType();
                if(type == typeof(Pluto.Model.Monster))
                {
                    this.MonsterData = value as Pluto.Model.Monster;
                }
                else
                if(type == typeof(Pluto.Model.Enemy))
                {
                    Pluto.Model.Enemy model = value as Pluto.Model.Enemy;
                    this.MonsterData = Director.GameData.ConvertToMonster(model);
                }
            }
        }

        /// <summary>
        /// 몬스터 모델 정보
        /// </summary>
        public Pluto.Model.Monster MonsterData
        {
            get { return this._monsterData; }
            set { this._monsterData = value; }
        }

        /// <summary>
        /// 몬스터 전용 아이콘 오브젝트
        /// </summary>
        public GameObject IconObject
        {
            get { return this._iconObject; }
            set { this._iconObject = value; }
        }

        /// <summary>
        /// 보스 전용 체력바
        /// </summary>
        public BattleLifeGauge LifeGauge
        {
            get { return this._lifeGauge; }
            set { this._lifeGauge = value; }
        }

        //----------------------------------------------------------------------------------------------
        // 아이콘
        //----------------------------------------------------------------------------------------------
        public MonoBehaviour IconBehaviour
        {
            get
            {
                // Null when no icon is attached. Otherwise the first MonoBehaviour on the icon
                // object is returned.
                if(this._iconObject == null) { return null; }
                return this.IconObject.GetComponent<MonoBehaviour>();
            }
        }

        //----------------------------------------------------------------------------------------------
        /// <summary>
        /// 메인 이미지와 함께 출력할 유닛
        /// </summary>
        //----------------------------------------------------------------------------------------------
        public PLBtlUnit ExtraUnit
        {
            get { return this._extraUnit; }
            set { this._extraUnit = value; }
        }

        //----------------------------------------------------------------------------------------------
        // AI
        //----------------------------------------------------------------------------------------------
        public bool IsAIEnd
        {
            get { return this._aiEnd; }
            set { this._aiEnd = value; }
        }

        public int AICount
        {
            get { return this._aiCount; }
            set { this._aiCount = value; }
        }

        public PLBtlUnit AITarget
        {
            get { return this._aiTarget; }
            set { this._aiTarget = value; }
        }

        public int AIScore
        {
            get { return this._aiScore; }
            set { this._aiScore = value; }
        }

        public bool AIBrink
        {
            get { return this._aiBrink; }
            set { this._aiBrink = value; }
        }

        //----------------------------------------------------------------------------------------------
        // PLBounds
        //----------------------------------------------------------------------------------------------
        public Bounds CollisionBounds
        {
            get
            {
                GameObject obj = this.CollisionObject;
                if(obj == null) { return new Bounds(); }

                // The first collider sets the bounds and the rest are encapsulated. With no
                // collider the result is an empty Bounds at the origin.
                Collider2D[] cols = obj.GetComponents<Collider2D>();

                Bounds bounds = new Bounds();
                bool first = false;
                foreach(Collider2D col in cols)
                {
                    if(!first)
                    {
                        bounds = col.bounds;
                    }
                    else
                    {
                        bounds.Encapsulate(col.bounds);
                    }
                    first = true;
                }

                // For LossyScale above 1, Expand adds extents times (LossyScale - 1) to the size.
                // A 2x2 box at LossyScale 1.5 has extents 1, grows by 0.5 and becomes 2.5x2.5. A
                // scale of 1 or less leaves the bounds unchanged.
                float scale = this.LossyScale - 1f;
                if(scale > float.Epsilon)
                {
                    bounds.Expand(bounds.extents * scale);
                }

                return bounds;
            }
        }

        /// <summary>
        /// Same union of colliders as CollisionBounds, but taken from ShapeObject and without
        /// growth for LossyScale.
        /// </summary>
        public Bounds ShapeBounds
        {
            get
            {
                GameObject obj = this.ShapeObject;
                if(obj == null) { return new Bounds(); }

                Collider2D[] cols = obj.GetComponents<Collider2D>();

                Bounds bounds = new Bounds();
                bool first = false;
                foreach(Collider2D col in cols)
                {
                    if(!first)
                    {
                        bounds = col.bounds;
                    }
                    else
                    {
                        bounds.Encapsulate(col.bounds);
                    }
                    first = true;
                }
                return bounds;
            }
        }

        /// <summary>
        /// Gives direct access to the Param for values without a wrapper here, such as Varify.
        /// </summary>
        public PLBtlUnit.Param RawParam
        {
            get { return this._param; }
        }

        public int Element
        {
            get { return this._param.Element; }
            set { this._param.Element = value; }
        }

        public int HpBase
        {
            get { return this._param.HpBase; }
            set
            {
                // Clamps Hp again when a lower base reduces HpMax. A higher base does not refill
                // Hp.
                this._param.HpBase = value;
                if(this.Hp > this.HpMax) { this.Hp = this.HpMax; }
            }
        }

        public int HpMax
        {
            get { return this._param.HpMax; }
        }

        public int Hp
        {
            get { return this._param.Hp; }
            set
            {
                // Clamps to 0..HpMax. Param itself clamps only the top.
                this._param.Hp = value;
                if(this._param.Hp > this.HpMax)
                {
                    this._param.Hp = this.HpMax;
                }
                else if(this._param.Hp < 0)
                {
                    this._param.Hp = 0;
                }
            }
        }

        public float HpRatio
        {
            // Turns the stored percent into a multiplier, so HpRatio 20 gives 1.2.
            get { return 1.0f + (this._param.HpRatio * 0.01f); }
        }

        public int Offence
        {
            // The attack value already multiplied by all offence ratios; see Param.OffenceValue.
            get { return this._param.OffenceValue; }
        }

        public float OffenceRatio
        {
            // Includes the base 100, so a stored 130 gives 1.3. The three partial ratios below do
            // not include it.
            get { return this._param.OffenceRatio * 0.01f; }
        }

        public float OffenceRatioBase
        {
            get { return this._param.OffenceRatioBase * 0.01f; }
        }

        public float OffenceRatioWave
        {
            get { return this._param.OffenceRatioWave * 0.01f; }
        }

        public float OffenceRatioTurn
        {
            get { return this._param.OffenceRatioTurn * 0.01f; }
        }

        public int Defence
        {
            get { return this._param.Defence; }
        }

        public int SkillLv
        {
            get { return this._param.SkillLv; }
            set { this._param.SkillLv = value; }
        }

        public float TapRatio
        {
            // Percent to fraction: a stored 25 gives 0.25.
            get { return this._param.TapRatio * 0.01f; }
        }

        public float ChainRatio
        {
            get { return this._param.ChainRatio * 0.01f; }
        }

        public int DropCoin
        {
            get { return this._param.DropCoin; }
            set { this._param.DropCoin = value; }
        }

        public int DropExperience
        {
            get { return this._param.DropExperience; }
            set { this._param.DropExperience = value; }
        }

        public bool HasLeaderSkill
        {
            get
            {
                // Only the leader or an assistant can own a leader skill. The monster data must
                // then name a skill id that StringHelper.IntValue does not read as 0.
                bool has_leader = this.IsLeader || this.IsAssistant;
                if(!has_leader) { return false; }

                if(this._monsterData == null) { return false; }
                string skillId = this._monsterData.LeaderSkillId;
                if(string.IsNullOrEmpty(skillId)) { return false; }
                if(StringHelper.IntValue(skillId, 0, false) == 0) { return false; }
                return true;
            }
        }

        public StateStack State
        {
            get { return this._stateStack; }
        }

        public string DebugSeq
        {
            get { return this._debugSeq; }
        }

        protected override void Initialize()
        {
            base.Initialize();
            // The unit is its own spawner. ApplySpawn passes Spawner on, so spawned units point at
            // the first spawner in the chain.
            this._spawner = this;
            // Every unit starts in StateMain_. Respawn clears the stack and pushes this state
            // again.
            this.State.Push(this.StateMain_, 0, 0, 0f, null);
        }

        protected override void Awake()
        {
            base.Awake();

            // When ShapeObject has no collider, it gets a non-trigger copy of the first collider
            // on CollisionObject. Box, circle and polygon colliders are copied; other kinds
            // produce no collider, but the transform is still matched.
            GameObject obj = this.CollisionObject;
            GameObject shape = this.ShapeObject;

            // ShapeObject 밑에 CollisionObject 이미지로 콜라이더 생성
            if(obj != null && shape != null)
            {
                Collider2D col1 = obj.GetComponent<Collider2D>();
                if(col1 != null)
                if(shape.GetComponent<Collider2D>() == null)
                {
                    BoxCollider2D box = col1 as BoxCollider2D;
                    CircleCollider2D circle = col1 as CircleCollider2D;
                    PolygonCollider2D poly = col1 as PolygonCollider2D;

                    if(box != null)
                    {
                        BoxCollider2D box2 = shape.AddComponent<BoxCollider2D>();
                        box2.isTrigger = false;
                        box2.sharedMaterial = box.sharedMaterial;
                        box2.size = box.size;
                        box2.center = box.center;
                    }
                    else
                    if(circle != null)
                    {
                        CircleCollider2D circle2 = shape.AddComponent<CircleCollider2D>();
                        circle2.isTrigger = false;
                        circle2.sharedMaterial = circle.sharedMaterial;
                        circle2.radius = circle.radius;
                        circle2.center = circle.center;
                    }
                    else
                    if(poly != null)
                    {
                        PolygonCollider2D poly2 = shape.AddComponent<PolygonCollider2D>();
                        poly2.isTrigger = false;
                        poly2.sharedMaterial = poly.sharedMaterial;
                        poly2.points = poly.points;
                    }

                    // Matching the transform makes the copied collider cover the same area as the
                    // original.
                    shape.transform.localPosition = obj.transform.localPosition;
                    shape.transform.localRotation = obj.transform.localRotation;
                    shape.transform.localScale = obj.transform.localScale;
                }
            }

            // When no LockOn node exists, a child of that name is built with a trigger copy of the
            // collision collider.
            shape = this.LockOnObject;

            if(obj != null && shape == null)
            {
                shape = new GameObject();
                shape.name = PLBtlUnit.LockOnNode;

                Collider2D col1 = obj.GetComponent<Collider2D>();
                if(col1 != null)
                if(shape.GetComponent<Collider2D>() == null)
                {
                    BoxCollider2D box = col1 as BoxCollider2D;
                    CircleCollider2D circle = col1 as CircleCollider2D;
                    PolygonCollider2D poly = col1 as PolygonCollider2D;

                    if(box != null)
                    {
                        BoxCollider2D box2 = shape.AddComponent<BoxCollider2D>();
                        box2.isTrigger = true;
                        box2.sharedMaterial = box.sharedMaterial;
                        box2.size = box.size;
                        box2.center = box.center;
                    }
                    else
                    if(circle != null)
                    {
                        CircleCollider2D circle2 = shape.AddComponent<CircleCollider2D>();
                        circle2.isTrigger = true;
                        circle2.sharedMaterial = circle.sharedMaterial;
                        circle2.radius = circle.radius;
                        circle2.center = circle.center;
                    }
                    else
                    if(poly != null)
                    {
                        PolygonCollider2D poly2 = shape.AddComponent<PolygonCollider2D>();
                        poly2.isTrigger = true;
                        poly2.sharedMaterial = poly.sharedMaterial;
                        poly2.points = poly.points;
                    }

                    // Placed at the origin of CollisionObject and scaled 1.5 in x and y, so the
                    // lock-on area is 1.5 times the collision shape.
                    shape.transform.parent = obj.transform;
                    shape.transform.localPosition = Vector3.zero;
                    shape.transform.localEulerAngles = Vector3.zero;
                    shape.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
                }
            }

            // ImageObject의 스케일 조정
            GameObject img = this.ImageObject;
            if(img != null)
            {
                // TextureScale is applied to the image only here, when Awake runs.
                img.transform.localScale = new Vector3(this._textureScale, this._textureScale, 1f);
            }
        }

        protected override void Start()
        {
            base.Start();

            if(this.Controller == null)
            {
                // Uses the singleton as a fallback. Many methods here skip their work while
                // Controller is null.
                this.Controller = SingletonBase<BattleController>.Instance;
            }
        }

        protected override void FixedUpdate()
        {
            // Units that do not exist skip both the base physics step and the ground check.
            if(!this.Exists) { return; }

            base.FixedUpdate();

            // 지면 충돌 체크
            if(this.IsAirCombatType)
            {
                // An air unit casts straight down against the field layers plus the layer of its
                // opposing side; a negative layer skips the check. If the hit is at y 0 and the
                // altitude is 2, CollisionOrCurrent(2u) runs once the unit is at y 2.01 or lower.
                int enemyLayer = BattleUtils.GetRelativeEnemyLayer(this);
                if(enemyLayer >= 0)
                {
                    Vector3 posw = this.transform.position;
                    int mask = GameHelper.FieldLayerMask | (1 << enemyLayer);
                    RaycastHit2D hit = Physics2D.Raycast(new Vector2(posw.x, posw.y), (-Vector2.up), float.PositiveInfinity, mask);
                    if(hit)
                    {
                        if(posw.y <= hit.point.y + this._altitude + 0.01f)
                        {
                            CollisionOrCurrent(2u);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Standalone 동작
        /// </summary>
        protected override void Update()
        {
            // A standalone unit forces itself to exist and ticks on Director.DeltaTime. Other
            // units are ticked by outside callers.
            if(this.IsStandalone)
            {
                this.IsActive = true;
                this.IsAlive = true;
                this.IsSpawned = true;
                this.Tick(Director.DeltaTime);
            }
        }

        public override void Tick(float dt)
        {
            bool exitFlag = true;
            this._collisionClear = true;
            // The life gauge is updated before the Exists check, so it hides as soon as the unit
            // stops existing. A boss gauge follows IsLifeGauge alone, even after retirement.
            if(this._lifeGauge != null)
            {
                bool flag = (this.Exists && !this.IsRetired && this.IsLifeGauge == exitFlag);
                if(this.IsBoss) { flag = this.IsLifeGauge; }
                this._lifeGauge.gameObject.SetActive(flag);
            }

            // 이 밑은 Activation된 유닛에만 반응한다
            if(!this.Exists) { return; }

            // Cleared before the state runs, so StateDefeat_ sees only damage that arrives later
            // in this same tick.
            this._isDamaged = false;
            this._dt = dt;

            this.State.Update();

            if(this.Controller != null)
            {
                // Removes IDs of spawned units that the controller no longer finds.
                this._spawns.RemoveAll(
                    (int id) =>
                    {
                        return (this.Controller.FindSpawnWithId(id) == null);
                    });
            }

            // Balls and unspawned units keep their huge scale. With IsHuge set and dt 0.1, the
            // timer rises 0.2 per tick and reaches 1 after five ticks; a curve value of 0.5 gives
            // scale 1.25. Without a controller the ratio is 0 and the scale is 1.
            if(!this.IsBall && this.IsSpawned)
            {
                if(this.IsHuge)
                {
                    this._hugeTimer += this._dt * 2f;
                }
                else
                {
                    this._hugeTimer -= this._dt * 2f;
                }

                this._hugeTimer = Mathf.Clamp01(this._hugeTimer);

                float ratio = 0f;
                if(this.Controller!=null) { ratio = this.Controller.HugeCurve.Evaluate(this._hugeTimer); }
                this._hugeScale = Mathf.Lerp(1f, 1.5f, ratio);
            }

            // The scale is rebuilt every tick from LossyScale, with x negated when flipped. Any
            // other scale written to the root transform is overwritten.
            Vector3 scale = new Vector3(this.LossyScale, this.LossyScale, 1f);
            if(this._isFlipped) { scale.x *= -1f; }
            this.transform.localScale = scale;

            // Contacts and triggers are cleared at the end of the tick, so the next physics step
            // starts empty.
            this._contacts.Clear();
            this.TriggerClear();
        }

        public override void Kill()
        {
            base.Kill();
        }

        public void Respawn()
        {
            // Resets the unit for reuse: inactive, unspawned, alive, unflipped and at full HP. The
            // setters leave the GameObject inactive until IsSpawned and IsActive are set again.
            this.IsActive = false;
            this.IsSpawned = false;
            this.IsAlive = true;
            this.IsFlipped = false;
            this.IsRetired = false;
            // HpMax still includes the current HpRatio, so growth from ApplyGrowHp survives a
            // respawn.
            this.Hp = this.HpMax;

            Vector3 s = this.transform.localScale;
            // Removes a leftover flip from the transform's x scale.
            s.x = Mathf.Abs(s.x);
            this.transform.localScale = s;

            this.SyncUnit_();
            this.State.Clear();
            this.State.Push(this.StateMain_, 0, 0, 0f, null);
        }

        /// <summary>
        /// 스테이지 마다 불리는
        /// 몬스터 초기화 처리
        /// </summary>
        public void ApplyStageInit()
        {
            // Calls cascade: a stage reset also runs the wave reset, which runs the turn reset.
            this._param.OffenceRatioBase = 0;
            this.ApplyWaveInit();
        }

        /// <summary>
        /// 웨이브 마다 불리는
        /// 몬스터 초기화 처리
        /// </summary>
        public void ApplyWaveInit()
        {
            this._param.OffenceRatioWave = 0;
            this.ApplyTurnInit();
        }

        /// <summary>
        /// 턴 마다 불리는
        /// 몬스터 초기화 처리
        /// </summary>
        public void ApplyTurnInit()
        {
            this._param.OffenceRatioTurn = 0;

            this.KeyChain = false;
            // Only party monsters can chain. The chain flags start over every turn.
            this.CanChain = this.IsPartyMonster;
            this._reqChain = false;
        }

        public void ApplyGrowOffenceBase(float value)
        {
            // The fraction becomes a rounded percent added to the total, so two calls with 0.1 add
            // 20.
            this._param.OffenceRatioBase += Mathf.RoundToInt(value * 100);
        }

        public void ApplyGrowOffenceWave(float value)
        {
            this._param.OffenceRatioWave += Mathf.RoundToInt(value * 100);
        }

        public void ApplyGrowOffenceTurn(float value)
        {
            this._param.OffenceRatioTurn += Mathf.RoundToInt(value * 100);
        }

        public void ApplyGrowHp(float value)
        {
            // The ratio is raised first, so HpMax already includes it when Hp is added; otherwise
            // the Hp setter would clamp against the old max. With HpBase 1000, Hp 800 and value
            // 0.2, the ratio goes up by 20, HpMax becomes 1200 and Hp 1000.
            this._param.HpRatio += Mathf.RoundToInt(value * 100);
            this.Hp += Mathf.RoundToInt(this.HpBase * value);
        }

        public void ApplyGrowTapRatio(float value)
        {
            this._param.TapRatio += Mathf.RoundToInt(value * 100);
        }

        public void ApplyGrowChainRatio(float value)
        {
            this._param.ChainRatio += Mathf.RoundToInt(value * 100);
        }

        public void ApplyChain()
        {
            bool exitFlag = true;
            // A chain is requested only when this unit holds the key and may still chain this
            // turn.
            this._reqChain = (this._keyChain && this._canChain == exitFlag);
        }

        /// <summary>
        /// 일정 시간 동안 정지시킨다
        /// </summary>
        public void ApplyPause(float timer)
        {
            // A longer timer extends a running pause. A running pause keeps the position and
            // velocity it already saved.
            if(this._pausedTimer < timer) { this._pausedTimer = timer; }
            if(this._isPaused) { return; }

            this._isPaused = true;
            this._pausedTimer = timer;
            // Saved so StatePause_ can pin the position and later restore the velocity.
            this._pausedPosition = this.gameObject.transform.position;
            this._pausedVelocity = this.rigidbody2D.velocity;
        }

        /// <summary>
        /// 데미지 처리. 쓰러졌으면 true
        /// </summary>
        public bool ApplyDamage(int value, bool isWeak)
        {
            // Negative damage and retired units are ignored, and the method returns false.
            if(value < 0) { return false; }
            if(this.IsRetired) { return false; }

            // The Damage sequence is requested only while HP remains. LayerNormal sleeps on weak
            // hits and LayerWeak on normal hits.
            if(!this.IsDefeated)
            {
                PLSeqCtrl damageSeq = this.ApplyRequestSequence(PLBtlUnit.SkillDamage);
                if(damageSeq != null)
                {
                    PLCmdLayer[] layers = damageSeq.gameObject.GetComponentsInChildren<PLCmdLayer>();
                    foreach(PLCmdLayer layer in layers)
                    {
                        string layerName = layer.gameObject.name;
                        if(layerName == "LayerNormal")
                        {
                            layer.IsSleep = isWeak;
                        }
                        else
                        if(layerName == "LayerWeak")
                        {
                            layer.IsSleep = !isWeak;
                        }
                    }
                }
            }

            // Set even when the unit is already defeated, so hits on a downed unit extend the
            // linger time in StateDefeat_.
            this._isDamaged = true;
            // An already defeated unit returns false here, so true comes only from the hit that
            // brings HP to 0.
            if(this.IsDefeated) { return false; }

            int hpBefore = this.Hp;
            // The Hp setter clamps at 0, so extra damage is lost: Hp 30 hit for 50 gives hpAfter
            // 0.
            this.Hp -= value;
            int hpAfter = this.Hp;

            if(this.IsDefeated)
            {
                // The killing blow starts the linger countdown that StateDefeat_ uses.
                this._restOfLife = PLBtlUnit.DefeatExtend;
            }

            if(hpBefore > 0)
            {
                this.ApplyDrop(hpBefore, hpAfter, true);
            }
            return this.IsDefeated;
        }

        /// <summary>
        /// HP 감소량에 따라 코인, 경험치, 아이템을 드롭한다
        /// </summary>
        public void ApplyDrop(int hp0, int hp1, bool itemFlag)
        {
            // Without a controller nothing drops.
            if(this.Controller == null) { return; }

            // 절반은 쓰러졌을 때, 나머지는 HP 구간마다 나눈다
            int[] coins = new int[11];
            int[] exprs = new int[11];
            coins[0] = Mathf.CeilToInt(this.DropCoin * 0.5f);
            exprs[0] = Mathf.CeilToInt(this.DropExperience * 0.5f);
            int restCoin = this.DropCoin - coins[0];
            int restExpr = this.DropExperience - exprs[0];
            for(int i = 1; i < 11; i++)
            {
                coins[i] = 0;
                exprs[i] = 0;
            }

            // Each step keeps floor(rest * slot / 10) for the lower slots and puts the difference
            // in the current one. With 12 coins, slots 10, 8, 6, 4 and 2 get 3, 2, 3, 2 and 2.
            // Anything left after five steps goes back to slot 0.
            int remain = restCoin;
            for(int i = 0; i < 5; i++)
            {
                if(remain <= 0) { break; }
                int slot = 8 - i * 2;
                int next = Mathf.FloorToInt(restCoin * slot * 0.1f);
                coins[slot + 2] = remain - next;
                remain = next;
            }
            coins[0] += remain;

            // Experience is split the same way, but into the odd slots 9, 7, 5, 3 and 1.
            remain = restExpr;
            for(int i = 0; i < 5; i++)
            {
                if(remain <= 0) { break; }
                int slot = 8 - i * 2;
                int next = Mathf.FloorToInt(restExpr * slot * 0.1f);
                exprs[slot + 1] = remain - next;
                remain = next;
            }
            exprs[0] += remain;

            // HP band is floor((hp*10+1)/HpMax). With HpMax 1000, hp 1000 gives 10, 550 gives 5
            // and 0 gives 0. For hp 50 the band is 0, but it is raised to 1, so slot 1 is held
            // until HP actually reaches 0.
            int fromSlot = Mathf.FloorToInt((float)(hp0 * 10 + 1) / (float)this.HpMax);
            int toSlot = Mathf.FloorToInt((float)(hp1 * 10 + 1) / (float)this.HpMax);
            if(toSlot == 0 && hp1 > 0) { toSlot = 1; }

            int dropIndex = 0;
            Pluto.Model.StageInfo stageInfo = Director.GameData.GetMissionStageInfo();

            // Only enemy monsters drop anything.
            if(!this.IsEnemyMonster) { return; }

            // Pays every slot above the new band: going from 1000 to 550 pays slots 10 down to 6.
            // Coin drops carry the stage's DropCoin value, and raid units also report each drop to
            // the controller.
            for(int slot = fromSlot; slot > toSlot && slot > 0; slot--)
            {
                for(int n = 0; n < coins[slot]; n++)
                {
                    this.Controller.ApplyDrop(this, BattleDrops.Types.Coin, dropIndex, (int)stageInfo.DropCoin);
                    dropIndex++;
                    if(this.IsRaid) { this.Controller.ApplyGetRaidCoin(); }
                }
                for(int n = 0; n < exprs[slot]; n++)
                {
                    this.Controller.ApplyDrop(this, BattleDrops.Types.Expr, dropIndex, 0);
                    dropIndex++;
                    if(this.IsRaid) { this.Controller.ApplyGetRaidExpr(); }
                }
            }

            // 쓰러졌을 때
            if(hp0 > 0 && hp1 <= 0)
            {
                for(int n = 0; n < coins[0]; n++)
                {
                    this.Controller.ApplyDrop(this, BattleDrops.Types.Coin, dropIndex, (int)stageInfo.DropCoin);
                    dropIndex++;
                    if(this.IsRaid) { this.Controller.ApplyGetRaidCoin(); }
                }
                for(int n = 0; n < exprs[0]; n++)
                {
                    this.Controller.ApplyDrop(this, BattleDrops.Types.Expr, dropIndex, 0);
                    dropIndex++;
                    if(this.IsRaid) { this.Controller.ApplyGetRaidExpr(); }
                }

                if(itemFlag)
                {
                    if(this.IsDrop)
                    {
                        Director.SoundManager.Play("SE_bonus_start", 1f, 1.8f);
                        Director.SoundManager.Play("SE_continue", 1f, 1f);
                        this.Controller.ApplyDrop(this, BattleDrops.Types.Monster, dropIndex, 0);
                        dropIndex++;
                    }
                    else
                    if(this.IsTreasure)
                    {
                        Director.SoundManager.Play("SE_bonus_start", 1f, 1.8f);
                        Director.SoundManager.Play("SE_continue", 1f, 1f);
                        this.Controller.ApplyDrop(this, BattleDrops.Types.Treasure, dropIndex, 0);
                        dropIndex++;
                    }
                }
            }
        }

        public int ApplyRecovery(int value)
        {
            // Defeated or full units recover nothing, and a negative value becomes 0. The
            // requested amount is returned, not the amount gained: with Hp 950 of 1000 and value
            // 100, 100 is returned but Hp rises only by 50.
            if(this.IsDefeated) { return 0; }
            if(this.Hp >= this.HpMax) { return 0; }
            if(value < 0) { value = 0; }

            this.Hp += value;
            return value;
        }

        public int ApplyRecoveryWithRatio(float value)
        {
            // Heals a fraction of the maximum: 0.25 of 1000 asks for 250.
            return this.ApplyRecovery(Mathf.FloorToInt(this.HpMax * value));
        }

        public override bool AttachSequence(PLSeqCtrl sequence, bool overwrite = false)
        {
            if(sequence == null) { return false; }

            // Damage always overwrites, so a hit can cut off the running sequence.
            if(!overwrite) { overwrite = (sequence.Name == PLBtlUnit.SkillDamage); }

            if(!base.AttachSequence(sequence, overwrite)) { return false; }

            string name = sequence.Name;
            // Attack, Tap and Chain sequences get a damage type. The other sequences have their
            // boss and normal layers checked instead.
            if(name == PLBtlUnit.SkillAttack)
            {
                sequence.DamageType = PLObject.DamageTypes.Attack;
            }
            else
            if(name == PLBtlUnit.SkillTap)
            {
                sequence.DamageType = PLObject.DamageTypes.Tap;
            }
            else
            if(name == PLBtlUnit.SkillChain)
            {
                sequence.DamageType = PLObject.DamageTypes.Chain;
            }
            else
            {
                GameObjects gos = GameHelper.CollectGameObjects(sequence.gameObject);

                // For Dead, Front and Back, the layers named Layer1/LayerNormal and
                // Layer2/LayerBoss are looked up. When both exist, one sleeps according to IsBoss;
                // when only one is found, both are left as they are.
                if(name == PLBtlUnit.SkillDead || name == PLBtlUnit.SkillFront || name == PLBtlUnit.SkillBack)
                {
                    GameObject obj1 = gos.Find(
                        (GameObject item) =>
                        {
                            return (item.name == "Layer1" || item.name == "LayerNormal");
                        });

                    GameObject obj2 = gos.Find(
                        (GameObject item) =>
                        {
                            return (item.name == "Layer2" || item.name == "LayerBoss");
                        });

                    // 보스 전용 연출 Layer2, 일반 연출 Layer1
                    if(obj1 != null && obj2 != null)
                    {
                        PLCmdLayer layer = obj1.GetComponent<PLCmdLayer>();
                        if(layer != null) { layer.IsSleep = this.IsBoss; }

                        PLCmdLayer layer2 = obj2.GetComponent<PLCmdLayer>();
                        if(layer2 != null) { layer2.IsSleep = !this.IsBoss; }
                    }
                }
            }

            // Every attach returns the unit to ground type with default drag and gravity. Anything
            // that wants altitude must set it after the attach.
            this._altitude = 0f;
            this._liftSpeed = 0f;
            this._linerDrag = 0f;
            this._gravityScale = 1f;
            this.SetLinerDrag(0f);
            this.SetGravityScale(1f);

            // Units whose IsSpawn is false get the z offset that the controller chooses for the
            // current sequence.
            if(this.Controller != null && !this.IsSpawn)
            {
                Vector3 offset = this.transform.localPosition;
                offset.z = this.Controller.GetZOffset(this.CurrentSeq, offset.z);
                this.transform.localPosition = offset;
            }

            // 이펙트만 상속받은 경우 CollisionObject와 ShapeObject 활성화
            GameObject obj = this.CollisionObject;
            if(obj != null)
            {
                obj.SetActive(true);
            }

            obj = this.ShapeObject;
            if(obj != null)
            {
                obj.SetActive(true);
            }

            return true;
        }

        public void SetupParam(Pluto.Battle.BattleController controller = null)
        {
            // Does nothing until MonsterData is set.
            if(this._monsterData == null) { return; }

            // The controller is set first, so the encoded fields that follow use its offset.
            // HpBase and HpRatio are written before Hp so that HpMax is already correct.
            this._param.Controller = controller;
            this._param.Element = (int)this._monsterData.Element;
            this._param.HpBase = (int)this._monsterData.Hp;
            this._param.HpRatio = 0;
            this._param.Hp = this.HpMax;
            this._param.Offence = (int)this._monsterData.Attack;
            this._param.OffenceRatioBase = 0;
            this._param.OffenceRatioWave = 0;
            this._param.OffenceRatioTurn = 0;
            this._param.Defence = (int)this._monsterData.Defence;
            // The skill level is one more than the monster's skill up count.
            this._param.SkillLv = (int)(1 + this._monsterData.SkillUpCount);
            this._param.TapRatio = 0;
            this._param.ChainRatio = 0;
            // Drop amounts start at zero and are set afterwards through DropCoin and
            // DropExperience.
            this._param.DropCoin = 0;
            this._param.DropExperience = 0;
        }

        public void ShareParam(PLBtlUnit other)
        {
            // Both units now hold the same Param, so damage or growth on one shows on the other.
            this._param = other._param;
        }

        public void CopyParam(PLBtlUnit other)
        {
            // Makes an independent copy. The copy has no controller, so its fields are stored
            // without an offset.
            this._param = new Param(other._param);
        }

        public void ApplyHuge(bool value)
        {
            // Does nothing when the value is unchanged, so repeated calls do not stack effects.
            if(this._isHuge == value) { return; }
            this._isHuge = value;

            if(value)
            {
                // The effect is parented to Center_scale, or to the root when that node is
                // missing, at z -0.1 and scale 0.01, with PlayTimes 0.
                SojournSSA ssa = SojournSSA.Factory(SingletonBase<AssetsController>.Instance, "SEF_itemget_big_b", null, false);
                if(ssa != null)
                {
                    GameObject go = ssa.gameObject;
                    GameObject obj = this.FindObject("Center_scale");
                    if(obj == null) { obj = this.gameObject; }
                    go.transform.parent = obj.transform;
                    go.transform.localPosition = new Vector3(0, 0, -0.1f);
                    go.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
                    ssa.PlayTimes = 0;
                }
                this._hugeSSA = ssa;

                // 가드
                if(this.IsNavi && this._guardSSA != null)
                {
                    GameObject.Destroy(this._guardSSA.gameObject);
                    this._guardSSA = null;
                }
            }
            else
            {
                if(this._hugeSSA != null)
                {
                    GameObject.Destroy(this._hugeSSA.gameObject);
                    this._hugeSSA = null;
                }
            }
        }

        public void ApplyGuard(bool value)
        {
            if(this._isGuard == value) { return; }
            this._isGuard = value;

            if(value)
            {
                // Builds the guard effect the same way ApplyHuge builds the huge effect.
                SojournSSA ssa = SojournSSA.Factory(SingletonBase<AssetsController>.Instance, "SEF_itemget_armor_b", null, false);
                if(ssa != null)
                {
                    GameObject go = ssa.gameObject;
                    GameObject obj = this.FindObject("Center_scale");
                    if(obj == null) { obj = this.gameObject; }
                    go.transform.parent = obj.transform;
                    go.transform.localPosition = new Vector3(0, 0, -0.1f);
                    go.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
                    ssa.PlayTimes = 0;
                }
                this._guardSSA = ssa;

                // 거대화
                if(this.IsNavi && this._hugeSSA != null)
                {
                    GameObject.Destroy(this._hugeSSA.gameObject);
                    this._hugeSSA = null;
                }
            }
            else
            {
                if(this._guardSSA != null)
                {
                    GameObject.Destroy(this._guardSSA.gameObject);
                    this._guardSSA = null;
                }
            }
        }

        public void ApplyEnemyType(gv.EnemyType type)
        {
            switch(type)
            {
            case gv.EnemyType.Normal:
                this.Role = PLBtlUnit.Roles.Normal;
                break;
            case gv.EnemyType.Boss:
                this.Role = PLBtlUnit.Roles.Boss;
                break;
            case gv.EnemyType.RaidBoss:
                this.Role = PLBtlUnit.Roles.Raid;
                break;
            case gv.EnemyType.Treasure:
                this.Role = PLBtlUnit.Roles.Treasure;
                break;
            case gv.EnemyType.Tower:
                this.Role = PLBtlUnit.Roles.Tower;
                // A tower remembers where it stands now, so call this after the unit has been
                // placed.
                this._initPosition = this.transform.position;
                break;
            default:
                this.Role = PLBtlUnit.Roles.Normal;
                break;
            }
        }

        public void ApplyChangeNaviType(PLBtlUnit.NaviTypes value)
        {
            // Only navis take a navi type.
            if(!this.IsNavi) { return; }
            // The type is recorded only while it is still None, so the first call wins.
            if(this._naviType == PLBtlUnit.NaviTypes.None)
            {
                this._naviType = value;
            }

            // Layers are switched only while Tap plays. The layer named after value stays awake
            // and every other PLCmdLayer sleeps; None leaves them all unchanged.
            if(CurrentSeq != PLBtlUnit.SkillTap) { return; }

            PLCmdLayer[] tops = this._currentSeq.GetComponentsInChildren<PLCmdLayer>();

            string mask = string.Empty;

            switch(value)
            {
            case PLBtlUnit.NaviTypes.Heal:
                mask = "LayerHeal";
                break;
            case PLBtlUnit.NaviTypes.Huge:
                mask = "LayerHuge";
                break;
            case PLBtlUnit.NaviTypes.Wall:
                mask = "LayerWall";
                break;
            }

            if(!string.IsNullOrEmpty(mask))
            {
                foreach(PLCmdLayer top in tops)
                {
                    top.IsSleep = (top.gameObject.name != mask);
                }
            }
        }

        /// <summary>
        /// プレハブからユニットをスポーンする
        /// </summary>
        public PLBtlUnit ApplySpawn(GameObject prefab, string parentName, bool asChild = true)
        {
            if(prefab == null) { return null; }
            // Only prefabs that carry a PLBtlUnit can be spawned.
            if(prefab.GetComponent<PLBtlUnit>() == null) { return null; }

            GameObject obj = Object.Instantiate(prefab) as GameObject;
            PLBtlUnit unit = obj.GetComponent<PLBtlUnit>();
            // The new unit is a Spawn in the spawner's group; the UnitGroup setter also sets its
            // physics layer.
            unit.UnitType = PLObject.UnitTypes.Spawn;
            unit.UnitGroup = this._unitGroup;
            unit.Spawner = this.Spawner;

            if(!string.IsNullOrEmpty(parentName))
            {
                GameObject parentObj = this.FindObject(parentName);
                if(parentObj != null)
                {
                    // The unit is placed at the named node with its world scale. With asChild it
                    // is parented, keeping its world position, and its local scale is reset to one
                    // so the node's hierarchy supplies the scale.
                    obj.transform.position = parentObj.transform.position;
                    obj.transform.localScale = parentObj.transform.lossyScale;
                    obj.transform.localEulerAngles = parentObj.transform.localEulerAngles;

                    if(asChild)
                    {
                        obj.transform.parent = parentObj.transform;
                        obj.transform.localScale = Vector3.one;
                    }
                }
            }

            // Registration and tracking happen only with a controller, so without one the spawn
            // does not keep IsIdle false.
            if(this.Controller != null)
            {
                this.Controller.ApplyUnitSpawn(unit);
                this._spawns.Add(unit.GetInstanceID());
            }

            return unit;
        }

        /// <summary>
        /// エイリアスからユニットをスポーンする
        /// </summary>
        public PLBtlUnit ApplySpawn(string @alias, string parentName, bool asChild = true)
        {
            Object obj = null;
            // A missing alias returns null. An entry that is not a GameObject becomes null and the
            // prefab overload returns null too.
            if(!Aliases.GetTable().TryGetValue(@alias, out obj)) { return null; }
            return this.ApplySpawn(obj as GameObject, parentName, asChild);
        }

        /// <summary>
        /// 멤버의 HP가 0이 되어 버린 처리(아이템 취득, 보물상자 도주등)
        /// </summary>
        public bool ApplyDefeat()
        {
            // Only existing, living units can be defeated this way.
            if(!this.Exists || !this.IsAlive) { return false; }

            // 보물상자는 도망간다
            if(this.IsTreasure)
            {
                // A treasure escapes: HP is untouched and nothing drops.
                this.ApplyRequestSequence(SkillEscape);
            }
            else
            {
                // Pays the remaining bands and slot 0 without an item, then zeroes HP so
                // StateMain_ picks Dead. From Hp 400 of 1000 this pays slots 4 to 1 and slot 0.
                this.ApplyDrop(this.Hp, 0, false);
                this.Hp = 0;
            }
            return true;
        }

        private void SetActive_()
        {
            // The GameObject is active exactly when Exists is true.
            this.gameObject.SetActive(this.Exists);
        }

        private void SyncUnit_()
        {
            // Enemy comes first, then stray, then ball; everything else uses the party layer.
            int layer = GameHelper.PartyLayer;
            if(this.IsEnemyUnit) layer = GameHelper.EnemyLayer;
            else
            if(this.IsStrayUnit) layer = GameHelper.StrayLayer;
            else
            if(this.IsBall) layer = GameHelper.StuffLayer;

            this.PhysicsLayer = layer;
        }

        public int QueryAIScore(PLBtlUnit target,
            int step, int defaultScore, float cameraW,
            bool flip = false, bool lockOn = false)
        {
            // 타워 전용 스킵
            if(this.IsTower)
            {
                // Towers always get 1 and skip every check.
                return 1;
            }

            // Needs a Sight child. The attack bounds use the current LossyScale, and the target's
            // collision bounds include its huge growth.
            GameObject obj = this.SightObject;
            PLSight sight = obj.GetComponent<PLSight>();
            List<Bounds> bounds = sight.GetAttackBounds(flip, this.LossyScale);
            Bounds cb = target.CollisionBounds;

            float minX = this.transform.position.x;
            float maxX = this.transform.position.x;
            bool first = false;
            bool inSight = false;
            bool betweenZero = false;
            bool inZeroIn = false;
            bool inForty = false;
            bool inZeroOp = false;

            // 네비와 주인공의 배치 위치에 의한 우측 방향 가드 걸림을 방지
            if(this.transform.position.x > 23.0f || this.transform.position.x < 9.0f)
            {
                if(step == 0)
                {
                    // 초기위치가 타겟보다 오른쪽이면 플립(=왼쪽을 향하게 한다)
                    this.IsFlipped = target.transform.position.x < this.transform.position.x;
                    flip = this.IsFlipped;
                }
                this._aiBrink = false;
            }

            // Positions come from the Center_flat locators. A missing locator is logged and the
            // root transform is used instead.
            Transform targetLocator = target.transform.FindChild("Locator/Center_flat");

            if(targetLocator == null)
            {
                GameHelper.Error("Missing Locator " + target.name);
                targetLocator = target.transform;
            }

            Transform goodsLocator = this.transform.FindChild("Locator/Center_flat");

            if(goodsLocator == null)
            {
                GameHelper.Error("Missing Locator " + this.name);
                goodsLocator = this.transform;
            }

            Vector2 targetPosition = new Vector2(targetLocator.position.x, targetLocator.position.y);
            Vector2 goodsPosition = new Vector2(goodsLocator.position.x, goodsLocator.position.y);
            Vector2 Vec = targetPosition - goodsPosition;
            Vector3 vecter = new Vector3(Vec.x, Vec.y, 0);

            // Angles between the direction to the target and straight up or straight down.
            float angle = Vector3.Angle(vecter, Vector3.up);
            float angle1 = Vector3.Angle(vecter, Vector3.down);

            // With lockOn the 40 degree check is skipped, so inForty stays false and step 0 never
            // returns 4 or 5.
            if(lockOn)
            {
                if(step == 0 && this._aiBrink)
                {
                    // 초기위치가 타겟보다 오른쪽이면 플립(=왼쪽을 향하게 한다)
                    this.IsFlipped = target.transform.position.x < this.transform.position.x;
                }
                this._aiBrink = false;
            }
            else
            {
                //상단, 하단 40도 이내는 true
                if(angle < 40 || angle1 < 40)
                {
                    inForty = true;
                }
            }

            foreach(Bounds b in bounds)
            {
                Bounds b1 = new Bounds(b.center, b.size);

                // When flipped, len is negative, so minX is the right edge and maxX the left, and
                // the union follows the facing direction. A bound centred at 10 and 4 wide gives
                // 8..12 unflipped, and minX 12 with maxX 8 when flipped.
                float len = (flip) ? -b1.size.x / 2 : b1.size.x / 2;
                if(!first)
                {
                    minX = b1.center.x - len;
                    maxX = b1.center.x + len;
                    first = true;
                }
                else
                {
                    float maxx = b1.center.x + len;
                    float minx = b1.center.x - len;

                    if(!flip)
                    {
                        if(minX > minx) { minX = minx; }
                        if(maxX < maxx) { maxX = maxx; }
                    }
                    else
                    {
                        if(minX < minx) { minX = minx; }
                        if(maxX > maxx) { maxX = maxx; }
                    }
                }

                if(!inSight)
                {
                    // The target is in sight when any attack bound meets its collision bounds. The
                    // first such hit with _aiBrink set turns the unit toward the target.
                    inSight = b1.Intersects(cb);
                    if(inSight && this._aiBrink)
                    {
                        this.IsFlipped = target.transform.position.x < this.transform.position.x;
                        this._aiBrink = false;
                    }
                }
            }

            // betweenZero: the target's centre lies behind the near edge, which is left of minX
            // when unflipped and right of it when flipped.
            if(!flip)
            {
                if(minX > cb.center.x) { betweenZero = true; }
            }
            else
            {
                if(minX < cb.center.x) { betweenZero = true; }
            }

            // inZeroIn: the target's centre lies between the near and far edges.
            if(!flip)
            {
                if(minX < cb.center.x)
                {
                    if(maxX > cb.center.x) { inZeroIn = true; }
                }
            }
            else
            {
                if(minX > cb.center.x)
                {
                    if(maxX < cb.center.x) { inZeroIn = true; }
                }
            }

            //카메라 폭의 윈값 (카메라 사이즈 -12(유저슬롯)/2+7)
            float cameraW2 = ((cameraW - 12) / 2 + 7);

            if(this.transform.position.x > cameraW2)
            {
                inZeroOp = true;
            }
            else
            {
                inZeroOp = false;
            }

            // Step 0 checks in order: in sight 1, brink 6. Off vertical: behind the near edge 2,
            // within range 1, otherwise 3. Near vertical: 4 when the unit is right of cameraW2,
            // else 5. Other steps return 1.
            if(step == 0)
            {
                // 사정거리 안에 들어있는 처리
                if(inSight) { return 1; }

                // 가드 위치조정
                if(this._aiBrink) { return 6; }

                if(!inForty)
                {
                    if(betweenZero) { return 2; }
                    if(inZeroIn) { return 1; }
                    return 3;
                }
                else
                {
                    if(inZeroOp) { return 4; }
                    return 5;
                }
            }

            return 1;
        }

        private StateStack.Result StateMain_()
        {
            StateStack.Result result = StateStack.Result.Yield;

            // 요청된 시퀀스가 없는 경우 시퀀스 재생 준비를 한다
            if(this._requestSeq == null)
            {
                string name = string.Empty;

                // Idle is chosen when the current sequence is missing or finished. Dead overrides
                // it, and Chain is picked only for a living unit. Dead and Chain are requested
                // even while another sequence runs, so they cut it off.
                if(this._currentSeq == null || this._currentSeq.IsDead)
                {
                    name = PLBtlUnit.SkillIdle;
                }

                if(this.IsDefeated)
                {
                    name = PLBtlUnit.SkillDead;
                }
                else
                if(this._reqChain && this._canChain)
                {
                    name = PLBtlUnit.SkillChain;
                    // Clearing _canChain makes the chain play once, until the next ApplyTurnInit.
                    this._canChain = false;
                }

                if(!string.IsNullOrEmpty(name))
                {
                    this._requestSeq = this.InstantiateSequence(name, 0);
                }
            }

            // 대기 시퀀스가 있으면 전개
            if(this._requestSeq != null)
            {
                // When attaching fails, the request is destroyed and the current sequence is shown
                // again.
                if(!this.AttachSequence(this._requestSeq, false))
                {
                    GameObject.Destroy(this._requestSeq.gameObject);
                    if(this._currentSeq != null)
                    {
                        this._currentSeq.gameObject.SetActive(true);
                    }
                }
                this._requestSeq = null;
            }

            // Checked after attaching, so the tick that attaches Dead already moves to the defeat
            // state.
            if(this.CurrentSeq == PLBtlUnit.SkillDead)
            {
                this.State.Swap(StateDefeat_, 0, 0, 0f, null);
                return StateStack.Result.Continue;
            }

            // Pausing is handled only after a pending sequence has been attached.
            if(this._isPaused)
            {
                this.State.Swap(StatePause_, 0, 0, 0f, null);
                return StateStack.Result.Continue;
            }

            this.UpdatePassiveSequences(this._dt);

            if(this._currentSeq != null)
            {
                this._currentSeq.Tick(this._dt);
            }

            // Towers are held at their stored position after their sequence moves them.
            if(this.IsTower)
            {
                this.transform.position = this._initPosition;
            }

            // 지상 타입은 여기서 종료
            if(this.IsGroundType) { return result; }

            Vector3 posw = this.transform.position; // 월드 좌표
            int physicalMask = GameHelper.FieldLayerMask;
            // Air units: more than 1 above the hover height, they fall under normal gravity.
            // Closer in, gravity and velocity are zeroed and they step toward the height by
            // liftSpeed*dt, snapping when closer than one step. Ground at y 0, altitude 3, y 2.5,
            // lift speed 2 and dt 0.1 give y 2.7.
            RaycastHit2D hit = Physics2D.Raycast(new Vector2(posw.x, posw.y), (-Vector2.up), float.PositiveInfinity, physicalMask);
            if(hit)
            {
                float v = this._liftSpeed * this._dt;
                float h = hit.point.y + this._altitude;

                if(posw.y - h > 1.0f)
                {
                    this.SetLinerDrag(0f);
                    this.SetGravityScale(1f);
                    return result;
                }

                this.SetLinerDrag(this._linerDrag);
                this.SetGravityScale(0f);
                this.MulVelocity(0f);

                if(Mathf.Abs(h - posw.y) < v)
                {
                    posw.y = h;
                }
                else
                {
                    posw.y += (h > posw.y) ? v : -v;
                }
                this.transform.position = posw;
            }

            return result;
        }

        private StateStack.Result StatePause_()
        {
            StateStack.Result result = StateStack.Result.Yield;

            // Pinned to the saved position on every paused tick.
            this.transform.position = this._pausedPosition;

            // The first paused tick stops animations and particles and does not count down.
            if(this.State.Begin)
            {
                var ssas = this.gameObject.GetComponentsInChildren<Script_SpriteStudio_PartsRoot>();
                foreach(var ssa in ssas)
                {
                    ssa.AnimationPause(true);
                }

                var pjs = this.gameObject.GetComponentsInChildren<ParticleSystem>();
                foreach(var pj in pjs)
                {
                    pj.Pause(true);
                }
                return result;
            }

            // When the time runs out, animations and particles resume, the saved velocity returns
            // and StateMain_ takes over.
            this._pausedTimer -= this._dt;
            if(this._pausedTimer <= 0f)
            {
                var ssas = this.gameObject.GetComponentsInChildren<Script_SpriteStudio_PartsRoot>();
                foreach(var ssa in ssas)
                {
                    ssa.AnimationPause(false);
                }

                var pjs = this.gameObject.GetComponentsInChildren<ParticleSystem>();
                foreach(var pj in pjs)
                {
                    pj.Play(true);
                }

                this._isPaused = false;
                this.rigidbody2D.velocity = this._pausedVelocity;
                this.State.Swap(StateMain_, 0, 0, 0f, null);
                return StateStack.Result.Continue;
            }

            return result;
        }

        private StateStack.Result StateDefeat_()
        {
            StateStack.Result result = StateStack.Result.Yield;

            // The huge and guard effects are removed on entering the defeat state.
            if(this.State.Begin)
            {
                // 거대화 이펙트 파괴
                if(this._hugeSSA != null)
                {
                    GameObject.Destroy(this._hugeSSA.gameObject);
                    this._hugeSSA = null;
                }

                // 가드 이펙트 파괴
                if(this._guardSSA != null)
                {
                    GameObject.Destroy(this._guardSSA.gameObject);
                    this._guardSSA = null;
                }
            }

            // Requests such as a damage sequence are still attached while defeated.
            if(this._requestSeq != null)
            {
                if(!this.AttachSequence(this._requestSeq, false))
                {
                    GameObject.Destroy(this._requestSeq.gameObject);
                    if(this._currentSeq != null)
                    {
                        this._currentSeq.gameObject.SetActive(true);
                    }
                }
                this._requestSeq = null;
            }

            // 자기 시퀀스 종료는 디태치
            if(this._currentSeq == null || this._currentSeq.IsDead)
            {
                this.DetachSequence();
            }

            // With DefeatExtend 1/6 and dt 1/60, retirement starts after about ten ticks without
            // hits.
            this._restOfLife -= this._dt;
            if(this._restOfLife < 0f)
            {
                this.State.Swap(StateRetire_, 0, 0, 0f, null);
                return StateStack.Result.Continue;
            }

            this.UpdatePassiveSequences(this._dt);

            if(this._currentSeq != null)
            {
                this._currentSeq.Tick(this._dt);
            }

            // 피격시 연장
            if(this._isDamaged)
            {
                this._restOfLife = PLBtlUnit.DefeatExtend;
            }
            return result;
        }

        private StateStack.Result StateRetire_()
        {
            StateStack.Result result = StateStack.Result.Yield;
            // On entry the unit moves to the Stray layer, is marked retired and loses its passive
            // sequences.
            if(this.State.Begin)
            {
                this.PhysicsLayer = GameHelper.StrayLayer;
                this._isRetired = true;
                this.RemoveAllPassiveSequence();
            }

            // Waits for the current sequence to finish. A raid unit then drops RaidNormal or
            // RaidMighty depending on IsRaidAwaked, and clearing IsAlive deactivates the
            // GameObject.
            if(this._currentSeq == null || this._currentSeq.IsDead)
            {
                if(this.IsRaid)
                {
                    if(!Director.GameData.MissionMaster.IsRaidAwaked)
                    {
                        this.Controller.ApplyDrop(this, BattleDrops.Types.RaidNormal, 0, 0);
                    }
                    else
                    {
                        this.Controller.ApplyDrop(this, BattleDrops.Types.RaidMighty, 0, 0);
                    }
                }

                this.DetachSequence();
                this.IsAlive = false;
            }

            if(this._currentSeq != null)
            {
                this._currentSeq.Tick(this._dt);
            }
            return result;
        }

        /// <summary>
        /// Holds the unit's numbers. Most int fields are stored with an offset through Encode and
        /// read back through Decode, and each setter calls Commit_ so Varify can later compare
        /// recorded totals with the current ones.
        /// </summary>
        [System.Serializable]
        public class Param
        {
            [SerializeField]
            private int _element;
            /// <summary>
            /// Serialized defaults are raw values: base HP, offence, defence and skill level start
            /// at 1.
            /// </summary>
            [SerializeField]
            private int _hpBase = 1;
            [SerializeField]
            private int _hpRatio;
            [SerializeField]
            private int _hp;
            [SerializeField]
            private int _offence = 1;
            [SerializeField]
            private int _offenceRatioBase;
            [SerializeField]
            private int _offenceRatioWave;
            [SerializeField]
            private int _offenceRatioTurn;
            [SerializeField]
            private int _defence = 1;
            [SerializeField]
            private int _skillLv = 1;
            [SerializeField]
            private int _tapRatio;
            [SerializeField]
            private int _chainRatio;
            [SerializeField]
            private int _dropCoin;
            [SerializeField]
            private int _dropExperience;

            /// <summary>
            /// Used only to get ProtectionCode for Encode and Decode; it is never read otherwise.
            /// </summary>
            private Pluto.Battle.BattleController _controller;
            /// <summary>
            /// Sum and Xor of all decoded values, recorded by the last Commit_.
            /// </summary>
            private int _sumValue;
            private int _xorValue;

            // -----------------------------------------------------------------------------------
            public int Element
            {
                get { return this._element; }
                set
                {
                    this._element = value;
                    this.Commit_();
                }
            }

            public int HpBase
            {
                get { return this.Decode(this._hpBase); }
                set
                {
                    this._hpBase = this.Encode(value);
                    this.Commit_();
                }
            }

            public int HpRatio
            {
                get { return this.Decode(this._hpRatio); }
                set
                {
                    this._hpRatio = this.Encode(value);
                    this.Commit_();
                }
            }

            public int Hp
            {
                get { return this.Decode(this._hp); }
                set
                {
                    // Only the top is clamped here; the unit's Hp setter also clamps at 0.
                    if(value > this.HpMax) { value = this.HpMax; }
                    this._hp = this.Encode(value);
                    this.Commit_();
                }
            }

            public int HpMax
            {
                get
                {
                    // HpBase 1000 with HpRatio 20 gives floor(1000 + 200) = 1200.
                    return Mathf.FloorToInt(this.HpBase + (this.HpBase * this.HpRatio * 0.01f));
                }
            }

            public int Offence
            {
                get { return this.Decode(this._offence); }
                set
                {
                    this._offence = this.Encode(value);
                    this.Commit_();
                }
            }

            public int OffenceRatioBase
            {
                get { return this.Decode(this._offenceRatioBase); }
                set
                {
                    this._offenceRatioBase = this.Encode(value);
                    this.Commit_();
                }
            }

            public int OffenceRatioWave
            {
                get { return this.Decode(this._offenceRatioWave); }
                set
                {
                    this._offenceRatioWave = this.Encode(value);
                    this.Commit_();
                }
            }

            public int OffenceRatioTurn
            {
                get { return this.Decode(this._offenceRatioTurn); }
                set
                {
                    this._offenceRatioTurn = this.Encode(value);
                    this.Commit_();
                }
            }

            public int OffenceRatio
            {
                // Percent total: base 10, wave 20 and turn 0 give 130.
                get { return 100 + this.OffenceRatioBase + this.OffenceRatioWave + this.OffenceRatioTurn; }
            }

            public int OffenceValue
            {
                // Offence 500 at a ratio of 130 gives floor(500 * 1.3) = 650.
                get { return Mathf.FloorToInt(this.Offence * (this.OffenceRatio * 0.01f)); }
            }

            public int Defence
            {
                // Element, Defence, SkillLv, DropCoin and DropExperience are stored as given, with
                // no offset.
                get { return this._defence; }
                set
                {
                    this._defence = value;
                    this.Commit_();
                }
            }

            public int SkillLv
            {
                get { return this._skillLv; }
                set
                {
                    this._skillLv = value;
                    this.Commit_();
                }
            }

            public int TapRatio
            {
                get { return this.Decode(this._tapRatio); }
                set
                {
                    this._tapRatio = this.Encode(value);
                    this.Commit_();
                }
            }

            public int ChainRatio
            {
                get { return this.Decode(this._chainRatio); }
                set
                {
                    this._chainRatio = this.Encode(value);
                    this.Commit_();
                }
            }

            public int DropCoin
            {
                get { return this._dropCoin; }
                set
                {
                    this._dropCoin = value;
                    this.Commit_();
                }
            }

            public int DropExperience
            {
                get { return this._dropExperience; }
                set
                {
                    this._dropExperience = value;
                    this.Commit_();
                }
            }

            public Pluto.Battle.BattleController Controller
            {
                set { this._controller = value; }
            }

            /// <summary>
            /// True when the totals recorded by the last Commit_ still match the current decoded
            /// values.
            /// </summary>
            public bool Varify
            {
                get
                {
                    return (this._sumValue == this.Sum &&
                        this._xorValue == this.Xor);
                }
            }

            /// <summary>
            /// Adds the decoded values; int overflow wraps.
            /// </summary>
            public int Sum
            {
                get
                {
                    return
                        this.Element +
                        this.HpBase +
                        this.HpRatio +
                        this.Hp +
                        this.Offence +
                        this.OffenceRatioBase +
                        this.OffenceRatioWave +
                        this.OffenceRatioTurn +
                        this.Defence +
                        this.SkillLv +
                        this.TapRatio +
                        this.ChainRatio +
                        this.DropCoin +
                        this.DropExperience;
                }
            }

            public int Xor
            {
                get
                {
                    return
                        this.Element ^
                        this.HpBase ^
                        this.HpRatio ^
                        this.Hp ^
                        this.Offence ^
                        this.OffenceRatioBase ^
                        this.OffenceRatioWave ^
                        this.OffenceRatioTurn ^
                        this.Defence ^
                        this.SkillLv ^
                        this.TapRatio ^
                        this.ChainRatio ^
                        this.DropCoin ^
                        this.DropExperience;
                }
            }

            // -----------------------------------------------------------------------------------
            public Param()
            {
                // With the field defaults, HpMax is 1, so Hp starts at 1.
                this.Hp = this.HpMax;
            }

            public Param(Param other)
            {
                // Reads decoded values from other. This instance has no controller, so they are
                // stored as they are; HpBase and HpRatio come before Hp so the clamp uses the
                // right max.
                this.Element = other.Element;
                this.HpBase = other.HpBase;
                this.HpRatio = other.HpRatio;
                this.Hp = other.Hp;
                this.Offence = other.Offence;
                this.OffenceRatioBase = other.OffenceRatioBase;
                this.OffenceRatioWave = other.OffenceRatioWave;
                this.OffenceRatioTurn = other.OffenceRatioTurn;
                this.Defence = other.Defence;
                this.SkillLv = other.SkillLv;
                this.TapRatio = other.TapRatio;
                this.ChainRatio = other.ChainRatio;
                this.DropCoin = other.DropCoin;
                this.DropExperience = other.DropExperience;
            }

            // -----------------------------------------------------------------------------------
            public int Encode(int value)
            {
                // Adds ProtectionCode masked with the constant; Decode subtracts the same amount,
                // and without a controller both return the value unchanged. A stored value reads
                // back correctly only while that masked amount is the same at write and read time.
                if(this._controller != null)
                {
                    value += this._controller.ProtectionCode & 0x0F030A05;
                }
                return value;
            }

            public int Decode(int value)
            {
                if(this._controller != null)
                {
                    value -= this._controller.ProtectionCode & 0x0F030A05;
                }
                return value;
            }

            private void Commit_()
            {
                // Called after every setter, so Varify reflects the last write.
                this._sumValue = this.Sum;
                this._xorValue = this.Xor;
            }
        }

        /// <summary>
        /// Set through ApplyEnemyType. Boss and Raid count as bosses.
        /// </summary>
        public enum Roles
        {
            Normal,
            Boss,
            Raid,
            Treasure,
            Tower,
        }

        /// <summary>
        /// Heal, Huge and Wall choose the LayerHeal, LayerHuge and LayerWall layers in
        /// ApplyChangeNaviType; None means no type yet.
        /// </summary>
        public enum NaviTypes
        {
            None,
            Heal,
            Huge,
            Wall,
        }
    }
}

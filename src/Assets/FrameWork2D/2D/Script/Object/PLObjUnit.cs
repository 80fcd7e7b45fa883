/*
 * Runs a unit that plays named sequence prefabs, queues changes to its Rigidbody2D, and turns 2D
 * collision contacts into direction bits. Each Tick first drops a dead current sequence and falls
 * back to Idle if nothing is pending. It then attaches any pending request, ticks the passive and
 * current sequences, applies scale and flip, and clears per-frame contacts and triggers. Force,
 * velocity, drag and gravity calls are queued as commands and run in the next FixedUpdate, which
 * then clears the collision bits. Collision callbacks OR bits into _collisionFixed and copy them
 * into _collisionFrame, which the frame-level queries such as IsLanding read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using External.Serialize;

namespace Pluto.Engine
{
	public class PLObjUnit : PLObject
	{
		#region 定数群.
		/// <summary>
		/// Name of the sequence Tick instantiates when no sequence is current or requested;
		/// CurrentSeq also reports it while none is attached.
		/// </summary>
		public static readonly string SkillEnter = "Enter";
		public static readonly string SkillIdle = "Idle";
		#endregion

		#region アニメハッシュ.
		public static readonly string OffsetNode = "Offset";
		public static readonly string ImageNode = "Image";
		public static readonly string CollisionNode = "Collision";
		public static readonly string WeakPointNode = "WeakPoint";
		public static readonly string ShapeNode = "Shape";

		/// <summary>
		/// Relative paths built from the node names above, e.g. ToImageNode is "Offset/Image" and
		/// ToWeakPointNode is "Collision/WeakPoint".
		/// </summary>
		public static readonly string ToOffsetNode = OffsetNode;
		public static readonly string ToImageNode = OffsetNode + "/" + ImageNode;
		public static readonly string ToCollisionNode = CollisionNode;
		public static readonly string ToWeakPointNode = CollisionNode + "/" + WeakPointNode;
		public static readonly string ToShapeNode = ShapeNode;
		#endregion

		#region 変数群.
		[SerializeField]
		protected bool _isStandalone = true;

		[SerializeField]
		protected bool _isActive;

		[SerializeField]
		protected bool _isFlipped;

		[SerializeField]
		protected float _scale = 1.0f;

		/// <summary>
		/// Maps sequence names to prefabs through GetTable; InstantiateSequence looks names up
		/// here.
		/// </summary>
		[SerializeField]
		protected PLObjSeqList _seqList = new PLObjSeqList();

		/// <summary>
		/// Maps alias names to objects; AliasToPrefab returns only entries that are GameObjects.
		/// </summary>
		[SerializeField]
		protected PLObjAliasList _aliases = new PLObjAliasList();

		[SerializeField]
		protected List<string> _assets = new List<string>();

		/// <summary>
		/// Instance created and waiting to become current; Tick attaches it on its next run.
		/// </summary>
		protected PLSeqCtrl _requestSeq;
		/// <summary>
		/// Attached, active sequence; AttachSequence destroys the previous one when it replaces it.
		/// </summary>
		protected PLSeqCtrl _currentSeq;
		/// <summary>
		/// Extra sequences ticked beside the current one; UpdatePassiveSequences destroys them once
		/// IsDead.
		/// </summary>
		protected List<PLSeqCtrl> _passiveSeqs = new List<PLSeqCtrl>();
		#endregion

		#region 変数群（ビヘイビア）.
		protected PLObject.UnitTypes _unitType;
		protected PLObject.UnitGroups _unitGroup;
		protected PLObjUnit _spawner;
		protected GameObjects _objects;
		/// <summary>
		/// Direction bits gathered during the current physics step; FixedUpdate resets it to zero.
		/// </summary>
		protected uint _collisionFixed;
		/// <summary>
		/// Copy of the latest synced bits, read by IsLanding and the *Current queries.
		/// </summary>
		protected uint _collisionFrame;
		/// <summary>
		/// Set at the end of Tick so the next CollisionClear also resets _collisionFrame. After
		/// that call, later fixed steps in the same frame keep the old frame bits until a collision
		/// overwrites them.
		/// </summary>
		protected bool _collisionClear = true;
		protected List<ContactPoint2D> _contacts = new List<ContactPoint2D>();
		protected List<TriggerInfo> _triggers = new List<TriggerInfo>();
		protected List<PhysicsCommand> _physicsCommands = new List<PhysicsCommand>();
		#endregion

		public PLObjUnit() {
			Initialize();
		}

		#region プロパティ群.
		public virtual bool IsStandalone {
			get { return _isStandalone; }
			set { _isStandalone = value; }
		}

		public virtual bool IsActive {
			get { return _isActive; }
			set { _isActive = value; }
		}

		public bool IsFlipped {
			get { return _isFlipped; }
			set { _isFlipped = value; }
		}

		public virtual float Scale {
			get { return _scale; }
			set { _scale = value; }
		}

		public virtual float LossyScale {
			get { return _scale; }
		}

		public PLObjSeqList SeqList {
			get { return _seqList; }
		}

		public PLObjAliasList Aliases {
			get { return _aliases; }
		}

		public List<string> Assets {
			get { return _assets; }
		}

		public string CurrentSeq {
			get {
				if (_currentSeq == null) {
					return PLObjUnit.SkillIdle;
				}
				return _currentSeq.Name;
			}
		}

		public PLSeqCtrl RequestSeq {
			get { return _requestSeq; }
		}

		public virtual PLObject.UnitTypes UnitType {
			get { return _unitType; }
			set { _unitType = value; }
		}

		public virtual PLObject.UnitGroups UnitGroup {
			get { return _unitGroup; }
			set { _unitGroup = value; }
		}

		public bool IsMonster {
			get { return _unitType == UnitTypes.Monster; }
		}

		public bool IsBall {
			get { return _unitType == UnitTypes.Ball; }
		}

		public bool IsSpawn {
			get { return _unitType == UnitTypes.Spawn; }
		}

		public bool IsPartyUnit {
			get { return _unitGroup == UnitGroups.Party; }
		}

		public bool IsEnemyUnit {
			get { return _unitGroup == UnitGroups.Enemy; }
		}

		public bool IsStrayUnit {
			get { return _unitGroup == UnitGroups.Stray; }
		}

		/// <summary>
		/// b is always true, so this equals IsMonster &amp;&amp; IsPartyUnit; the two properties
		/// below follow the same pattern.
		/// </summary>
		public bool IsPartyMonster {
			get {
				bool b = true;

				return
					IsMonster &&
					IsPartyUnit == b;
			}
		}
		
		public bool IsEnemyMonster {
			get {
				bool b = true;
				
				return
					IsMonster &&
					IsEnemyUnit == b;
			}
		}
		
		public bool IsStrayMonster {
			get {
				bool b = true;
				
				return
					IsMonster &&
					IsStrayUnit == b;
			}
		}
		
		public GameObjects Objects {
			get { return _objects; }
		}

		/// <summary>
		/// Matches by exact GameObject name among the objects Awake collected, so the node lookups
		/// below use bare names, not the To*Node paths.
		/// </summary>
		public virtual GameObject FindObject(string name) {
			return _objects.Find(item => item.name == name);
		}

		public GameObject AttachedObject(string name) {
			return FindObject(name);
		}

		public GameObject OffsetObject {
			get { return FindObject(OffsetNode); }
		}

		public GameObject ImageObject {
			get { return FindObject(ImageNode); }
		}

		public GameObject CollisionObject {
			get { return FindObject(CollisionNode); }
		}

		public GameObject WeakPointObject {
			get { return FindObject(WeakPointNode); }
		}

		public GameObject ShapeObject {
			get { return FindObject(ShapeNode); }
		}

		public PLObjUnit Spawner {
			get { return _spawner; }
			set { _spawner = value; }
		}

		public uint CollisionFixed {
			get { return _collisionFixed; }
		}

		public uint CollisionFrame {
			get { return _collisionFrame; }
		}

		public bool IsLanding {
			// True when bit 2 is set in the frame bits; ContactToBit_ produces bit 2 for a contact
			// normal whose upward component dominates.
			get { return CollisionCheckCurrent(2u); }
		}

		public List<ContactPoint2D> Contacts {
			get { return _contacts; }
		}
		#endregion

		#region ビヘイビア継承メソッド群.
		/// <summary>
		/// Recreates only the lists that are null, so running it again keeps existing entries.
		/// </summary>
		protected virtual void Initialize() {
			if (_contacts == null) {
				_contacts = new List<ContactPoint2D>();
			}
			if (_triggers == null) {
				_triggers = new List<PLObject.TriggerInfo>();
			}
			if (_physicsCommands == null) {
				_physicsCommands = new List<PhysicsCommand>();
			}
		}

		protected virtual void Awake() {
			// Strips sequence objects saved under the unit before the child objects are collected,
			// so FindObject cannot return parts of them.
			DetachSequence_(gameObject);
			_objects = GameHelper.CollectGameObjects(gameObject);

			GameObject image = ImageObject;
			if (image != null) {
				SpriteRenderer sprite = image.GetComponent<SpriteRenderer>();
				if (sprite != null) {
					// Clears the image so the unit shows no sprite until something assigns one.
					sprite.sprite = null;
				}
			}
		}

		protected virtual void Start() {
		}

		protected virtual void FixedUpdate() {
			// Runs queued commands in the physics step, so forces requested from Update or
			// sequence code reach the Rigidbody2D at a fixed rate.
			foreach (PhysicsCommand command in _physicsCommands) {
				command.Exec();
			}
			_physicsCommands.Clear();
			CollisionClear();
		}

		protected virtual void Update() {
			float dt = Director.DeltaTime;

			Tick(dt);
		}

		public virtual void Tick(float dt) {
			if (_currentSeq != null) {
				if (_currentSeq.IsDead) {
					// A dead sequence is destroyed here, so the idle fallback below can run in the
					// same Tick.
					DetachSequence();
				}
			}
			if ((_currentSeq == null) && (_requestSeq == null)) {
				// If the Idle prefab is missing or rejected, this stays null and is retried on
				// every Tick.
				_requestSeq = InstantiateSequence(SkillIdle, 0);
			}
			if (_requestSeq != null) {
				// Attach fails for a null request or one with the current sequence's name. The
				// request is then discarded and the current sequence, hidden by
				// ApplyRequestSequence, is shown again.
				if (!AttachSequence(_requestSeq)) {
					GameObject.Destroy(_requestSeq.gameObject);
					if (_currentSeq != null) {
						_currentSeq.gameObject.SetActive(true);
					}
				}
				_requestSeq = null;
			}
			if (!UpdatePassiveSequences(dt)) {
			}
			if (_currentSeq != null) {
				_currentSeq.Tick(dt);
			}

			// Example: Scale 2 with _isFlipped gives a local scale of (-2, 2, 1).
			Vector3 scale = new Vector3(Scale, Scale, 1);
			if (_isFlipped) {
				scale.x *= -1;
			}
			transform.localScale = scale;

			_contacts.Clear();
			TriggerClear();
			_collisionClear = true;
		}

		public virtual void Kill() {
			IsActive = false;
		}
		#endregion

		#region インスタンス化メソッド群.
		/// <summary>
		/// Returns null when the name is unknown or its entry is not a GameObject.
		/// </summary>
		public GameObject SequenceToPrefab(string seqName) {
			Dictionary<string, UnityEngine.Object> dict = _seqList.GetTable();
			if (!dict.ContainsKey(seqName)) {
				return null;
			}
			return dict[seqName] as GameObject;
		}

		public GameObject AliasToPrefab(string alias) {
			Dictionary<string, UnityEngine.Object> dict = _aliases.GetTable();
			if (!dict.ContainsKey(alias)) {
				return null;
			}
			return dict[alias] as GameObject;
		}

		private static void Collection_(GameObjects objects, GameObject go) {
			GameHelper.CollectGameObjects(objects, go);
		}

		/// <summary>
		/// Returns null for an unknown name, a prefab without PLSeqCtrl, or a prefab whose Priority
		/// is below the requested one. Example: Priority 1 with priority 2 is rejected.
		/// </summary>
		public PLSeqCtrl InstantiateSequence(string sequenceName, int priority = 0) {
			GameObject prefab = SequenceToPrefab(sequenceName);
			if (prefab == null) {
				return null;
			}

			PLSeqCtrl seqCtrl = prefab.GetComponent<PLSeqCtrl>();
			if (seqCtrl == null) {
				return null;
			}

			if (seqCtrl.Priority < priority) {
				return null;
			}

			// The copy stays inactive until attached, sits at the unit's origin with identity
			// rotation and unit scale, is moved to layer 0, and has its damage type reset.
			GameObject go = GameObject.Instantiate(prefab) as GameObject;
			go.SetActive(false);
			go.name = sequenceName;
			go.transform.parent = transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localEulerAngles = Vector3.zero;
			go.transform.localScale = Vector3.one;
			GameHelper.SetLayerToAllGameObjects(go, 0);

			seqCtrl = go.GetComponent<PLSeqCtrl>() as PLSeqCtrl;
			if (seqCtrl != null) {
				seqCtrl.DamageType = DamageTypes.None;
			}

			return seqCtrl;
		}

		/// <summary>
		/// Without overwrite, a sequence with the current one's name is refused, and the caller
		/// must destroy it. On success the offset node and sprite tint are reset, the old sequence
		/// is destroyed, and the new one becomes current, owned by this unit and active.
		/// </summary>
		public virtual bool AttachSequence(PLSeqCtrl sequence, bool overwrite = false) {
			if (sequence == null) {
				return false;
			}
			if ((!overwrite) &&
				_currentSeq != null &&
				_currentSeq.Name == sequence.Name) {
				return false;
			}
			GameObject offset = OffsetObject;
			if (offset != null) {
				offset.transform.localPosition = Vector3.zero;
				offset.transform.localEulerAngles = Vector3.zero;
				offset.transform.localScale = Vector3.one;
			}
			GameObject image = ImageObject;
			if (image != null) {
				SpriteRenderer sprite = image.GetComponent<SpriteRenderer>();
				if (sprite != null) {
					sprite.color = Color.white;
				}
			}
			sequence.transform.parent = transform;
			sequence.transform.position = transform.position;
			if (_currentSeq != null) {
				GameObject.Destroy(_currentSeq.gameObject);
			}
			_currentSeq = sequence;
			_currentSeq.Owner = this;
			_currentSeq.gameObject.SetActive(true);
			return true;
		}

		/// <summary>
		/// Deactivates before Destroy because Destroy takes effect later, and the sequence must
		/// stop at once.
		/// </summary>
		public void DetachSequence() {
			if (_currentSeq == null) {
				return;
			}
			_currentSeq.gameObject.SetActive(false);
			GameObject.Destroy(_currentSeq.gameObject);
			_currentSeq = null;
		}

		/// <summary>
		/// Starts the current sequence again from a fresh prefab copy. Detaching first keeps
		/// AttachSequence's same-name check from refusing the copy.
		/// </summary>
		public void RewindSequence() {
			string seqName = string.Empty;
			if (_currentSeq != null) {
				seqName = _currentSeq.Name;
			}
			PLSeqCtrl seqCtrl = InstantiateSequence(seqName);
			if (seqCtrl == null) {
				return;
			}
			seqCtrl.Name = seqName;
			DetachSequence();
			if (!AttachSequence(seqCtrl)) {
				GameObject.Destroy(seqCtrl.gameObject);
			}
		}

		/// <summary>
		/// Destroys the first object carrying PLSeqCtrl on each branch and does not descend below
		/// it.
		/// </summary>
		private static void DetachSequence_(GameObject go) {
			PLSeqCtrl seqCtrl = go.GetComponent<PLSeqCtrl>();
			if (seqCtrl != null) {
				GameObject.DestroyImmediate(go);
				return;
			}
			foreach (Transform child in go.transform) {
				DetachSequence_(child.gameObject);
			}
		}

		/// <summary>
		/// Parents the object to locator, or to this unit when none is given, at the locator's
		/// world position. The object's active state is left as is, and it must carry PLSeqCtrl.
		/// </summary>
		public PLSeqCtrl AttachPassiveSequence(GameObject passiveSeq, GameObject locator = null) {
			if (locator == null) {
				locator = gameObject;
			}
			passiveSeq.transform.parent = locator.transform;
			passiveSeq.transform.position = locator.transform.position;
			passiveSeq.transform.localEulerAngles = Vector3.zero;
			passiveSeq.transform.localScale = Vector3.one;

			PLSeqCtrl seqCtrl = passiveSeq.GetComponent<PLSeqCtrl>();
			seqCtrl.Owner = this;
			_passiveSeqs.Add(seqCtrl);

			return seqCtrl;
		}

		/// <summary>
		/// Places the effect at the target's "Center_flat" child, or its root, then unparents it.
		/// It stays at that world spot instead of following the target.
		/// </summary>
		public PLSeqCtrl AttachContactSequence(PLBtlUnit target, string seqName) {
			PLSeqCtrl seqCtrl = InstantiateSequence(seqName);
			if (seqCtrl == null) {
				return null;
			}

			GameObject locator = target.FindObject("Center_flat");
			if (locator == null) {
				locator = target.gameObject;
			}

			seqCtrl.transform.parent = locator.transform;
			seqCtrl.transform.localPosition = Vector3.zero;
			seqCtrl.transform.localEulerAngles = Vector3.zero;
			seqCtrl.transform.localScale = Vector3.one;
			seqCtrl.transform.parent = null;

			PLSeqCtrl passiveSeq = seqCtrl.GetComponent<PLSeqCtrl>();
			passiveSeq.Owner = this;
			_passiveSeqs.Add(passiveSeq);
			seqCtrl.gameObject.SetActive(true);

			return passiveSeq;
		}

		/// <summary>
		/// Parenting to this unit only sets rotation and scale relative to the unit. Unparenting
		/// leaves the effect at p, which is also stored in Fix.
		/// </summary>
		public PLSeqCtrl AttachContactSequence(Vector3 p, string seqName) {
			PLSeqCtrl seqCtrl = InstantiateSequence(seqName);
			if (seqCtrl == null) {
				return null;
			}

			seqCtrl.transform.position = p;
			seqCtrl.transform.parent = transform;
			seqCtrl.transform.localEulerAngles = Vector3.zero;
			seqCtrl.transform.localScale = Vector3.one;
			seqCtrl.transform.parent = null;

			PLSeqCtrl passiveSeq = seqCtrl.GetComponent<PLSeqCtrl>();
			passiveSeq.Owner = this;
			passiveSeq.Fix = p;
			_passiveSeqs.Add(passiveSeq);
			seqCtrl.gameObject.SetActive(true);

			return passiveSeq;
		}

		/// <summary>
		/// Dead entries are removed before ticking, so only live sequences tick. Returns whether
		/// any remain.
		/// </summary>
		public bool UpdatePassiveSequences(float dt) {
			List<PLSeqCtrl> removeList = _passiveSeqs.FindAll(item => item.IsDead == true);
			foreach (var item in removeList) {
				_passiveSeqs.Remove(item);
				GameObject.Destroy(item.gameObject);
			}
			removeList.Clear();
			foreach (var item in _passiveSeqs) {
				item.Tick(dt);
			}
			return _passiveSeqs.Count > 0;
		}

		public void RemoveAllPassiveSequence() {
			foreach (var item in _passiveSeqs) {
				GameObject.Destroy(item.gameObject);
			}
			_passiveSeqs.Clear();
		}
		#endregion

		#region シーケンス制御メソッド群.
		/// <summary>
		/// Arbitrates by priority: a new sequence replaces the pending one when its Priority is
		/// greater or equal. Example: pending 3 and new 3 means the new one wins; pending 3 and new
		/// 2 means the new one is destroyed and null is returned.
		/// </summary>
		public PLSeqCtrl ApplyRequestSequence(string seqName) {
			PLSeqCtrl seqCtrl = InstantiateSequence(seqName);
			if (seqCtrl == null) {
				return null;
			}
			if (_requestSeq == null) {
				_requestSeq = seqCtrl;
			}
			else if (_requestSeq.Priority <= seqCtrl.Priority) {
				GameObject.DestroyImmediate(_requestSeq.gameObject);
				_requestSeq = seqCtrl;
			}
			else {
				GameObject.DestroyImmediate(seqCtrl.gameObject);
				seqCtrl = null;
			}
			if (_requestSeq != null) {
				// Hides the current sequence while the request waits. Tick either destroys it
				// through AttachSequence or shows it again if attaching fails.
				if (_currentSeq != null) {
					_currentSeq.gameObject.SetActive(false);
				}
				_requestSeq.gameObject.SetActive(true);
			}
			return seqCtrl;
		}

		/// <summary>
		/// Attaches at once instead of waiting for Tick. overwrite only lets the call proceed while
		/// a request is pending; AttachSequence still gets no overwrite, so a same-name sequence is
		/// destroyed. Returns the current sequence, the old one if attaching failed.
		/// </summary>
		public PLSeqCtrl ApplyAttachSequence(string seqName, bool overwrite = false) {
			if ((!overwrite) &&
				_requestSeq != null) {
				return null;
			}

			_requestSeq = InstantiateSequence(seqName);
			if (!AttachSequence(_requestSeq) && _requestSeq != null) {
				GameObject.Destroy(_requestSeq.gameObject);
			}
			_requestSeq = null;

			return _currentSeq;
		}
		#endregion
		
		#region 物理演算制御メソッド群.
		private void AddCommand(PhysicsCommand command) {
			_physicsCommands.Add(command);
		}

		public void AddForceAt(Vector2 vec, Vector2 pos, ForceMode2D mode = ForceMode2D.Impulse) {
			// Queued instead of applied; see FixedUpdate.
			AddCommand(PhysicsCommand.AddForceAt(rigidbody2D, vec, pos, mode));
		}

		public void AddForce(Vector2 vec, ForceMode2D mode = ForceMode2D.Impulse) {
			AddCommand(PhysicsCommand.AddForce(rigidbody2D, vec, mode));
		}

		public void MulVelocity(float rate) {
			AddCommand(PhysicsCommand.MulVelocity(rigidbody2D, rate));
		}

		public void SetLinerDrag(float linerDrag) {
			AddCommand(PhysicsCommand.LinerDrag(rigidbody2D, linerDrag));
		}

		public void SetGravityScale(float gravityScale) {
			AddCommand(PhysicsCommand.GravityScale(rigidbody2D, gravityScale));
		}
		#endregion
		
		#region 衝突検出継承メソッド群.
		protected virtual void OnTriggerEnter2D(Collider2D coll) {
		}
		protected virtual void OnTriggerStay2D(Collider2D coll) {
		}

		/// <summary>
		/// Returns every entry through TriggerInfoFree before emptying the list; Tick calls this
		/// each frame.
		/// </summary>
		public void TriggerClear() {
			foreach (TriggerInfo item in _triggers) {
				TriggerInfoFree(item);
			}
			_triggers.Clear();
		}

		/// <summary>
		/// Keeps one entry per CollisionInfo: an existing entry gets the body flag, otherwise a new
		/// one is allocated. TriggerWeak follows the same rule for the weak flag.
		/// </summary>
		public void TriggerBody(CollisionInfo info) {
			foreach (TriggerInfo item in _triggers) {
				if (item.CollisionInfo == info) {
					item.IsBody = true;
					return;
				}
			}
			TriggerInfo create = TriggerInfoAlloc();
			create.IsBody = true;
			create.CollisionInfo = info;
			_triggers.Add(create);
		}

		public void TriggerWeak(CollisionInfo info) {
			foreach (TriggerInfo item in _triggers) {
				if (item.CollisionInfo == info) {
					item.IsWeak = true;
					return;
				}
			}
			TriggerInfo create = TriggerInfoAlloc();
			create.IsWeak = true;
			create.CollisionInfo = info;
			_triggers.Add(create);
		}

		protected virtual void OnCollisionEnter2D(Collision2D coll) {
			Collision_(coll);
		}

		protected virtual void OnCollisionStay2D(Collision2D coll) {
			Collision_(coll);
		}

		protected virtual void OnCollisionExit2D(Collision2D coll) {
			Collision_(coll);
		}

		/// <summary>
		/// FixedUpdate calls this each step. Fixed bits always reset; frame bits reset only after a
		/// Tick has run or when forced.
		/// </summary>
		public void CollisionClear(bool forceClear = false) {
			_collisionFixed = 0;
			if (_collisionClear ||
			    forceClear) {
				_collisionFrame = 0;
			}
			_collisionClear = false;
		}

		public bool CollisionCheckTrigger(uint bits) {
			return CollisionCheck(_collisionFixed, bits);
		}

		public bool CollisionEqualTrigger(uint bits) {
			return CollisionEqual(_collisionFixed, bits);
		}

		public void CollisionOrTrigger(uint bits) {
			_collisionFixed = CollisionOr(_collisionFixed, bits);
		}

		public bool CollisionCheckCurrent(uint bits) {
			return CollisionCheck(_collisionFrame, bits);
		}

		public bool CollisionEqualCurrent(uint bits) {
			return CollisionEqual(_collisionFrame, bits);
		}

		public void CollisionOrCurrent(uint bits) {
			_collisionFrame = CollisionOr(_collisionFrame, bits);
		}

		/// <summary>
		/// Picks one bit from the contact normal: 1 or 2 when the vertical part dominates (down or
		/// up), 8 or 4 when the horizontal part dominates (left or right). Then it shifts by shift.
		/// Example: (0, 1) gives 2, and (-1, 0) gives 8. A diagonal such as (0.707, 0.707) counts
		/// as vertical because of the 0.01 tolerance.
		/// </summary>
		private uint ContactToBit_(ContactPoint2D contact, CollisionBits shift = CollisionBits.None) {
			uint collBits = 0;
			float dotH = Vector2.Dot(contact.normal, Vector2.right);
			float dotV = Vector2.Dot(contact.normal, Vector2.up);
			if (Mathf.Abs(dotH) <= Mathf.Abs(dotV) + 0.01f) {
				collBits = dotV <= 0 ? 1u : 2u;
			}
			else {
				collBits = dotH <= 0 ? 8u : 4u;
			}
			return (collBits << (int)shift);
		}

		private void CollisionSync_() {
			// Bit 2 is also set when 512 is present, or when one of 4 or 1024 and one of 8 or 2048
			// are both present. Then the fixed bits are copied to the frame bits.
			if (CollisionCheckTrigger(512u)) {
				CollisionOrTrigger(2u);
			}
			else if ((CollisionCheckTrigger(4u)) ||
			         (CollisionCheckTrigger(1024u))) {
				if ((CollisionCheckTrigger(8u)) ||
				    (CollisionCheckTrigger(2048u))) {
					CollisionOrTrigger(2u);
				}
			}
			_collisionFrame = _collisionFixed;
		}

		private void Collision_(Collision2D coll) {
			// Field contacts are recorded unshifted and end processing here.
			if (coll.gameObject.layer == GameHelper.FieldLayer) {
				foreach (ContactPoint2D item in coll.contacts) {
					CollisionOrTrigger(ContactToBit_(item));
				}
				CollisionSync_();
				return;
			}

			PLObjUnit unit = this;
			PLObjUnit other = coll.gameObject.GetComponent<PLObjUnit>();
			if (unit == null || other == null) {
				return;
			}

			// A ball touching a party monster records LR-shifted bits and its contacts. It can
			// also record R-shifted bits below if the group pair matches.
			if (unit.IsBall) {
				if (other.IsPartyMonster) {
					foreach (ContactPoint2D item in coll.contacts) {
						CollisionOrTrigger(ContactToBit_(item, CollisionBits.LR));
						_contacts.Add(item);
					}
					CollisionSync_();
				}
			}

			PLObject.UnitGroups org = unit.UnitGroup;
			PLObject.UnitGroups tag = other.UnitGroup;
			// Only pairs of different groups among Party, Enemy and Stuff are recorded; Stray and
			// same-group contacts add nothing.
			if ((org == PLObject.UnitGroups.Party && tag == PLObject.UnitGroups.Enemy) ||
			    (org == PLObject.UnitGroups.Party && tag == PLObject.UnitGroups.Stuff) ||
			    (org == PLObject.UnitGroups.Enemy && tag == PLObject.UnitGroups.Party) ||
			    (org == PLObject.UnitGroups.Enemy && tag == PLObject.UnitGroups.Stuff) ||
			    (org == PLObject.UnitGroups.Stuff && tag == PLObject.UnitGroups.Party) ||
			    (org == PLObject.UnitGroups.Stuff && tag == PLObject.UnitGroups.Enemy)) {
				foreach (ContactPoint2D item in coll.contacts) {
					CollisionOrTrigger(ContactToBit_(item, CollisionBits.R));
					_contacts.Add(item);
				}
				CollisionSync_();
				return;
			}
		}
		#endregion
		
		#region サブクラス.
		/// <summary>
		/// One queued change to a Rigidbody2D, built by the static factories and applied by Exec.
		/// </summary>
		public class PhysicsCommand
		{
			private enum TypeIds
			{
				None = 0,
				AddForce,
				MulVelocity,
				LinerDrag,
				GravityScale,
			};
			private TypeIds _typeId;
			private Rigidbody2D _rigidbody;
			private Vector2 _forceVec = Vector2.zero;
			private Vector2 _forcePos = Vector2.zero;
			private ForceMode2D _forceMode = ForceMode2D.Impulse;
			private float _fValue = 1;

			public void Exec() {
				switch (_typeId) {
				case TypeIds.AddForce:
					// A zero position means a plain AddForce, so AddForceAt with a position of
					// exactly (0, 0) also acts as AddForce.
					if (_forcePos == Vector2.zero) {
						_rigidbody.AddForce(_forceVec, _forceMode);
					}
					else {
						_rigidbody.AddForceAtPosition(_forceVec, _forcePos, _forceMode);
					}
					break;
				case TypeIds.MulVelocity:
					// Only rates in [0, 1) are applied. Example: 0.5 halves the velocity, while 1
					// or 1.5 leave it unchanged.
					if (_fValue >= 0.0f && _fValue < 1.0f) {
						_rigidbody.velocity *= _fValue;
					}
					break;
				case TypeIds.LinerDrag:
					_rigidbody.drag = _fValue;
					break;
				case TypeIds.GravityScale:
					_rigidbody.gravityScale = _fValue;
					break;
				}
			}

			/// <summary>
			/// Logs the command's type and values; a None command logs nothing.
			/// </summary>
			public void Dump() {
				switch (_typeId) {
				case TypeIds.AddForce:
					GameHelper.Log(_typeId + " " + _forcePos + " " + _forceVec + " " + _forceMode);
					break;
				case TypeIds.MulVelocity:
					GameHelper.Log(_typeId + " " + _fValue);
					break;
				case TypeIds.LinerDrag:
					GameHelper.Log(_typeId + " " + _fValue);
					break;
				case TypeIds.GravityScale:
					GameHelper.Log(_typeId + " " + _fValue);
					break;
				}
			}

			public static PhysicsCommand AddForceAt(Rigidbody2D rigidbody, Vector2 vec, Vector2 pos, ForceMode2D mode = ForceMode2D.Impulse) {
				return new PhysicsCommand() {
					_typeId = TypeIds.AddForce,
					_rigidbody = rigidbody,
					_forceVec = vec,
					_forcePos = pos,
					_forceMode = mode,
				};
			}

			public static PhysicsCommand AddForce(Rigidbody2D rigidbody, Vector2 vec, ForceMode2D mode = ForceMode2D.Impulse) {
				return new PhysicsCommand() {
					_typeId = TypeIds.AddForce,
					_rigidbody = rigidbody,
					_forceVec = vec,
					_forcePos = Vector2.zero,
					_forceMode = mode,
				};
			}

			public static PhysicsCommand MulVelocity(Rigidbody2D rigidbody, float rate) {
				return new PhysicsCommand() {
					_typeId = TypeIds.MulVelocity,
					_rigidbody = rigidbody,
					_fValue = rate,
				};
			}

			public static PhysicsCommand LinerDrag(Rigidbody2D rigidbody, float linerDrag) {
				return new PhysicsCommand() {
					_typeId = TypeIds.LinerDrag,
					_rigidbody = rigidbody,
					_fValue = linerDrag,
				};
			}

			public static PhysicsCommand GravityScale(Rigidbody2D rigidbody, float gravityScale) {
				return new PhysicsCommand() {
					_typeId = TypeIds.GravityScale,
					_rigidbody = rigidbody,
					_fValue = gravityScale,
				};
			}
		}
		#endregion
	}
}

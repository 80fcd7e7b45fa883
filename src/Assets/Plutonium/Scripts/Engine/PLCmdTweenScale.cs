/*
 * A command that scales a named node over time. Each tick, once the base command allows it, the
 * code looks up the target node once and caches it. It then interpolates the selected local-scale
 * axes from _s0 to _s1, following _curve, over _lifeFrame frames counted at 60 per second. After
 * that it ticks the child commands. Rewind moves the elapsed time to match the base command's
 * position.
 */
using UnityEngine;

namespace Pluto.Engine
{
public class PLCmdTweenS : PLCmdBase
{
    [SerializeField]
    private string _attachNode = string.Empty;
    [SerializeField]
    private bool _computeX;
    [SerializeField]
    private bool _computeY;
    [SerializeField]
    private bool _computeZ;
    [SerializeField]
    private Vector3 _s0 = Vector3.one;
    [SerializeField]
    private Vector3 _s1 = Vector3.one;
    [SerializeField]
    private int _lifeFrame = 60;
    [SerializeField]
    private AnimationCurve _curve = new AnimationCurve();

    public PLCmdTweenS()
    {
    }

    public override string CommandName
    {
        get { return "tween scale"; }
    }

    public bool ComputeX
    {
        get { return _computeX; }
        set { _computeX = value; }
    }
    public bool ComputeY
    {
        get { return _computeY; }
        set { _computeY = value; }
    }
    public bool ComputeZ
    {
        get { return _computeZ; }
        set { _computeZ = value; }
    }

    public Vector3 S0
    {
        get { return _s0; }
        set { _s0 = value; }
    }
    public Vector3 S1
    {
        get { return _s1; }
        set { _s1 = value; }
    }
    public int LifeFrame
    {
        get { return _lifeFrame; }
        set { _lifeFrame = value; }
    }
    public AnimationCurve Curve
    {
        get { return _curve; }
        set { _curve = value; }
    }

    private GameObject _node;

    private float _lifetime;
    private float _worktime;

    protected override void Awake()
    {
        base.Awake();
        // Frames become seconds at a fixed 60 per second, so the default of 60 frames lasts one
        // second; a _lifeFrame of 0 gives a _lifetime of 0, so the tween branch is skipped because
        // _worktime < _lifetime fails.
        _lifetime = _lifeFrame / 60f;
    }

    protected override void Start()
    {
    }

    protected override void Update()
    {
    }

    public override bool Tick(float dt)
    {
        if (!base.Tick(dt))
        {
            return false;
        }

        PLObjUnit owner = OwnerUnit;

        // The lookup runs only until a node is found: first the owner's attached object, then an
        // object with that exact name among those GameHelper.CollectGameObjects gathers from this
        // game object.
        if (_node == null)
        {
            _node = owner.AttachedObject(_attachNode);
            if (_node == null)
            {
                GameObjects gos = GameHelper.CollectGameObjects(this.gameObject);
                _node = gos.Find(delegate(GameObject item) {
                    return item.name == _attachNode;
                });
            }
            if (_node == null)
            {
                GameHelper.Error("TweenS attachNode " + _attachNode + " not found.", owner.gameObject);
                // Falling back to this game object means the transform access below always has a
                // node to use.
                _node = this.gameObject;
            }
        }

        if (IsRunning && !IsWakeUp)
        {
            IsWakeUp = true;
        }

        Transform tr = _node.transform;
        if (IsWakeUp)
        {
            {
                if (_worktime < _lifetime)
                {
                    _worktime += dt;
                    if (_worktime > _lifetime)
                    {
                        // Clamping makes the last step land exactly on t = 1, so the curve's end
                        // value is applied and later ticks skip the branch; e.g. lifetime 1,
                        // worktime 0.98, dt 0.033 gives 1.013, which is clamped to 1.
                        _worktime = _lifetime;
                    }
                    float t = _worktime / _lifetime;

                    float lerpVal = _curve.Evaluate(t);

                    // Starting from the current scale leaves the axes that are not selected
                    // unchanged.
                    Vector3 scale = tr.localScale;
                    if (_computeX)
                    {
                        // Mathf.Lerp clamps its factor to 0..1, so curve values outside that range
                        // stop at _s0 or _s1.
                        scale.x = Mathf.Lerp(_s0.x, _s1.x, lerpVal);
                    }
                    if (_computeY)
                    {
                        scale.y = Mathf.Lerp(_s0.y, _s1.y, lerpVal);
                    }
                    if (_computeZ)
                    {
                        scale.z = Mathf.Lerp(_s0.z, _s1.z, lerpVal);
                    }
                    tr.localScale = scale;
                }
            }
        }

        TickChildren(dt);
        return true;
    }

    public override void Rewind(int frame, float rest = 0)
    {
        base.Rewind(frame, rest);
        // Elapsed time is restored from the base's _sumSeconds so the tween resumes at the point
        // matching the rewound frame.
        _worktime = _sumSeconds;
    }
}
}

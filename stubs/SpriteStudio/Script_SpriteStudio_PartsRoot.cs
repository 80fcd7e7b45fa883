// Stand-in for SpriteStudio's Script_SpriteStudio_PartsRoot, the root of one SpriteStudio animation. It keeps
// the play state: the frame advances with time in Update at FramePerSecond times RateSpeed, from FrameNoStart to
// FrameNoEnd, PlayTimes times (0: forever); then the play stops and FunctionPlayEnd is called (false destroys the
// object). AnimationStop stops the play where it is. The label names are held; without the animation's data the
// frames run over the whole range. Nothing is drawn.
using UnityEngine;

public class Script_SpriteStudio_PartsRoot : MonoBehaviour
{
    public int FramePerSecond = 60;
    public int FrameNoStart = 0;
    public int FrameNoEnd = 0;
    public int PlayTimes = 1;
    public float RateSpeed = 1.0f;
    /// <summary>The frame (from FrameNoStart) that a play starts at.</summary>
    public int FrameNoInitial = 0;
    public string NameLabelStart = string.Empty;
    public string NameLabelEnd = string.Empty;

    /// <summary>The materials the animation's parts are drawn with.</summary>
    public Material[] TableMaterial = new Material[0];

    public Library_SpriteStudio.FunctionCallBackPlayEnd FunctionPlayEnd = null;

    bool _playing;
    bool _paused;
    int _playedTimes;
    float _frame;

    /// <summary>How a play goes through its frames (NO_CHANGE: as set before).</summary>
    public enum PlayStyle
    {
        NO_CHANGE = -1,
    }

    /// <summary>The frame shown now.</summary>
    public int FrameNoNow { get { return (int)_frame; } }

    /// <summary>Plays from the start unless a script has already started (or paused) the play.</summary>
    void Start()
    {
        if (!_playing) AnimationPlay();
    }

    /// <summary>Starts the play from the first frame: a negative count of times keeps the current one.</summary>
    public bool AnimationPlay(int No = -1, int TimesPlay = -1)
    {
        if (TimesPlay >= 0) PlayTimes = TimesPlay;
        _frame = Mathf.Clamp(FrameNoStart + FrameNoInitial, FrameNoStart, Mathf.Max(FrameNoStart, FrameNoEnd));
        _playedTimes = 0;
        _playing = true;
        _paused = false;
        return true;
    }

    /// <summary>Starts the play at the frame given (within the animation's frames); a rate of 0 keeps the speed.
    /// The style and the labels' frame offsets are held by the data, which is not here.</summary>
    public bool AnimationPlay(int No, int TimesPlay, int FrameInitial, float RateTime = 0f, PlayStyle KindStylePlay = PlayStyle.NO_CHANGE,
        string LabelStart = "", int FrameOffsetStart = 0, string LabelEnd = "", int FrameOffsetEnd = 0)
    {
        AnimationPlay(No, TimesPlay);
        _frame = Mathf.Clamp(FrameInitial, FrameNoStart, FrameNoEnd);
        if (RateTime != 0f) RateSpeed = RateTime;
        return true;
    }

    /// <summary>Shows the frame now: nothing is drawn.</summary>
    public void AnimationFraming(bool FlagUpdate) { }

    /// <summary>Whether the animation is playing (paused or not), not yet at its end.</summary>
    public bool AnimationCheckPlay() { return _playing; }

    public void AnimationPause(bool FlagSwitch)
    {
        _paused = FlagSwitch;
    }

    /// <summary>Stops the play at the frame shown, without calling FunctionPlayEnd.</summary>
    public void AnimationStop()
    {
        _playing = false;
        _paused = false;
    }

    void Update()
    {
        if (!_playing || _paused) return;
        _frame += Time.deltaTime * FramePerSecond * RateSpeed;
        float length = FrameNoEnd - FrameNoStart + 1;
        while (_playing && _frame > FrameNoEnd)
        {
            ++_playedTimes;
            if (PlayTimes > 0 && _playedTimes >= PlayTimes)
            {
                _frame = FrameNoEnd;
                _playing = false;
                if (FunctionPlayEnd != null && !FunctionPlayEnd(gameObject)) Destroy(gameObject);
                return;
            }
            _frame -= length;
        }
    }
}

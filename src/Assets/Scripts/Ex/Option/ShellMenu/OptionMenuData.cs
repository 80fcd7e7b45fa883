/*
 * Holds the option menu state: the two volume sliders, the four notification toggles and a
 * server-loaded flag. It also offers shared helpers for the menu buttons. In Awake it seeds or
 * reloads the three offer and event flags from PlayerPrefs. Other components find it through the
 * name OptionMenuData, read and write its properties, and call SePlay, SetBtnClickAnime and
 * SetMaskDisp.
 */
using UnityEngine;

public class OptionMenuData : SceneBase
{

	#region Class
	public enum OPTION_SCENE_MODE
	{
		ToMain,						// メインシーンへ遷移
		Main,
		AfterMain,					// メインの後の各シーンのロード
	}
	#endregion
	
	#region public
	public GameObject		_maskLayer;				// タップを無効に出来る背景用GameObject
	
	//スライダーのフレーム位置のキー
	float _bgmvalue;
	float _sevalue;
	
	//通知のトグル位置のキー
	bool _stamina;
	bool _noffer;
	bool _aoffer;
	bool _event;
	
	#endregion
	
	
	#region variable
	bool				_serverLoaded	= true;
	#endregion
	
	#region property
	public bool ServerLoaded
	{
		set	{ _serverLoaded = value; }
		get	{ return _serverLoaded; }
	}
	
	public float BGMVolume
	{
		set { _bgmvalue = value; }
		get { return _bgmvalue; }
	}
		
	public float SEVolume
	{
		set { _sevalue = value; }
		get { return _sevalue; }
	}
		
	public bool StaminaFlag
	{
		set { _stamina = value; }
		get { return _stamina; }
	}
		
	public bool NOfferFlag
	{
		set { _noffer = value; }
		get { return _noffer; }
	}
	public bool AOfferFlag
	{
		set { _aoffer = value; }
		get { return _aoffer; }
	}
		
	public bool EventFlag
	{
		set { _event = value; }
		get { return _event; }
	}
	#endregion
	
	#region override
	protected override void Awake()
	{
		_serverLoaded = true;
		// The Init key marks the first run. If it is missing, SetKey writes 1 for all three flags.
		// Otherwise the saved ints are read back: 1 gives true, and any other value gives false.
		if (!PlayerPrefs.HasKey("Init"))
		{
			SetKey();
		}
		else
		{
			_noffer = PlayerPrefs.GetInt("noffer") == 1 ?	true : false;
			_aoffer = PlayerPrefs.GetInt("aoffer") == 1 ?	true : false;
			_event = PlayerPrefs.GetInt("event") == 1 ?		true : false;
		}
	}
	
	//初回作成時のInt値登録
	void SetKey()
	{
		PlayerPrefs.SetInt("Init", 1);
		PlayerPrefs.SetInt("noffer", 1);
		PlayerPrefs.SetInt("aoffer", 1);
		PlayerPrefs.SetInt("event", 1);
		
		//念のためbool値にも登録
		_noffer = true;
		_aoffer = true;
		_event = true;
		
		GameHelper.Log ("Pref保存");
	}

    protected override void Start()
    {
    }
	
	// スポットSE再生
	public void SePlay(string se)
	{
		// A null sound name is ignored, so a button with no _seName set plays nothing.
		if( se == null ) return;

		Director.SoundManager.Play(se,1f,1f);
	}
	#endregion
	
	#region static
	#endregion
	
	#region public
	public TweenScale SetBtnClickAnime(GameObject obj)
	{
		TweenScale tween = TweenScale.Begin(obj, 0.3f, Vector3.one);
		tween.from = new Vector3(0.9f, 0.9f, 1f);
		tween.method = UITweener.Method.BounceIn;
		// The mask is turned on here to block taps while the 0.3-second bounce from scale 0.9 to 1
		// plays. The caller must call SetMaskDisp(false) afterwards, or taps stay blocked.
		SetMaskDisp (true);
		return tween;
	}

	public void SetMaskDisp(bool flag)
	{
		_maskLayer.SetActive(flag);
	}
	#endregion
	
	#region private
	#endregion
}

/*
 * Controls the user menu's name-change page. It animates the page in and out through two
 * QuestAnimationControllers, fills the input with the player's current name, and swaps frame
 * animations as the input gains and loses focus. The decision button starts hidden in PageIn.
 * AnimationInputOut shows it only when the typed name is not empty and differs from the current
 * one. GetChangeName returns the typed text.
 */
using UnityEngine;

public class UserMenuChangeNamePage : MonoBehaviour {
	private const string INPUT_IN = "UserMenuFrameInputIn";
	private const string INPUT_LOOP = "UserMenuFrameInputLoop";
	private const string INPUT_OUT = "UserMenuFrameInputOut";
	
	private const string FRAME_IN = "UserMenuChangeFrameIn";
	private const string FRAME_LOOP = "UserMenuChangeFrameLoop";
	
	/* public Param  -------------------------------------------------- */
	public QuestAnimationController m_frameController;
	public QuestAnimationController m_buttonController;
	public GameObject m_decisionButton;
	public UIInput m_uiInput;
	
	/* private SerializeField Param  ---------------------------------- */
	private bool _InputFlg;
	
	
	/* accessor  ------------------------------------------------------ */
	public bool InputFlg { 
		get { return _InputFlg; } 
		set { _InputFlg = value; }
	}
	
	/* Unity Function  ------------------------------------------------ */
	void Start () {
	}
	void Update() {
	}
	
	/* public void  --------------------------------------------------- */
	
	/// <summary>
	/// ページインのアニメーション
	/// </summary>
	public void PageIn()
	{
		this.gameObject.SetActive(true);
		
		//確定ボタンを消す
		m_decisionButton.SetActive(false);
		
		//枠のアニメーション変える
		m_frameController._startAnimation = FRAME_IN;
		m_frameController.StartMainContent();
		m_buttonController.StartMainContent();
		
		//テキストのデフォルト設定
		m_uiInput.value = gv.Instance.My.Name;
		m_uiInput.defaultText = gv.Instance.My.Name;
	}
	
	/// <summary>
	/// ページアウトのアニメーション
	/// </summary>
	public void PageOut()
	{
		m_frameController.EndMainContent();
		m_buttonController.EndMainContent();
	}

	public void InputController()
	{
	}
	
	public string GetChangeName()
	{
		return m_uiInput.value;
	}
	
	/// <summary>
	/// Returns true when there is nothing to submit: either the field is empty or its text equals
	/// defaultText, which PageIn and SettingDefaultText set to the current name.
	/// </summary>
	public bool CheckNameChange()
	{
		if( m_uiInput.value == string.Empty )
		{
			return true;
		}
		return (m_uiInput.value == m_uiInput.defaultText);
	}
	
	/// <summary>
	/// True only when neither controller reports a tween in motion.
	/// </summary>
	public bool TweenMoveFlg()
	{
		if (!m_frameController.TweenMoveFlag && !m_buttonController.TweenMoveFlag) 
		{
			return true;
		}
		return false;
	}

	/// \brief	入力欄が選択された
	/// \param	none
	/// \return	none
	public void AnimationInputIn(){
		InputFlg = true;
		
		// Focus sets INPUT_IN as the frame's start animation and INPUT_LOOP as its loop animation;
		// AnimationInputOut puts back INPUT_OUT and FRAME_LOOP.
		m_frameController._startAnimation = INPUT_IN;
		m_frameController._loopAnimation  = INPUT_LOOP;
		m_frameController.StartMainContent();
	}

	/// \brief	入力欄が選択解除された
	/// \param	none
	/// \return	none
	public void AnimationInputOut(){
		InputFlg = false;
		
		m_frameController._startAnimation = INPUT_OUT;
		m_frameController._loopAnimation  = FRAME_LOOP;
		m_frameController.StartMainContent();
		
		if(CheckNameChange())
			m_decisionButton.SetActive(false);
		else
			m_decisionButton.SetActive(true);
	}
	
	public void SettingDefaultText()
	{
		m_uiInput.value         = gv.Instance.My.Name;
		m_uiInput.defaultText   = gv.Instance.My.Name;
	}
}

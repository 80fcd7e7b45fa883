/*
 * Back and home button handlers for the option menu. Each ...ClickAnim method plays the shared
 * bounce tween from OptionMenuData and adds the matching click method to the tween's finish event.
 * That click method plays the button's sound, removes the tap-blocking mask, and sets the scene
 * menu's root_id to Main or AfterMain.
 */
using UnityEngine;


namespace Pluto.Menu
{
	/// <summary>
	/// オプションメニューの戻るボタン
	/// </summary>
	public class OptionMenuHomeBtn : MonoBehaviour
	{

		[SerializeField] string _seName;			// ボタンをクリックしたときの効果音名前
		OptionMenuData _optionmenuData;

		#region MonoBehaviour
		
		// Use this for initialization
		void Start ()
		{
			_optionmenuData = GameObject.Find("OptionMenuData").GetComponent<OptionMenuData>();
		}
		//フレード用
		public void HomeBtnClickAnim()
		{
			// SetBtnClickAnime also turns the mask on, and HomeBtnClick is the step that turns it
			// off again.
			TweenScale tween = _optionmenuData.SetBtnClickAnime (gameObject);
			tween.ResetToBeginning();
			tween.PlayForward();
			// The click logic runs only after the tween finishes, so the scene change waits for
			// the animation.
			EventDelegate.Add(tween.onFinished, HomeBtnClick);
		}
		//クリック時、ロードを開始する
		public void HomeBtnClick()
		{
			_optionmenuData.SePlay(_seName);
			_optionmenuData.SetMaskDisp (false);
			SceneOptionMenu sceneMenu = GameObject.Find("OptionMenu").GetComponent<SceneOptionMenu>();
			// Home sets AfterMain, while BackBtnClick sets Main. That value is the only difference
			// between the two handlers.
			sceneMenu.root_id = (int)OptionMenuData.OPTION_SCENE_MODE.AfterMain;
		}
		
		//キャンセルアニメーション
		public void BackBtnClickAnim()
		{
			TweenScale tween = _optionmenuData.SetBtnClickAnime (gameObject);
			tween.ResetToBeginning();
			tween.PlayForward();
			EventDelegate.Add(tween.onFinished, BackBtnClick);
			
		}
		public void BackBtnClick()
		{
			_optionmenuData.SePlay(_seName);
			_optionmenuData.SetMaskDisp (false);
			SceneOptionMenu sceneMenu = GameObject.Find("OptionMenu").GetComponent<SceneOptionMenu>();
			sceneMenu.root_id = (int)OptionMenuData.OPTION_SCENE_MODE.Main;
		}
		#endregion
	}		
}

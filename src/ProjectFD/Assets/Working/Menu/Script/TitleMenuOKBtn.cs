/*
 * OK button of the transfer panel. A click plays the press tween supplied by TitleMenuData. When
 * the tween finishes, both input values are copied into TitleMenuData. The takeover request is
 * sent if both are non-empty, and the WarningNoInput child is shown if either is empty.
 */
using UnityEngine;

using Pluto.Menu;

namespace Pluto.Menu
{
public class TitleMenuOKBtn : MonoBehaviour {

    UIInput pw1;
    UIInput pw2;
    TitleMenuData _titleMenuData;

    [SerializeField]
    string _seName;

    // Use this for initialization
    void Start () 
	{
        // TitleMenuData is looked up in Start, so clicks before Start has run would find it unset.
        _titleMenuData = GameObject.Find("TitleMenuData").GetComponent<TitleMenuData>();
	}

	// Update is called once per frame
	void Update () 
	{
	
	}
	//ボタンクリック
	public void BtnClickAnim()
	{
        //各コンポーネントを取得（ポジション、ローテーション、スケールのいずれか）
		TweenScale tw = _titleMenuData.SetBtnClickAnime(this.gameObject);

		tw.ResetToBeginning();
		tw.PlayForward();
		//アニメーション終了後にOK処理を行う
		EventDelegate.Add(tw.onFinished, OnOKBtnClick);
	}

	public void OnOKBtnClick()
	{
		_titleMenuData.SePlay(_seName);

		//マスク無効
		_titleMenuData.SetMaskDisp(false);

        // The inputs are looked up again on each click instead of being cached.
        GameObject obj = GameObject.Find("TransConfirmInput").gameObject;
		pw1 = obj.transform.Find("InputPW1").GetComponent<UIInput>();
        pw2 = obj.transform.Find("InputPW2").GetComponent<UIInput>();



   



        //データ引継ぎへ進む
        _titleMenuData.TakeOverID = pw1.value;
        // Both values are stored before they are checked, so TitleMenuData holds them even when
        // the warning is shown.
        _titleMenuData.TakeOverPass = pw2.value;

        // Both fields need at least one character. An ID of "a" with an empty password shows the
        // warning instead of sending.
        if (1 <= pw1.value.Length && 1 <= pw2.value.Length)
        {
            _titleMenuData.OnServerInputTakeover_();
        }
        else
        {
            SceneTitleMenu _titleMenu = GameObject.Find("TitleMenu").GetComponent<SceneTitleMenu>();
            _titleMenu.WarningDisp(true, "WarningNoInput", string.Empty);
        }
	}


}
}

/*
 * Used on each password field, where InputID 0 is the first field and any other value is the
 * second. On focus it raises the TransferPlate to a height for that field and hides the field's
 * placeholder. On losing focus, or while the Android back key is held, it lowers the plate and
 * shows the placeholder only if the field is empty. OnSelect is the selection message the UI
 * sends, and the back key is checked every frame from Update.
 */
using UnityEngine;

using Pluto.Menu;

namespace Pluto.Menu
{
public class TitleMenuInputChange : MonoBehaviour {

	//タイトルメニュー制御クラス
	TitleMenuPosition _titleMenuPosition;

	//フォーカス設定
	public int InputID;

	GameObject txt1;
	GameObject txt2;

	UIInput pw1;
	UIInput pw2;
	void Awake()
	{
		// TransferPlate, the placeholders and both inputs are found by name, so they must be
		// active when Awake runs.
		_titleMenuPosition = GameObject.Find("TransferPlate").GetComponent<TitleMenuPosition>();

		txt1 = GameObject.Find("PW1DefaultTextFont").gameObject;
		txt2 = GameObject.Find("PW2DefaultTextFont").gameObject;

		pw1= GameObject.Find("InputPW1").GetComponent<UIInput>();
        pw2 = GameObject.Find("InputPW2").GetComponent<UIInput>();
	}



	void Start ()
	{
	
	}

	void Update ()
	{
        OnExitInputAndroid();
    }


    //Android端末の戻るキーで入力を抜ける
    public void OnExitInputAndroid()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // GetKey stays true on every frame the key is held, so this whole block repeats until
            // it is released.
            if (Input.GetKey(KeyCode.Escape))
            {
                TouchScreenKeyboard.hideInput = true;
                _titleMenuPosition.MoveDown();

                if (InputID == 0)
                {
                    // A null value counts as empty. One or more characters hide the placeholder,
                    // and an empty field shows it again.
                    if (pw1.value != null && 1 <= pw1.value.Length)
                    {
                        txt1.SetActive(false);
                    }
                    else
                    {
                        txt1.SetActive(true);
                    }
                }
                else
                {
                    if (pw2.value != null && 1 <= pw2.value.Length)
                    {
                        txt2.SetActive(false);
                    }
                    else
                    {
                        txt2.SetActive(true);
                    }
                }
            }
        }
    }
	//フォーカス時の処理
	void OnSelect(bool isSelected)
	{
		//フォーカス時の処理
		if (isSelected)
		{
			//各項目に動きを載せる
			if (InputID == 0)
			{
				// The first field raises the plate to y 250 and the second to y 400. Both also
				// hide the OK and Cancel buttons.
				_titleMenuPosition.MoveUp_U();
				txt1.SetActive(false);
			}
			else
			{
				_titleMenuPosition.MoveUp_D();
				txt2.SetActive(false);
			}
		}
		//非フォーカス時の処理
		if (!isSelected)
		{

			_titleMenuPosition.MoveDown();


			if (InputID == 0)
			{
                if (pw1.value != null && 1 <= pw1.value.Length)
                {
                    txt1.SetActive(false);
                }
                else
                {
                    txt1.SetActive(true);
                }
			}
			else
			{
                if (pw2.value != null  && 1 <= pw2.value.Length)
                {
                    txt2.SetActive(false);
                }
                else
                {
                    txt2.SetActive(true);
                }
			}		
		}
	}

}
}

/*
 * Shows the two placeholder labels of the friend search box only while the box is empty and not
 * focused. FriendMenuData's SearchTxtUpdateFlag asks this component to clear the text. Each frame
 * it also checks the Android Escape key, which hides the keyboard.
 */
using UnityEngine;

namespace Pluto.Menu
{
	public class FriendMenuInputChange : MonoBehaviour
	{
		// 入力UIコンポーネント
		private UIInput input;
		private GameObject txt1;
		private GameObject txt2;
		// FriendMenuDataクラス
		private FriendMenuData _friendmenuData;
		
		private void Start()
		{
			// 取得
			_friendmenuData = GameObject.Find ("FriendMenuData").GetComponent<FriendMenuData>();
			input = GetComponent<UIInput>();
			txt1 = GameObject.Find("DefaultText1Font").gameObject;
			txt2 = GameObject.Find("DefaultText2Font").gameObject;
			txt1.SetActive(true);
			txt2.SetActive(true);
		}
		
		private void Update()
		{
			if(_friendmenuData.SearchTxtUpdateFlag)
			{//検索文字をクリアにする。
				// Clearing the flag first means one request empties the box once.
				_friendmenuData.SearchTxtUpdateFlag = false;
				//InputTextクリア
				input.value = string.Empty;
				txt1.SetActive(true);
				txt2.SetActive(true);
			}
			
			OnExitInputAndroid();
		}
		
		// Android端末のキーボード隠すときのイベント付け足し
		public void OnExitInputAndroid()
		{
			// Input.GetKey is true on every frame the key is held, so this block runs repeatedly
			// until the key is released.
			if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape))
			{
				TouchScreenKeyboard.hideInput = true;
				if(input.value != null && 1 <= input.value.Length)
				{//入力あり
					txt1.SetActive(false);
					txt2.SetActive(false);
				}
				else
				{
					txt1.SetActive(true);
					txt2.SetActive(true);
				}
			}
		}
		//インプットテキストフォーカス
		private void OnSelect(bool isSelected)
		{
			// NGUI sends OnSelect when focus changes: gaining focus hides the placeholders, and
			// losing focus brings them back only if the box is empty.
			if(isSelected)
			{
				txt1.SetActive(false);
				txt2.SetActive(false);
			}
			
			if(!isSelected)
			{
				if(input.value != null && 1 <= input.value.Length)
				{//入力あり
					txt1.SetActive(false);
					txt2.SetActive(false);
				}
				else
				{
					txt1.SetActive(true);
					txt2.SetActive(true);
				}
			}
		}
	}
}

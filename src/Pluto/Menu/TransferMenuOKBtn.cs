/*
 * Plays a press animation on the button and, once the scale tween ends, hands the two password
 * inputs under TransBefore to TransferMenuData and calls OnServerTakeOver_. Start caches
 * TransferMenuData, so BtnClickAnim depends on Start having run.
 */
using UnityEngine;

namespace Pluto.Menu
{
	public class TransferMenuOKBtn : MonoBehaviour {
	
		// Use this for initialization
		void Start () {
			_transfermenuData = GameObject.Find("TransferMenuData").GetComponent<TransferMenuData>();
		}

		/* ボタン押したらアニメーションした後ホームへ */
		public void BtnClickAnim()
		{
			// Rewinding before PlayForward replays the tween from its start on every press, and
			// HomeBtnClick runs from onFinished rather than directly.
			TweenScale ts = _transfermenuData.SetBtnClickAnime(gameObject);
			ts.ResetToBeginning();
			ts.PlayForward();
			EventDelegate.Add( ts.onFinished, HomeBtnClick );
		}

		/* ボタンを押した時の処理 */
		public void HomeBtnClick()
		{
			_transfermenuData.SetMaskDisp(false);
			_transfermenuData.SePlay(_seName);
			GameObject go = GameObject.Find("TransBefore").gameObject;
			pw1 = go.transform.Find("InputPW1").GetComponent<UIInput>();
			pw2 = go.transform.Find("InputPW2").GetComponent<UIInput>();
			_transfermenuData = GameObject.Find("TransferMenuData").GetComponent<TransferMenuData>();
			_transfermenuData.TakeOverPass=pw1.value;
			_transfermenuData.TakeOverPass1=pw1.value;
			_transfermenuData.TakeOverPass2=pw2.value;
			_transfermenuData.OnServerTakeOver_ ();
		}

		// Update is called once per frame
		void Update () {
	
		}
	
		private UIInput pw1;
		private UIInput pw2;
		/* 引き継ぎ情報 */
		private TransferMenuData _transfermenuData;
		[SerializeField]private string _seName;
	}
}

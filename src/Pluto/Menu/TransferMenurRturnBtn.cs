/*
 * Plays the shared press tween on the button and, when it ends, hides the mask, plays the sound
 * and sets the root_id of the SceneTransferMenu on TransferMenu to TRANSFER_MENU. Start must cache
 * TransferMenuData before any press.
 */
using UnityEngine;
using Dalledex.Menu;

namespace Pluto.Menu
{
	public class TransferMenuReturnBtn : MonoBehaviour {
	
		// Use this for initialization
		void Start () {
			_transferData = GameObject.Find("TransferMenuData").GetComponent<TransferMenuData>();
		}

		/* ボタン押したらアニメーションした後ホームへ */
		public void BtnClickAnim()
		{
			TweenScale ts = _transferData.SetBtnClickAnime(gameObject);
			ts.ResetToBeginning();
			ts.PlayForward();
			EventDelegate.Add( ts.onFinished, HomeBtnClick );
		}

		/* ボタンを押した時の処理 */
		public void HomeBtnClick()
		{
			_transferData.SetMaskDisp(false);
			_transferData.SePlay(_seName);
			SceneTransferMenu sene = GameObject.Find("TransferMenu").GetComponent<SceneTransferMenu>();
			sene.root_id = (int)SceneTransferMenu.TransferMenu_ROOT_ID.TRANSFER_MENU;
		}
	
		/* 引き継ぎ情報 */
		private TransferMenuData _transferData;
		[SerializeField]private string _seName;
	}
}

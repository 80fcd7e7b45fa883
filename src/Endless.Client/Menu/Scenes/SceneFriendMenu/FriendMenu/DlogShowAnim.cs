/*
 * Plays a scale-in tween on a dialog each time its object becomes active, and hides the friend
 * menu's touch mask once the tween ends.
 */
using UnityEngine;
using Pluto;
using Pluto.Menu;

namespace Pluto.Menu
{
	/// <summary>
	/// ダイアログの表示アニメ物です
	/// </summary>
	public class DlogShowAnim : MonoBehaviour
	{
		//フリーモンスター情報のデータ
		FriendMenuData _friendmenuData = null;

		void Start()
		{

		}

		void OnEnable()
		{
			//このクラスアタッチオブジェクトがアクティブになったら発動
			_friendmenuData = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
			ShowAnim();
		}

		/// <summary>
		/// 表示アニメ時の処理(オブジェクトアクティブになった時に呼ばれます)
		/// </summary>
		public void ShowAnim()
		{
			TweenScale easeScale = _friendmenuData.SetBtnClickAnime(this.gameObject);
			easeScale.ResetToBeginning();
			easeScale.PlayForward();
			// Set replaces the tween's earlier finish callbacks, so enabling the dialog again does
			// not stack extra ShowDlog calls.
			EventDelegate.Set(easeScale.onFinished, ShowDlog);
		}

		/// <summary>
		/// 表示アニメ終了後に処理
		/// </summary>
		public void ShowDlog()
		{
			//マスク消す
			_friendmenuData.SetMaskDisp(false);
		}
	}
}

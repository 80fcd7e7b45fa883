/*
 * Return button of the transfer panel. A click plays the press tween. When that tween finishes,
 * the TransferPlate tween is replayed, and after it finishes, Title_MENU is written to the title
 * scene.
 */
using UnityEngine;

using Pluto.Menu;

namespace Pluto.Menu
{
    public class TitleMenuReturnBtn : MonoBehaviour
    {
		TitleMenuData _titleMenuData;

		[SerializeField] string _seName;

        // Use this for initialization
        void Start ()
        {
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
			//アニメーション終了後にタイトルメニューへ戻る
			EventDelegate.Add(tw.onFinished, ReturnTitleMenuBtnClick);
		}

		//タイトルメニューへ戻るボタン
		public void ReturnTitleMenuBtnClick()
		{
			_titleMenuData.SetMaskDisp(false);

			_titleMenuData.SePlay(_seName);

			// Set replaces the plate tween's earlier finish handler, so HideDlogWindow becomes its
			// only callback.
			TweenScale tw = GameObject.Find("TransferPlate").GetComponent<TweenScale>();
			tw.ResetToBeginning();
			tw.PlayForward();
			EventDelegate.Set(tw.onFinished, HideDlogWindow);
		}


		public void HideDlogWindow()
		{
			SceneTitleMenu _titleMenu = GameObject.Find("TitleMenu").GetComponent<SceneTitleMenu>();
			// StateTitleTransfer_ reads this in its final phase. It hides the transfer panel and
			// swaps back to the title state.
			_titleMenu.RootId = (int)SceneTitleMenu.TitleMenu_ROOT_ID.Title_MENU;
		}



    }

}

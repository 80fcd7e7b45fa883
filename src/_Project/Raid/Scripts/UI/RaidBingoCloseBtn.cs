/*
 * Handles a close button on the bingo info window. A click plays a scale tween obtained from
 * RaidMenuData. When the tween finishes, it hides the mask, plays the configured sound and closes
 * the window through the controller of the loaded scene.
 */
using UnityEngine;

namespace Pluto.Raid
{
	using Pluto.Menu;

	public class RaidBingoCloseBtn : MonoBehaviour
	{
		RaidMenuData _raidmenuData;
		[SerializeField]
		private string _seName;

		void Start()
		{
			_raidmenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
		}

		void Update()
		{
		}

		public void BtnClickAnim()
		{
			TweenScale tween = _raidmenuData.SetBtnClickAnime(this.gameObject);
			tween.ResetToBeginning();
			tween.Play(true);
			// Add attaches CloseDetail to the tween's finish event, so the window closes only
			// after the animation.
			EventDelegate.Add(tween.onFinished, CloseDetail);
		}

		public void CloseDetail()
		{
			_raidmenuData.SetMaskDisp(false);
			_raidmenuData.SePlay(_seName);
			// The scene name picks the controller object and window path; HomeMenu uses the
			// "Scene" object and the "Other/" path. In any other scene, only the mask and sound
			// change.
			if (Application.loadedLevelName == "RaidMenu")
			{
				SceneRaidMenu sc = GameObject.Find("RaidMenu").GetComponent<SceneRaidMenu>();
				sc.WarningDisp(false, "BingoInfoWindow", string.Empty);
			}
			else if (Application.loadedLevelName == "QuestMenu")
			{
				QuestMenu sc = GameObject.Find("QuestMenu").GetComponent<QuestMenu>();
				sc.WarningDisp(false, "BingoInfoWindow", string.Empty);
			}
			else if (Application.loadedLevelName == "HomeMenu")
			{
				HomeMenu sc = GameObject.Find("Scene").GetComponent<HomeMenu>();
				sc.WarningDisp(false, "Other/BingoInfoWindow", string.Empty);
			}
		}
	}
}

/*
 * Each time this object is enabled, fetches RaidMenuData and plays its scale tween on this object.
 * When the tween finishes, it hides the mask.
 */
using UnityEngine;

namespace Pluto.Raid
{
	public class RaidDlogShowAnim : MonoBehaviour
	{
		RaidMenuData _raidmenuData;

		void Start()
		{
		}

		void Update()
		{
		}

		void OnEnable()
		{
			_raidmenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
			ShowAnim();
		}

		public void ShowAnim()
		{
			TweenScale tween = _raidmenuData.SetBtnClickAnime(this.gameObject);
			tween.ResetToBeginning();
			tween.Play(true);
			// Set replaces any earlier finish handlers, so repeated enables leave exactly one
			// ShowDlog attached.
			EventDelegate.Set(tween.onFinished, ShowDlog);
		}

		public void ShowDlog()
		{
			_raidmenuData.SetMaskDisp(false);
		}
	}
}

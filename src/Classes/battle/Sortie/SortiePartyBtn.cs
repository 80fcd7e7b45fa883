/*
 * Party button that centers a UICenterOnChild on a target object. Start finds both objects by the
 * names set in the inspector. A tap plays the click tween and sound effect, then centers on the
 * target when the tween ends.
 */
namespace Pluto.Sortie {
	using Pluto;
	using UnityEngine;


	public class SortiePartyBtn : MonoBehaviour {
		public string targetCenterName;
		public string CenterName;

		private SortieData _sortieData;
		private bool _btnOn = false;
		private UICenterOnChild center;
		private GameObject targetCenter;


		[SerializeField]
		private string _seName;				// タップしたときになるSEの名前


		void Start () {
			_sortieData = GameObject.Find("SortieData").GetComponent<SortieData>();
			center = (UICenterOnChild)GameObject.Find(CenterName).GetComponent<UICenterOnChild>();
			targetCenter = GameObject.Find(targetCenterName);
		}
	
		public void CenterOn()
		{
			// The tap is accepted only when the center's parent x lies strictly within half the
			// screen width either side of zero. For example, with ScreenSize.x of 640 that means
			// -320 < x < 320; anything else ignores the tap.
			Vector3 pos = center.transform.parent.localPosition;	// イベント飛ばし用コライダーのポジションを取得

			// コライダーポジションが画面範囲内かチェック
			if(pos.x < Director.ScreenSize.x / 2 && pos.x > Director.ScreenSize.x / -2)
			{
				if(_btnOn)
				{
					return;
				}

				TweenScale btnScale = _sortieData.SetBtnClickAnime(this.gameObject);
				btnScale.ResetToBeginning();
				btnScale.PlayForward();

				EventDelegate.Add(btnScale.onFinished, this.CenterOnEnd);
				_sortieData.SePlay(_seName);
				_btnOn = true;
			}
		}
		private void CenterOnEnd()
		{
			if(!_btnOn)
			{
				return;
			}

			// The mask is hidden before centering starts.
			_sortieData.SetMaskDisp(false);
			center.CenterOn(targetCenter.transform);

			_btnOn = false;
		}
	}
}

/*
 * Close button for the web view window. It is moved to the right edge of the UI on its first
 * Update; a click plays a scale tween and, when the tween finishes, hides the window through
 * WindowAnimation.
 */
using UnityEngine;
using Pluto.Webview;

namespace Dalledex.Webview
{
	public class WebViewCloseBtn : MonoBehaviour
	{
		private bool		_repositionFlag = false;
		private Vector3		tmpPos;
		private WindowAnimation wa;
		BoxCollider boxCollider;
		
		private bool		_isTouch = false;
		
		private void Awake () {
			tmpPos = transform.localPosition;
			wa = GameObject.Find("WebViewWindow").GetComponent<WindowAnimation>();
			boxCollider = GetComponent<BoxCollider> ();
		}


		// Update is called once per frame
		private void Update () {
			if (!_repositionFlag) {
				_repositionFlag = true;
				SetPosition();
			}
		}
		
		private void SetPosition () {

			boxCollider.size = new Vector3 (60, 60, 0);
			
			UIRect rect = base.GetComponent<UIRect>();
			
			rect.SetRect (0, 0, 88, 50);
			// x is half the UI width less 55, for example 513 for a UI width of 1136; y and z keep
			// the values cached in Awake.
			this.gameObject.transform.localPosition = new Vector3((Director.UIWidth/2 - 55), tmpPos.y, tmpPos.z);

		}
		
		//アニメーションをさせる様になったので
		public void BtnClickAnim(){
			
			Transform target = this.transform.parent.Find ("WebViewContents");
			WebViewContets contents = target.GetComponent<WebViewContets>();
			// Clicks are ignored until the sibling WebViewContents reports it is initialised, and
			// while an earlier click's tween is still running.
			if(!contents.IsInited())
			{
				return;
			}
			if(_isTouch)
			{
				return;
			}
			_isTouch = true;
			TweenScale ts = wa.SetBtnClickAnime(this.gameObject);
			ts.ResetToBeginning();
			ts.PlayForward();
			EventDelegate.Add(ts.onFinished,BtnClick);
		}
		
		public void BtnClick () {
			
			wa.SetMaskDisp(false);
			_isTouch = false;
			wa.HideAnim(0.3f);
		}
	}
}

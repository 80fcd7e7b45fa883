/*
 * Scales the web view window with NGUI tweens. ShowAnim sets ShowWebViewFlag at once, while
 * HideAnim clears the flag and hides the mask only when its tween finishes. ShowAnim does not show
 * the mask.
 */
using UnityEngine;

namespace Pluto.Webview
{
	// WebViewのウィンドウの出し入れ (拡大・縮小のアニメーション)
	public class WindowAnimation : MonoBehaviour
	{
		// 出し入れの時間
		private const float AnimTime = 0.25f;

		// ウィンドウの後ろのマスク
		[SerializeField]
		private GameObject _mask;

		// 表示中か
		public bool ShowWebViewFlag { get; private set; }

		public void SetMaskDisp(bool disp)
		{
			if (_mask != null) {
				_mask.SetActive(disp);
			}
		}

		// 出す
		public void ShowAnim()
		{
			ShowWebViewFlag = true;
			transform.localScale = Vector3.zero;
			TweenScale tween = TweenScale.Begin(gameObject, AnimTime, Vector3.one);
			// TweenScale.Begin reuses the object's tween, so the OnHidden_ added by an earlier
			// HideAnim would otherwise run when this show finishes.
			EventDelegate.Remove(tween.onFinished, OnHidden_);
		}

		// delay秒後にしまう
		public void HideAnim(float delay)
		{
			TweenScale tween = TweenScale.Begin(gameObject, AnimTime, Vector3.zero);
			tween.delay = delay;
			tween.PlayForward();
			EventDelegate.Add(tween.onFinished, OnHidden_);
		}

		// ボタンを押したときのアニメーション (押されたボタンが少し縮む)
		public TweenScale SetBtnClickAnime(GameObject btn)
		{
			// Example: a button at scale 1 shrinks to 0.9 over 0.125 seconds.
			TweenScale tween = TweenScale.Begin(btn, AnimTime * 0.5f, btn.transform.localScale * 0.9f);
			tween.from = btn.transform.localScale;
			return tween;
		}

		private void OnHidden_()
		{
			ShowWebViewFlag = false;
			SetMaskDisp(false);
		}
	}
}

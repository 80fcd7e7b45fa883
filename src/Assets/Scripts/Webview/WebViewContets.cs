/*
 * Creates a native web view the first time this component is enabled. Each enable then reloads
 * WebURL and shows the view, while disabling only hides it. The view lives on its own GameObject
 * and is reused across enable cycles.
 */
using System;
using UnityEngine;

namespace Pluto.Webview
{
	// WebViewの中身: 表示されたときにネイティブのWebViewを作り、WebURLを開く
	public class WebViewContets : MonoBehaviour
	{
		// 開くURL
		[SerializeField]
		public string WebURL;

		// ネイティブのWebView (表示されるまではnull)
		private WebViewObject webViewObject;

		public WebViewObject NativeCode
		{
			get { return webViewObject; }
		}

		// ネイティブのWebViewを作ったか
		public bool IsInited()
		{
			return webViewObject != null;
		}

		private void OnEnable () {
			if (webViewObject == null) {
				webViewObject = (new GameObject ("WebViewObject")).AddComponent<WebViewObject> ();
				webViewObject.Init (Urls.GetInternalUrls (), (msg) => {
					// Messages from the page are only logged.
					GameHelper.Log ("WebView message " + msg);
				});
			}
			// Reloading on every enable brings the page back to WebURL even if the user had
			// navigated elsewhere.
			webViewObject.LoadURL (WebURL);
			webViewObject.SetVisibility (true);
		}

		// ひとつ前のページへ戻る
		public void getBack () {
			webViewObject.GoBack ();
		}

		private void OnDisable () {
			if (webViewObject != null) {
				webViewObject.SetVisibility (false);
			}
		}
	}
}

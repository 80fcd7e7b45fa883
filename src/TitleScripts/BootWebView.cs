/*
 * Shows one of three web pages (agreement, maintenance or app update) in a web view window. Show
 * maps the page to a URL, activates the web view object and opens the window, places the agree
 * toggle and button near the bottom of the screen with every button hidden, and starts a
 * coroutine. The coroutine waits for the native view and hides it while its loading mode is
 * negative. It reveals the agree controls once loading turns positive on the agreement page, and
 * deactivates the web view object after the window stops being shown. The agree handlers enable
 * the agree button and set AgreeClicked.
 */
using UnityEngine;

namespace Pluto.Menu
{
    public class BootWebView : MonoBehaviour
    {
        public enum WebPages
        {
            ///< 初回同意.
            Agreement,
            ///< メンテナンス画面.
            Maintenance,
            ///< アプリアップデート画面.
            AppUpdate,
        }


        [SerializeField]
        private GameObject _webViewObject;    ///< Use WebView.

        [SerializeField]
        private Webview.WebViewContets _webViewContens;    ///< WebViewコンテンツ情報.

        [SerializeField]
        private Webview.WindowAnimation _webViewWindow;    ///< WebViewウィンドウ.


        [SerializeField]
        private UIButton _buttonBack;    ///< 戻るボタン.

        [SerializeField]
        private UIButton _buttonExit;    ///< 閉じるボタン.


        [SerializeField]
        private UIToggle _toggleAgree;    ///< 同意するトグル.

        [SerializeField]
        private UIButton _buttonAgree;    ///< 同意するボタン.

        [SerializeField]
        private UILabel _labelAgree;    ///< 同意ラベル.


        /// <summary>
        ///  WebView初回同意をクリックしたか.
        /// </summary>
        public bool AgreeClicked
        {
            get;
            set;
        }


        /// <summary>
        ///  表示されているか.
        /// </summary>
        public bool IsVisible
        {
            // Follows the window's show flag, not the object's active state; the maintenance boot
            // state and the coroutine both poll it.
            get { return _webViewWindow.ShowWebViewFlag; }
        }


        /// <summary>
        ///  読み込みモード.
        /// </summary>
        public int LoadingMode
        {
            get
            {
                // Returns 0 while the native view does not exist yet; the coroutine hides the view
                // on negative values and counts positive values as loaded.
                var nativeCode = _webViewContens.NativeCode;
                if (nativeCode != null)
                {
                    return nativeCode.GetLoadingMode();
                }

                return 0;
            }
        }

        void Awake()
        {
            // The web view object starts inactive; only Show turns it on.
            _webViewObject.SetActive(false);
        }

        void Update()
        {
        }

        /// <summary>
        /// WebViewを表示します.
        /// </summary>
        /// <param name="page">開くページ</param>
        public void Show(WebPages page)
        {
            // The private overload returns false for a null or empty URL, in which case nothing is
            // positioned, hidden or started.
            if(Show(GenerateURL(page)))
            {
                Vector2 screenSize = new Vector2(Director.UIWidth * 0.5f, Director.UIHeight * 0.5f);

                // Positions are measured up from the bottom of the screen: with a UIHeight of 640,
                // screenSize.y is 320, so the toggle sits at y -290 and the button at y -294.
                _toggleAgree.transform.localPosition = new Vector3(-220.0f, -screenSize.y + 30, 0.0f);
                _buttonAgree.transform.localPosition = new Vector3(200.0f, -screenSize.y + 26, 0.0f);

                _buttonBack.gameObject.SetActive(false);
                _buttonExit.gameObject.SetActive(false);
                _toggleAgree.gameObject.SetActive(false);
                _buttonAgree.gameObject.SetActive(false);
                // The agree button starts disabled; only OnAgreeToggled enables it, based on the
                // toggle's value.
                _buttonAgree.isEnabled = false;

                StartCoroutine(CoroutineWebView_(page));
            }
        }

        private bool Show(string url = "")
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }

            _webViewContens.WebURL = url;
            _webViewObject.SetActive(true);
            _webViewWindow.SetMaskDisp(true);
            _webViewWindow.ShowAnim();//メンテナンスは強制的に開く

            return true;
        }

        private string GenerateURL(WebPages page)
        {
            switch (page)
            {
                case WebPages.Agreement:
                    return Urls.WebViewFirstAgreement;
                case WebPages.Maintenance:
                    return Urls.WebViewMaintenance;
                case WebPages.AppUpdate:
                    return Urls.WebViewUpdate;
                default:
                    // Any value outside the three pages throws, so neither Show nor Reload goes on
                    // for it.
                    throw new System.Exception(string.Format("Unknown WebPages {0}", page));
            }
        }

        /// <summary>
        /// 指定したページを読み込み直します.
        /// </summary>
        /// <returns>成功したか</returns>
        public bool Reload(WebPages page)
        {
            // Returns false until the native view exists; otherwise it loads the URL in place
            // without opening or moving the window.
            var nativeCode = _webViewContens.NativeCode;
            if (nativeCode == null)
            {
                return false;
            }

            string url = GenerateURL(page);
            nativeCode.LoadURL(url);

            return true;
        }

        public void OnAgreeToggled()
        {
            _buttonAgree.isEnabled = _toggleAgree.value;
            // Unchecking the toggle disables the button again and greys its label.
            _labelAgree.color = _toggleAgree.value ? Color.white : Color.gray;
        }

        public void OnAgreeClicked()
        {
            AgreeClicked = true;    // 同意したよ！

            // The button and toggle are locked so they take no further input, then the window
            // hides over 0.3 seconds.
            _buttonAgree.isEnabled = false;
            _toggleAgree.enabled = false;
            _webViewWindow.SetBtnClickAnime(_buttonAgree.gameObject);
            _webViewWindow.HideAnim(0.3f);
        }

        private System.Collections.IEnumerator CoroutineWebView_(WebPages page)
        {
            WebViewObject nativeCode = null;

            // NativeCode can still be null just after Show, so it is polled once per frame.
            while (nativeCode == null)
            {
                nativeCode = _webViewContens.NativeCode;
                yield return null;
            }

            int loading = 0;
            // A loading mode of zero keeps polling. A negative mode hides both the object and the
            // native view until the mode is no longer negative, then shows them one frame later. A
            // positive mode ends the loop.
            while (loading <= 0)
            {
                loading = nativeCode.GetLoadingMode();
                if (loading < 0)
                {
                    while (nativeCode.GetLoadingMode() < 0)
                    {
                        _webViewObject.SetActive(false);
                        nativeCode.SetVisibility(false);
                        yield return null;
                    }
                    yield return null;
                    _webViewObject.SetActive(true);
                    nativeCode.SetVisibility(true);
                }
                else if (loading > 0)
                {
                    if (page == WebPages.Agreement)
                    {
                        _toggleAgree.gameObject.SetActive(true);
                        _buttonAgree.gameObject.SetActive(true);
                    }
                }
                
                yield return null;
            }

            // The object is deactivated only after IsVisible turns false.
            while (IsVisible)
            {
                yield return null;
            }
            _webViewObject.SetActive(false);
        }

    }
}

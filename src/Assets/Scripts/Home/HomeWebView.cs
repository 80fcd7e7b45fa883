/*
 * Shows a web-content window on the home screen by setting the content URL, activating the root
 * object, turning on the mask and playing the window's show animation. Visibility is read from the
 * window's own flag. When the window is opened by page type, a coroutine polls that flag each
 * frame and deactivates the root once it reads false.
 */
using UnityEngine;
using System.Collections;
using Pluto.Model;
using Pluto.Webview;

public class HomeWebView : MonoBehaviour
{
	// 通常画面Objの参照
	[SerializeField] private GameObject normalViewObj;
	// 通常画面WebViewコンテンツの参照
	[SerializeField] private WebViewContets normalViewContens;
	// 通常画面WindowAnimationの参照
	[SerializeField] private WindowAnimation normalWindow;

	/// <summary>
	/// 種別
	/// </summary>
	public enum WebType
	{
		NOTICE = 0,		// お知らせ・画面リンク
		HINTS,			// プレイのヒント
		HELP,			// 遊び方
	}

	/// <summary>
	/// ゲーム・ウインドウを表示しているかどうか
	/// </summary>
	public bool webViewState
	{
		get
		{
			return this.normalWindow.ShowWebViewFlag;
		}
	}

	/// <summary>
	/// The root starts inactive, so the window appears only after a ShowWebView call.
	/// </summary>
	void Awake()
	{
		this.normalViewObj.SetActive(false);
	}

	void Update()
	{
	}

	/// <summary>
	/// ウインドウを表示するメソッド
	/// </summary>
	/// <param name="url">WebViewContents制御用URL</param>
	public void ShowWebView(string url = "")
	{
		// WebView制御URLの変更
		if (url != string.Empty)
		{
			// An empty url keeps whatever URL the contents already hold; otherwise the shared
			// query string is appended to the given one. This overload starts no watcher
			// coroutine, so nothing here deactivates the root afterwards.
			this.normalViewContens.WebURL = url + Urls.WebViewQueryString;
		}
		// オブジェクトのアクティベート
		this.normalViewObj.SetActive(true);
		// フェード表示
		this.normalWindow.SetMaskDisp(true);
		// ウインドウの表示
		this.normalWindow.ShowAnim();
	}

	/// <summary>
	/// ゲーム・ウインドウを表示する
	/// </summary>
	/// <param name="type">どのページを表示するか</param>
	public void ShowWebView(WebType type)
	{
		// WebView制御URLの変更
		this.normalViewContens.WebURL = GetWebURL(type);
		// オブジェクトのアクティベート
		this.normalViewObj.SetActive(true);
		// フェード表示
		this.normalWindow.SetMaskDisp(true);
		// ウインドウの表示
		this.normalWindow.ShowAnim();
		// WebViewを閉じたかどうかのコルーチン
		StartCoroutine(CoroutineCheckHideWeb());
	}

	/// <summary>
	/// WebViewに表示するURLを返却する。
	/// </summary>
	/// <param name="type">WebViewのタイプ</param>
	/// <returns></returns>
	public string GetWebURL(WebType type)
	{
		string url = string.Empty;
		// NOTICE, HELP and HINTS each map to a fixed URL; any other value falls to default and
		// returns an empty string.
		switch (type)
		{
		case WebType.NOTICE:	url = Urls.WebViewTop;		break;
		case WebType.HELP:		url = Urls.WebViewHelp;		break;
		case WebType.HINTS:		url = Urls.CustomerService;	break;
		default:																					break;
		}
		return url;
	}

	// WebViewが終了したかどうかのコルーチン
	private IEnumerator CoroutineCheckHideWeb()
	{
		// WebViewが表示されている場合はここで待つ
		while (this.webViewState)
		{
			// Checks once per frame until webViewState reads false.
			yield return null;
		}
		// WebViewが非表示になったらゲーム画面オブジェクトを非アクティベート
		this.normalViewObj.SetActive(false);
	}
}

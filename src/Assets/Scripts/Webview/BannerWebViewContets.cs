/*
 * Shows a web page in a native WebViewObject laid over part of the screen, and turns messages from
 * the page into page loads or scene changes. StartWebView starts openWebView. That coroutine
 * creates the view, installs the message callback, sets margins from the screen size and the
 * serialized size and offset, then loads and shows WebURL.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace Dalledex.Webview
{
	public  class BannerWebViewContets : MonoBehaviour
	{
		// URL入力部分
		[SerializeField]
		public string WebURL;

		/// <summary>
		/// Offset of the view from the screen centre in pixels. A positive _posX moves it right and
		/// a positive _posY moves it up; both are doubled on 4:3 screens.
		/// </summary>
		[SerializeField]
		public int _posX;
		
		[SerializeField]
		public int _posY;

		// 正式URLの指定部分
		private string Url;  

		// WebViewObject スクリプトの初期化
		private WebViewObject webViewObject;
		private bool isShowingWebView;

		// 参照するオブジェクト
		private BannerWebViewBG bg;

		// URLに合った部分削除処理後遷移するシーン名を入力する部分
		private string sceneName;

		// 画面サイズ(幅)
		[SerializeField]
		public int bg_width = 400;

		// 画面サイズ(高さ)
		[SerializeField]
		public int bg_height = 100;

		// 遷移時間
		private float waitTime = 0.1f;

		// クリックチェック用bool
		private bool isTouch = false;

		private void Awake () {
		}

		// Use this for initialization
		private void Start () {
		}
		
		// Update is called once per frame
		private void Update () {
		}
		
		public void StartWebView () {
			// 入力されたURLを正式版に代入
			Url = WebURL;

			StartCoroutine (openWebView ());
		}
		
		IEnumerator openWebView () {
			webViewObject = (new GameObject ("WebViewObject")).AddComponent<WebViewObject> ();
			webViewObject.Init (Urls.GetInternalUrls (), (msg) => {
				
				// Store, maintenance-type and help messages keep the view open and load a fixed
				// URL from Urls in place. Any other message is treated as a scene name followed by
				// an optional query.
				if (msg == "AppStore") {
					webViewObject.LoadURL(Urls.AppStore);
					
				} else if (msg == "GooglePlay") {
					webViewObject.LoadURL(Urls.GooglePlay);
					
				} else if (msg == "Maintenance" || msg == "ForceUpdate" || msg == "AutoInformation" || msg == "Information") {
					webViewObject.LoadURL(Urls.WebViewMaintenance);

				} else if (msg == "Help") {
					webViewObject.LoadURL(Urls.WebViewHelp);
					
				} else {
					// シーン名だけを処理する部分の事
					string[] sp = msg.Split ('?');
					// For a message such as "Gatsha?menuType=GatshaTop&gatshaType=premium",
					// sceneName becomes "Gatsha", and the text after '?' is split on '&' and then
					// on '=' below.
					sceneName = sp[0];
					
					GameHelper.Log ("WebView All Response  " + msg);
					GameHelper.Log ("WebView NextSceneName " + sceneName);

					// シーン遷移された後色々データを変化させられるように反応させる
					if(sp.Length > 1)
					{
						string[] sParams = sp[1].Split('&');

						int menuType   = 0;
						int gatshaType = 0;
						bool stageSceneFlag = false;

						foreach( string param in sParams )
						{
							string[] sd = param.Split('=');
							switch( sd[0] )
							{
							case "areaID":
								int areaId = int.Parse(sd[1]);
								// Area ids below 100 select normal quests, and 100 or above select
								// event quests; for example areaID=105 stores QuestType Event with
								// AreaId "105". int.Parse throws on non-numeric text.
								if( areaId < 100 )
								{
									// クエストシーン
									if( stageSceneFlag == false )
									{
										Director.GameData.MissionInfo.QuestMode = GameData.QuestModes.AreaSelect;
									}
									Director.GameData.MissionInfo.QuestType = GameData.QuestTypes.Normal;
									Director.GameData.MissionInfo.AreaId    = areaId.ToString();
								}
								else
								{
									// イベントシーン
									if( stageSceneFlag == false )
									{
										Director.GameData.MissionInfo.QuestMode = GameData.QuestModes.AreaSelect;
									}
									Director.GameData.MissionInfo.QuestType = GameData.QuestTypes.Event;
									Director.GameData.MissionInfo.AreaId    = areaId.ToString();
								}
								break;
							case "stageId":
								//ステージ１を指定した項目から１区切りの為を下処理場所に移す
								Director.GameData.MissionInfo.QuestMode = GameData.QuestModes.AreaSelect;
								Director.GameData.MissionInfo.StageId = sd[1];
								// Once a stageId has been seen, a later areaID in the same query
								// no longer writes QuestMode.
								stageSceneFlag = true;
								
								// 激ムズクエスト遷移用
								break;
							case "difficulty":
								Director.GameData.MissionInfo.Difficulty = long.Parse(sd[1]);
								
								// ショップ遷移用 ----------------------------
								break;
							case "menuType":
								switch (sd[1]) {
								case "GatshaTop":
									menuType = (int)GameData.MenuTypes.Gatsha;
									break;
								case "GemShop":
									menuType = (int)GameData.MenuTypes.GemShop;
									break;
								case "GearShop":
									menuType = (int)GameData.MenuTypes.GearShop;
									break;
								}
								break;
								// ガチャ遷移用 -------------------------------
							case "gatshaType":
								switch (sd[1]) {
								case "premium":
									gatshaType = (int)GameData.GatshaTypes.Premium;
									break;
								case "friend":
									gatshaType = (int)GameData.GatshaTypes.Friend;
									break;
								case "special":
									gatshaType = (int)GameData.GatshaTypes.Special;
									break;
								case "limit":
									gatshaType = (int)GameData.GatshaTypes.Limit;
									break;
								case "raid":
									gatshaType = (int)GameData.GatshaTypes.Raid;
									break;
								}
								break;
							}
						}
						
						// menuType and gatshaType stay 0 unless their values are recognised, and
						// they are passed on only when the target scene is Gatsha.
						if(sceneName == "Gatsha"){
							//上記で取得したローカル変数をシーン遷移前に入れ込む処理
							Director.GameData.SetTransitionInfo((GameData.MenuTypes)menuType,(GameData.GatshaTypes)gatshaType);
						}
					}
					
					// Every scene message schedules closeWebView, and the isTouch guard there lets
					// only the first one load a scene.
					Invoke ("closeWebView", waitTime);
				}
			}
			);
			
			float windowaspect = (float)Director.ScreenWidth / (float)Director.ScreenHeight;
			string dValue = string.Format ("{0:f4}", windowaspect);
			float factor = Director.ScreenHeight / (Director.ScreenWidth / ((float)Director.ScreenWidth / (float)Director.ScreenHeight * 2));
			int _pw;
			int _ph;
			int _px;
			int _py;
			
			// On a 2048x1536 screen (aspect "1.3333") with bg_width 400 and bg_height 100, _pw =
			// (2048-800)/2 = 624 and _ph = (1536-200)/2 = 668. On other screens the sizes and
			// offsets are used unscaled.
			if (factor == 2 && dValue == "1.3333") {
				_pw = (Director.ScreenWidth - (bg_width * 2)) / 2;
				_ph = (Director.ScreenHeight - (bg_height * 2)) / 2;
				
				_px = (_posX * 2);
				_py = (_posY * 2);
				
			} else {
				_pw = (Director.ScreenWidth - bg_width) / 2;
				_ph = (Director.ScreenHeight - bg_height) / 2;
				
				_px = _posX;
				_py = _posY;
			}
			
			// Margins are left, top, right, bottom. Adding _px to the left margin and subtracting
			// it from the right shifts the view right without changing its width; _py shifts it up
			// in the same way.
			webViewObject.SetMargins (_pw + (_px), _ph - (_py), _pw - (_px), _ph + (_py));
			
			webViewObject.LoadURL(Url);
			webViewObject.SetVisibility (true);
			isShowingWebView = true;
			yield return 1;
		}
		
		private void closeWebView () {
			if (isTouch == false) {
				isTouch = true;
				
				Application.LoadLevel(sceneName);
			}
		}

		public void getBack () {
			webViewObject.GoBack ();
		}
		
		public void hideWebView () {
			webViewObject.SetVisibility (false);
			isShowingWebView = false;
		}
		
		public void showWebView () {
			webViewObject.SetVisibility (true);
			isShowingWebView = true;
		}
	}
}

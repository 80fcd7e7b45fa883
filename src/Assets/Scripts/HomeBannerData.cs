/*
 * Holds one banner's data and sprite and routes a tap on it. SetData, called by the banner list,
 * stores the home scene and the banner entry and loads the sprite. OnClickBanner later reads the
 * stored URL and uses its prefix to choose an action: it prepares quest or gacha transition data
 * and asks the home scene to change scene, or it opens a web view or a browser.
 */
using UnityEngine;

public class HomeBannerData : MonoBehaviour
{
	[SerializeField] private UI2DSprite			bannerSprite;

	private Pluto.Menu.HomeMenu					mainScene;
	private HomeBanner.BannerUseData			bannerData = new HomeBanner.BannerUseData();

	private static string					SCENE_NAME_QUEST		= "QuestMenu";
	private static string					SCENE_NAME_CATSHA		= "Gatsha";
	private static string					PREFIX_UN_UNITY			= "UN_unity:";
	private static string					PREFIX_WEBVIEW			= "WV_";
	private static string					PREFIX_HT				= "HT_";
	public void SetData( Pluto.Menu.HomeMenu scene , HomeBanner.BannerUseData data ,  ResourceCache cache )
	{
		this.mainScene = scene;
		this.bannerData = data;
		
		// If the cache has no such sprite, the prefab's existing sprite and size are left as they
		// are.
		Sprite work = cache.GetResource( data.assetName, typeof(Sprite) ) as Sprite;
		
		if( work != null ) {
			bannerSprite.sprite2D = work;
			// The widget is sized to the sprite's pixel rect, so each banner image shows at its
			// own size.
			bannerSprite.width = (int)work.rect.size.x;
			bannerSprite.height = (int)work.rect.size.y;
			
			bannerSprite.transform.parent = this.transform;
			bannerSprite.transform.localPosition = Vector3.zero;
			bannerSprite.transform.localScale = Vector3.one;
			
		}
	}
	
	public void OnClickBanner()
	{
		// Taps are ignored unless the home menu's MainState is true.
		if( this.mainScene.MainState == false ) {
			return ;
		}

		//URL
		string url = this.bannerData.eventURL;
		
		if( url.StartsWith( PREFIX_UN_UNITY  ) ) {
			
			//UNITYシーン
			string unitUrl = url.Replace( PREFIX_UN_UNITY, string.Empty );
			if( unitUrl == SCENE_NAME_QUEST ) {
				//クエストシーンにジャンプ

				if ( bannerData.stageID == 0 ) {
					Director.GameData.MissionInfo.QuestMode = GameData.QuestModes.AreaSelect;
				} else {
					Director.GameData.MissionInfo.QuestMode = GameData.QuestModes.StageSelect;
				}

				// A difficulty of 0 is raised to 1 before it goes into the mission info.
				if( bannerData.difficulty == 0 ) {
					bannerData.difficulty = 1;
				}
				Director.GameData.MissionInfo.AreaId = bannerData.areaID.ToString();
				Director.GameData.MissionInfo.StageId = bannerData.stageID.ToString();
				Director.GameData.MissionInfo.Difficulty = bannerData.difficulty;
				// Areas below 100 count as normal quests and the rest as event quests; for
				// example, areaID 105 gives Event.
				if( bannerData.areaID < 100 ) {
					Director.GameData.MissionInfo.QuestType = GameData.QuestTypes.Normal;
				}else{
					Director.GameData.MissionInfo.QuestType = GameData.QuestTypes.Event;
				}
			}else if( unitUrl == SCENE_NAME_CATSHA ) {
				//ガチャシーンにジャンプ
				Director.GameData.SetTransitionInfo( (GameData.MenuTypes)bannerData.gachaMenuType, (GameData.GatshaTypes)bannerData.gachaType );			
			}
			// Reached for every UN_unity: link with the prefix removed, including scene names
			// other than the two handled above.
			mainScene.OnClickBannerScene( unitUrl );
		}else if( url.StartsWith( PREFIX_WEBVIEW ) ) {

			//webviewを表示します
			string webUrl = Urls.WebViewFromEventUrl(url);

			// Urls.WebViewFromEventUrl receives the whole URL, prefix included, and its result is
			// what the web view opens.
			mainScene.OnClickBannerWebView( webUrl );
		}else if( url.StartsWith( PREFIX_HT ) ) {
			
			string httpUrl = url.Replace( PREFIX_HT, string.Empty );

			mainScene.OnClickBannerBrowser( httpUrl );
		}

		// URLs with none of the three prefixes reach only this log line.
		GameHelper.Log( "/*********************** Touch Banner" );
	}
}

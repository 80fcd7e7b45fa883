/*
 * Builds a rotating strip of home-screen event banners. AddData turns each event record into a
 * BannerUseData entry, and BannerStart then creates one HomeBannerData per entry under the
 * centering grid and shows the window. While the home menu's MainState is true and there are at
 * least two banners, Update slides to the next banner every scrollTime seconds and wraps back to
 * the first. AddData must be called before BannerStart, because entries added later are never
 * turned into banners.
 */
using System.Collections.Generic;
using UnityEngine;
using Pluto.Menu;

public class HomeBanner : MonoBehaviour
{
	/// <summary>
	/// Per-banner values copied from an event: the link followed on tap, the sprite to show, and
	/// the quest or gacha target ids. Fields that the event type does not set stay 0 or null.
	/// </summary>
	public struct BannerUseData
	{
		public string				eventURL;
		public string				assetName;
		public int					areaID;
		public int					stageID;
		public int					difficulty;

		//gacha Scene Info
		public int					gachaMenuType;
		public int					gachaType;
	};

	[SerializeField]
	private HomeMenu mainScene;
	[SerializeField]
	private UIScrollView scrollView;
	[SerializeField]
	private GameObject bannerPref;
	[SerializeField]
	private UICenterOnChild uiSort;
	[SerializeField]
	private GameObject windowObj;
	[SerializeField]
	private float scrollTime = 1.0f;
	[SerializeField]
	private float scrollDistance = 150.0f;

	private List<HomeBannerData> bannerList = new List<HomeBannerData>();
	private System.Collections.Generic.List<BannerUseData> bannerData = new System.Collections.Generic.List<BannerUseData>();
	private bool bannerViewFlg;
	/// <summary>
	/// Index of the banner the next slide brings in. It starts at 1 because CreateBanner leaves
	/// banner 0 showing.
	/// </summary>
	private int thisNo = 1;
	private float timer;

	public System.Collections.Generic.List<BannerUseData> BannerDataList { get { return bannerData; } }

	void Awake()
	{
		windowObj.SetActive(false);
	}

	// Update is called once per frame
	void Update()
	{
		if ( bannerViewFlg == true && mainScene.MainState == true ) {

			// The timer is checked before it is advanced, so a slide happens on the first frame
			// after more than scrollTime has built up. With 3 banners, thisNo goes 1, 2, 0, 1.
			if ( this.timer > this.scrollTime ) {

				this.BannerSlide();
				this.thisNo = ( this.thisNo + 1 >= this.bannerList.Count ) ? 0 : this.thisNo + 1;
				this.timer = 0.0f;
			}
			this.timer += Director.DeltaTime;
		}
	}

	public void BannerStart( ResourceCache cache )
	{
		//データがなければここでやめ
		if (bannerData.Count == 0) {
			return;
		}
		
		//バナーデータ作成
		CreateBanner (cache);
		
		//バナーデータ表示操作
		windowObj.SetActive(true);
		
		//バナーデータ数が２以上ならチェンジを開始
		if( this.bannerList.Count > 1 ) {
			this.bannerViewFlg = true;
		}
	}

	void CreateBanner( ResourceCache cache )
	{
		for( int cnt=0; cnt < bannerData.Count; cnt++ ){
			
			GameObject banner = Instantiate( this.bannerPref ) as GameObject;
			
			banner.transform.parent = uiSort.transform;

			banner.transform.localScale = Vector3.one;
			banner.transform.localPosition = new Vector3( 0, 0, 0 );

			HomeBannerData bd = banner.GetComponent<HomeBannerData>();
			bd.SetData( mainScene, bannerData[cnt], cache );
			
			// Only the first banner starts active; BannerSlide activates the others in turn.
			if( cnt > 0 ) {
				
				bd.gameObject.SetActive( false );
			}
			this.bannerList.Add( bd );
		}
	}
	
	private void BannerSlide()
	{
		
		//中央表示位置を初期化
		this.scrollView.transform.localPosition = Vector3.zero;
		// Resetting the scroll view's position and clip offset returns the view to the origin, so
		// each slide starts from the same place.
		this.scrollView.panel.clipOffset = Vector2.zero;
		//前表示番号取得
		int oldNo = ( this.thisNo == 0 ) ? this.bannerList.Count-1 : this.thisNo-1;
		
		// The incoming banner is placed scrollDistance above the centre and the outgoing one at
		// the centre. Every other banner is hidden, so at most two are active before CenterOn
		// scrolls the incoming one to the middle.
		for( int i=0; i < bannerList.Count; i++ ) {
			
			//表示バナーの設定
			if( i == this.thisNo ) {
				
				this.bannerList[i].gameObject.SetActive( true );
				bannerList[i].transform.localPosition = new Vector3 ( 0f ,scrollDistance, 0 );
				
			}else if( i == oldNo ) {
				
				bannerList[i].transform.localPosition = Vector3.zero;
				
			}else{
				
				bannerList[i].gameObject.SetActive( false );
			}
		}
		
		//中央位置を変更
		uiSort.CenterOn( bannerList[thisNo].transform );
	}
	
	/// <summary>
	/// Copies the event's banner asset and URL, then reads target ids from the event's string
	/// fields according to its type. int.Parse throws if a needed field is not a whole number, and
	/// types not listed keep every id at 0.
	/// </summary>
	public void AddData( Pluto.Model.EventInfo info )
	{
		BannerUseData data = new BannerUseData();
		data.assetName = info.BannerAssetName;
		data.eventURL = info.EventURL;
		switch( info.Type ) {
		case gv.EventType.QuestAreaOpenOne:
		case gv.EventType.QuestAreaOpenTwo:
		case gv.EventType.QuestAreaOpenThree:
		case gv.EventType.QuestAreaOpenFour:
		case gv.EventType.QuestAreaOpenFive:
		case gv.EventType.QuestAreaOpenSix:
		case gv.EventType.QuestAreaOpenSeven:
			data.areaID = int.Parse(info.Object2);
			break;
		case gv.EventType.QuestOpen:
			data.areaID = int.Parse(info.Object1);
			data.stageID = int.Parse(info.Object5);		
			data.difficulty = int.Parse(info.Object6);		
			break;			
		case gv.EventType.GachaOpen:
			data.gachaMenuType = int.Parse(info.Object5);
			data.gachaType = int.Parse(info.Object6);
			break;
		}
		
		this.bannerData.Add(data);
	}
}

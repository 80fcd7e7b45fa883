/*
 * Drives the gacha screen's row of lower tab buttons and the campaign panel beneath them from the
 * shared GatshaData component found in Start. Nothing happens per frame until
 * GatshaData.UnderBtnUpdateFlag is raised. Update then clears the flag and does one full refresh.
 * UnderBtnSortPos lays out the tabs and shows or hides them, SetBtnIcon sets each tab's on/off
 * sprite through GetBtnName and its sale banner, an advert starts for the selected tab, and one
 * campaign panel is switched on and filled by the matching Set...GatshaBtnData method. Prices come
 * from the gacha infos held by GatshaData, with global Config values used when an info is missing
 * or its price is negative.
 */
using UnityEngine;
using System;
using Pluto.Model;

namespace Pluto.Gatsha
{
// -------------------------------------------
//
//  ガチャのUnderBtnInfoスクリプトクラス
//
// -------------------------------------------
public class GatshaUnderBtnInfo : MonoBehaviour {
    //プレミアム(チュートリアル〜)
    public GameObject _premiumBtn;    
    //友情
    public GameObject _friendBtn;
    //SP
    public GameObject _spBtn;
    //限定
    public GameObject _limitBtn;
	//挑む
	public GameObject _raidBtn;
	//ショップ
	public GameObject _shopBtn;
	
    /// <summary>
    /// Campaign panels shown under the tabs. After a refresh with Premium, Friend, Special, Raid or
    /// Limited selected, exactly one of the premium, friend, event and limited panels is active.
    /// The Special and Raid tabs share _eventCampaign.
    /// </summary>
    public GameObject _premiumCampaign;
    public GameObject _friendCampaign;
    public GameObject _eventCampaign;
    public GameObject _limitCampaign;
    /// <summary>
    /// _advertCampaign receives the advert for every selected tab except Shop, which uses
    /// _advertShopCampaign. Both objects need a GatshaAdvert component because Update fetches it on
    /// each refresh.
    /// </summary>
    public GameObject _advertCampaign;
    public GameObject _advertShopCampaign;

    /// <summary>
    /// Set once in Start and read by every other method. Update does no work while it is null.
    /// </summary>
    private GatshaData _gatshaData;

    /// <summary>
    /// _gemIconOfsX is the x shift applied per digit of a price label, and _gemIconPosX is the base
    /// x of the cost icon. For example, a three-digit ten-draw price gives -12 * (3 - 1) + -34.8 =
    /// -58.8.
    /// </summary>
    private float _gemIconOfsX    = -12.0f;
    private float _gemIconPosX    = -34.8f;

	// 「_underBtnPosX」…ボタン位置の初期値（左から右に配置）
	private float[] _underBtnPosX = new float[] { -397, -244.5f, -91, 62.5f, 216, 369.5f, 523 };

	// ===>20120605iOS追加ここから
	private string[] _btnOnSpriteName   = new string[] { "btn_gacha_premium_on", "btn_gacha_friend_on", "btn_gacha_special_on", "btn_gacha_limited_on", "btn_shop_on", "btn_gacha_raid_on" };
	/// <summary>
	/// GetBtnName indexes both sprite arrays by the integer value of GatshaData.UnderBtnIdType. The
	/// entry order here (premium, friend, special, limited, shop, raid) therefore has to line up
	/// with that enum's values. Any value of six or more would fall outside both arrays.
	/// </summary>
	private string[] _btnOffSpriteName  = new string[] { "btn_gacha_premium", "btn_gacha_friend", "btn_gacha_special", "btn_gacha_limited", "btn_shop", "btn_gacha_raid" };

    // ------------------------------------------------
    //
    // ゲーム起動直後の処理
    //
    // ------------------------------------------------
    void Start () {
        // Looks up the shared data object once, by its scene object name. Every later refresh
        // reads flags, gacha infos and ticket items through this reference.
        _gatshaData = GameObject.Find("GatshaData").GetComponent<GatshaData>();
    }
    
    // ------------------------------------------------
    // 毎フレーム、処理
    // ------------------------------------------------
    void Update () {
        // The refresh runs only after another component raises UnderBtnUpdateFlag, so the rebuild
        // below happens once per request rather than every frame.
        if( _gatshaData != null && _gatshaData.UnderBtnUpdateFlag == true )
		{
            // The flag is cleared before the rebuild starts. A request raised while the rebuild is
            // running therefore stays set and is handled on the next frame.
            _gatshaData.UnderBtnUpdateFlag = false;

			// Layout comes first, so tab visibility and slot positions are settled before sprites
			// and sale banners are applied to the tabs.
			UnderBtnSortPos();

			// UnderBtnアイコンの表示設定
			SetBtnIcon( _shopBtn,
						 GetBtnName(GatshaData.UnderBtnIdType.Shop) );
			
            // During the tutorial, the premium tab's sale banner is taken from the tutorial
            // premium info instead of the regular single-draw info.
            if (_gatshaData.TutorialFlag) {
    			SetBtnIcon( _premiumBtn,
    						 GetBtnName(GatshaData.UnderBtnIdType.Premium),
    						 _gatshaData.GatshaInfoPreTuOne );
            } else {
    			SetBtnIcon( _premiumBtn,
    						 GetBtnName(GatshaData.UnderBtnIdType.Premium),
    						 _gatshaData.GatshaInfoPreOne );
    		}
            // Each gacha tab's sale banner is driven by its single-draw info. A null info hides
            // the banner rather than failing.
            SetBtnIcon( _friendBtn, 
                         GetBtnName(GatshaData.UnderBtnIdType.Friend),
                         _gatshaData.GatshaInfoFriOne );
            SetBtnIcon( _spBtn, 
                         GetBtnName(GatshaData.UnderBtnIdType.Special),
                         _gatshaData.GatshaInfoSpOne );
            // The limited tab reads the ticket single-draw info. UnderBtnSortPos uses the same
            // object to decide whether this tab is placed and shown.
            SetBtnIcon( _limitBtn, 
                         GetBtnName(GatshaData.UnderBtnIdType.Limited),
                         _gatshaData.GatshaInfoLimTicOne );
			// The raid tab follows the same rule, using the raid single-draw info for its banner.
			SetBtnIcon( _raidBtn,
						 GetBtnName(GatshaData.UnderBtnIdType.Raid),
						 _gatshaData.GatshaInfoRaidOne );

			//広告部分設定
			if( _gatshaData.UnderBtnId == GatshaData.UnderBtnIdType.Shop )
			{
				// The shop advert passes ShopSef when it has text, and otherwise only the fallback
				// name. Each other tab does the same with the Movie of its single-draw info.
				if( !String.IsNullOrEmpty( _gatshaData.ShopSef ) )
				{
					_advertShopCampaign.GetComponent<GatshaAdvert>().SetAdvertStart(_gatshaData.GatshaBundle.GetCache(), 1, _gatshaData.ShopSef, "SEF_introduction_s");			
				}else{
					_advertShopCampaign.GetComponent<GatshaAdvert>().SetAdvertStart(_gatshaData.GatshaBundle.GetCache(), 1, "SEF_introduction_s");			
				}
			}else if( _gatshaData.UnderBtnId == GatshaData.UnderBtnIdType.Friend ){
				// Friend, Special, Raid and Limited differ only in which single-draw info supplies
				// the Movie and in the fallback name they pass.
				if( _gatshaData.GatshaInfoFriOne != null )
				{
					_advertCampaign.GetComponent<GatshaAdvert>().SetAdvertStart(_gatshaData.GatshaBundle.GetCache(), 1, _gatshaData.GatshaInfoFriOne.Movie, "SEF_introduction_f");			
				}else{
					_advertCampaign.GetComponent<GatshaAdvert>().SetAdvertStart(_gatshaData.GatshaBundle.GetCache(), 1, "SEF_introduction_f");			
				}
			}else if( _gatshaData.UnderBtnId == GatshaData.UnderBtnIdType.Special ){
				if( _gatshaData.GatshaInfoSpOne != null )
				{
					_advertCampaign.GetComponent<GatshaAdvert>().SetAdvertStart(_gatshaData.GatshaBundle.GetCache(), 1, _gatshaData.GatshaInfoSpOne.Movie, "SEF_introduction_e");			
				}else{
					_advertCampaign.GetComponent<GatshaAdvert>().SetAdvertStart(_gatshaData.GatshaBundle.GetCache(), 1, "SEF_introduction_e");			
				}
			}else if( _gatshaData.UnderBtnId == GatshaData.UnderBtnIdType.Raid ){
				if( _gatshaData.GatshaInfoRaidOne != null )
				{
					_advertCampaign.GetComponent<GatshaAdvert>().SetAdvertStart(_gatshaData.GatshaBundle.GetCache(), 1, _gatshaData.GatshaInfoRaidOne.Movie, "SEF_introduction_raid");			
				}else{
					_advertCampaign.GetComponent<GatshaAdvert>().SetAdvertStart(_gatshaData.GatshaBundle.GetCache(), 1, "SEF_introduction_raid");			
				}
			}else if( _gatshaData.UnderBtnId == GatshaData.UnderBtnIdType.Limited ){
				if( _gatshaData.GatshaInfoLimTicOne != null )
				{
					_advertCampaign.GetComponent<GatshaAdvert>().SetAdvertStart(_gatshaData.GatshaBundle.GetCache(), 1, _gatshaData.GatshaInfoLimTicOne.Movie, "SEF_introduction_l");			
				}else{
					_advertCampaign.GetComponent<GatshaAdvert>().SetAdvertStart(_gatshaData.GatshaBundle.GetCache(), 1, "SEF_introduction_l");			
				}
			}else{
				// Premium, and any UnderBtnId not matched above, starts the premium advert from
				// GatshaInfoPreOne.
				if( _gatshaData.GatshaInfoPreOne != null )
				{
					_advertCampaign.GetComponent<GatshaAdvert>().SetAdvertStart(_gatshaData.GatshaBundle.GetCache(), 1, _gatshaData.GatshaInfoPreOne.Movie, "SEF_introduction_p");			
				}else{
					_advertCampaign.GetComponent<GatshaAdvert>().SetAdvertStart(_gatshaData.GatshaBundle.GetCache(), 1, "SEF_introduction_p");			
				}
			}
			
            // キャンペーン毎の表示設定
            switch (_gatshaData.UnderBtnId) {
            // Each of these five cases switches exactly one of the four panels on. Shop has no
            // case, so selecting it leaves the panels as the previous refresh left them.
            case GatshaData.UnderBtnIdType.Premium:
                _premiumCampaign.SetActive( true );
                _friendCampaign.SetActive( false );
                _eventCampaign.SetActive( false );
                _limitCampaign.SetActive( false );

                // The tutorial branch fills only the single-draw header and the description.
                // SetPreGatshaBtnData is skipped, so the ten-draw header and the held-count label
                // keep their earlier contents.
                if (_gatshaData.TutorialGatshaFlag) {
                    UILabel useNumFont = _premiumCampaign.transform.FindChild("GatshaOnceHead/UseNumFont").gameObject.GetComponent<UILabel>();

                    // A fixed literal is written to the single-draw count. The gacha icon is then
                    // shown in place of the ticket icon.
                    useNumFont.text = "5";
					_premiumCampaign.transform.FindChild("GatshaOnceHead/TicketIcon").gameObject.SetActive(false);
					_premiumCampaign.transform.FindChild("GatshaOnceHead/GachaIcon").gameObject.SetActive(true);

                    UILabel gatshaExpFont = _premiumCampaign.transform.FindChild("GatshaExpFont").gameObject.GetComponent<UILabel>();
                    // The description is replaced only when the tutorial info exists; otherwise
                    // the label keeps its previous text.
                    if (_gatshaData.GatshaInfoPreTuOne != null) {
                        gatshaExpFont.text = Localized.Text(_gatshaData.GatshaInfoPreTuOne.Description);
                    }
                } else {
                    SetPreGatshaBtnData();
                }
                break;
            case GatshaData.UnderBtnIdType.Friend:
                _premiumCampaign.SetActive( false );
                _friendCampaign.SetActive( true );
                _eventCampaign.SetActive( false );
                _limitCampaign.SetActive( false );

                // Friend prices are filled before the description. The description stays unchanged
                // when GatshaInfoFriOne is null.
                SetFriendGatshaBtnData();
                UILabel gatshaExpFontF = _friendCampaign.transform.FindChild("GatshaExpFont").gameObject.GetComponent<UILabel>();
                if (_gatshaData.GatshaInfoFriOne != null) {
                    gatshaExpFontF.text = Localized.Text(_gatshaData.GatshaInfoFriOne.Description);
                }
                break;
            case GatshaData.UnderBtnIdType.Special:
                _premiumCampaign.SetActive( false );
                _friendCampaign.SetActive( false );
                _eventCampaign.SetActive( true );
                _limitCampaign.SetActive( false );

                // Special fills the shared event panel. SetEventGatshaBtnData branches on
                // UnderBtnId, so it shows special-ticket counts and prices here.
                UILabel gatshaExpFontE = _eventCampaign.transform.FindChild("GatshaExpFont").gameObject.GetComponent<UILabel>();
                if (_gatshaData.GatshaInfoSpOne != null) {
                    gatshaExpFontE.text = Localized.Text(_gatshaData.GatshaInfoSpOne.Description);
                }

                SetEventGatshaBtnData();
                break;
            // Raid reuses the event panel with raid text. The same SetEventGatshaBtnData call
            // switches to raid points, raid prices and the raid point sprite because UnderBtnId is
            // Raid.
            case GatshaData.UnderBtnIdType.Raid:
                _premiumCampaign.SetActive( false );
                _friendCampaign.SetActive( false );
                _eventCampaign.SetActive( true );
                _limitCampaign.SetActive( false );

                UILabel gatshaExpFontR = _eventCampaign.transform.FindChild("GatshaExpFont").gameObject.GetComponent<UILabel>();
                if (_gatshaData.GatshaInfoRaidOne != null) {
                    gatshaExpFontR.text = Localized.Text(_gatshaData.GatshaInfoRaidOne.Description);
                }

                SetEventGatshaBtnData();
                break;
            case GatshaData.UnderBtnIdType.Limited:
                _premiumCampaign.SetActive( false );
                _friendCampaign.SetActive( false );
                _eventCampaign.SetActive( false );
                _limitCampaign.SetActive( true );

                UILabel gatshaExpFontL = _limitCampaign.transform.FindChild("GatshaExpFont").gameObject.GetComponent<UILabel>();
                // The limited description comes from GatshaInfoLimOne. The prices filled by
                // SetLimitGatshaBtnData come from the ticket infos GatshaInfoLimTicOne and
                // GatshaInfoLimTicTen.
                if (_gatshaData.GatshaInfoLimOne != null) {
                    gatshaExpFontL.text = Localized.Text(_gatshaData.GatshaInfoLimOne.Description);
                }

                SetLimitGatshaBtnData();
                break;
            }//switch
        }
    }

	// 「UnderBtnSortPos」…ボタン位置をソート
	void UnderBtnSortPos()
	{
		// cnt is the next free slot in _underBtnPosX. Each tab that has an info takes the next
		// slot, in this fixed order: tutorial premium, limited, special, premium, raid, friend.
		// Tabs without an info leave no gap. For example, with only special and friend infos
		// outside the tutorial, special goes to -397 and friend to -244.5.
		int cnt = 0;
		
		if( _gatshaData.TutorialFlag ) {
			// In the tutorial, the premium tab is pinned to the first slot and shown. Only the x
			// coordinate changes; y and z keep their scene values.
			Vector3 scPos = _premiumBtn.transform.localPosition;
			scPos.x = _underBtnPosX[cnt];
			_premiumBtn.transform.localPosition = scPos;
			_premiumBtn.SetActive(true);

			cnt++;
		}
		if( _gatshaData.GatshaInfoLimTicOne != null ) {
			Vector3 scPos = _limitBtn.transform.localPosition;
			scPos.x = _underBtnPosX[cnt];
			_limitBtn.transform.localPosition = scPos;
			
			cnt++;
		}
		if( _gatshaData.GatshaInfoSpOne != null ) {
			Vector3 scPos = _spBtn.transform.localPosition;
			scPos.x = _underBtnPosX[cnt];
			_spBtn.transform.localPosition = scPos;

			cnt++;
		}
		// Premium is placed again here whenever GatshaInfoPreOne exists. In the tutorial this
		// moves it from slot 0 to the slot it reaches in this order and uses up a second slot.
		if( _gatshaData.GatshaInfoPreOne != null ) {
			Vector3 scPos = _premiumBtn.transform.localPosition;
			scPos.x = _underBtnPosX[cnt];
			_premiumBtn.transform.localPosition = scPos;
			
			cnt++;
		}
		if( _gatshaData.GatshaInfoRaidOne != null ) {
			Vector3 scPos = _raidBtn.transform.localPosition;
			scPos.x = _underBtnPosX[cnt];
			_raidBtn.transform.localPosition = scPos;
			
			cnt++;
		}
		if( _gatshaData.GatshaInfoFriOne != null ) {
			Vector3 scPos = _friendBtn.transform.localPosition;
			scPos.x = _underBtnPosX[cnt];
			_friendBtn.transform.localPosition = scPos;

			cnt++;
		}

		//チュートリアル以外でプレミアムガシャがNULLの場合は、このタイミングで非表示
		if( !_gatshaData.TutorialFlag ) {
			if( _gatshaData.GatshaInfoPreOne == null ){
				_premiumBtn.SetActive(false);
			}else{
				_premiumBtn.SetActive(true);
			}
		}
		
		//ガシャ情報が無いとき
		if( _gatshaData.GatshaInfoFriOne == null ) {
			_friendBtn.SetActive(false);
		}else{
			_friendBtn.SetActive(true);
		}
		if( _gatshaData.GatshaInfoSpOne == null ) {
			_spBtn.SetActive(false);
		}else{
			_spBtn.SetActive(true);
		}
		if( _gatshaData.GatshaInfoLimTicOne == null ) {
			_limitBtn.SetActive(false);
		}else{
			_limitBtn.SetActive(true);
		}
		if( _gatshaData.GatshaInfoRaidOne == null ) {
			_raidBtn.SetActive(false);
		}else{
			_raidBtn.SetActive(true);
		}

		//どのガシャ情報も無いとき
		if( cnt == 0 )
		{
			// When no tab received a slot, cnt is still 0, so the premium tab is placed in the
			// first slot and shown. This keeps the row from being empty.
			Vector3 scPos = _premiumBtn.transform.localPosition;
			scPos.x = _underBtnPosX[cnt];
			_premiumBtn.transform.localPosition = scPos;
			_premiumBtn.SetActive(true);
		}
	}

	// 「GetBtnName」…ボタンスプライト名を取得
	string GetBtnName(GatshaData.UnderBtnIdType sprId)
	{
		// The selected tab gets its on sprite and every other tab its off sprite. Calling this for
		// each tab after a selection change therefore moves the highlight to the new tab.
		if(_gatshaData.UnderBtnId == sprId) {
			return _btnOnSpriteName[(int)sprId];
		}
		else {
			return _btnOffSpriteName[(int)sprId];
		}
	}

    // ------------------------------------------------
    // ボタンアイコン初期設定
    // ------------------------------------------------
	void SetBtnIcon( GameObject icon, string spr_name, GachaInfo info ) {
        // Each of these child names must exist under the tab object, because .gameObject is read
        // directly from each FindChild result.
        GameObject BtnIcon = icon.transform.FindChild("BtnIcon").gameObject;
        GameObject EventPop = icon.transform.FindChild("EventPop").gameObject;
        GameObject EventTitle = icon.transform.FindChild("EventTitle").gameObject;
        GameObject BadgeBg = icon.transform.FindChild("BadgeBg").gameObject;
        GameObject BadgeFont = icon.transform.FindChild("BadgeFont").gameObject;
		
        // The sprite is set on the BtnIcon child, which is also where the optional UIButton is
        // looked for.
        UISprite btnIconInfo = BtnIcon.GetComponent<UISprite>();
        btnIconInfo.spriteName = spr_name;

		UIButton btnConf = BtnIcon.GetComponent<UIButton>();
		if(btnConf != null) {
			// The NGUI button's normal sprite is kept in step with the new sprite. This way the
			// button shows the new sprite, not an earlier one, when it returns to its normal
			// state.
			btnConf.normalSprite = btnIconInfo.spriteName;
		}
        
        // The sale banner appears only when an info exists and its SalePitch is not the literal
        // "0". The pitch text is passed through Localized.Text before display.
        if (info != null && info.SalePitch != "0") {
            // 表示する
            EventPop.SetActive(true);
            EventTitle.SetActive(true);
            UILabel titleLabel = EventTitle.GetComponent<UILabel>();
            titleLabel.text = Localized.Text(info.SalePitch);
        } else {
            EventPop.SetActive(false);
            EventTitle.SetActive(false);
        }
    }
	// ===>20120605iOS追加ここまで
    

    // ------------------------------------------------
    // ボタンアイコン初期設定
    // ------------------------------------------------
	void SetBtnIcon( GameObject icon, string spr_name ) {
        // The shop tab uses a child named ShopBtnIcon and has no sale banner, so this overload
        // only swaps the sprite.
        GameObject BtnIcon = icon.transform.FindChild("ShopBtnIcon").gameObject;
		
        UISprite btnIconInfo = BtnIcon.GetComponent<UISprite>();
        btnIconInfo.spriteName = spr_name;

		UIButton btnConf = BtnIcon.GetComponent<UIButton>();
		if(btnConf != null) {
			btnConf.normalSprite = btnIconInfo.spriteName;
		}
    }
    

    // ------------------------------------------------
    // プレミアムガシャボタン初期設定
    // ------------------------------------------------
    private void SetPreGatshaBtnData() {
        // 消費宝石数列挙
        UILabel useNumFont = _premiumCampaign.transform.FindChild("GatshaOnceHead/UseNumFont").gameObject.GetComponent<UILabel>();

        // 現在の所持数列挙
        UILabel countValueFont = _premiumCampaign.transform.FindChild("GatshaNowCount/CountValue").gameObject.GetComponent<UILabel>();
        // The held-count label shows the player's gem total, taken from the gv singleton's player
        // data.
        countValueFont.text = UniqueComponent<gv>.Instance.My.Gem.ToString();
                
        // Holding at least one premium ticket switches the single-draw header to ticket pricing
        // and the ticket icon. Otherwise gem pricing and the gacha icon are used.
        if (_gatshaData.GatshaTicketItem != null && 0 < _gatshaData.GatshaTicketItem.Count) {
            // チケットを持っていたら、チケット優先で表示
			if (_gatshaData.GatshaInfoPreTicOne != null) {
				// Every price here follows the same pattern. IsFirstPrice chooses FirstPrice over
				// Price, and a negative value is replaced by the matching Config default. For
				// example, FirstPrice -1 shows Config.PremiumGachaTicketFirstPrice.
				if (_gatshaData.GatshaInfoPreTicOne.IsFirstPrice) {
					useNumFont.text = _gatshaData.GatshaInfoPreTicOne.FirstPrice.ToString();
					if (_gatshaData.GatshaInfoPreTicOne.FirstPrice < 0) {
						useNumFont.text = UniqueComponent<gv>.Instance.Config.PremiumGachaTicketFirstPrice.ToString();
					}
				}else{
					useNumFont.text = _gatshaData.GatshaInfoPreTicOne.Price.ToString();
					if (_gatshaData.GatshaInfoPreTicOne.Price < 0) {
						useNumFont.text = UniqueComponent<gv>.Instance.Config.PremiumGachaTicketPrice.ToString();
					}
				}
			} else {
				useNumFont.text = UniqueComponent<gv>.Instance.Config.PremiumGachaTicketPrice.ToString();
			}
        
			_premiumCampaign.transform.FindChild("GatshaOnceHead/TicketIcon").gameObject.SetActive(true);
			_premiumCampaign.transform.FindChild("GatshaOnceHead/GachaIcon").gameObject.SetActive(false);
        } else {
            // Gem pricing without a ticket. A first-price info writes to the separate
            // GatshaOnceHeadFirst label, not to useNumFont.
            if (_gatshaData.GatshaInfoPreOne != null) {
				if (_gatshaData.GatshaInfoPreOne.IsFirstPrice) {
					UILabel useNumFontFirst = _premiumCampaign.transform.FindChild("GatshaOnceHeadFirst/UseNumFont").gameObject.GetComponent<UILabel>();
					// The first-price header shows the regular price and the first price in one
					// label, separated by six spaces. For example, Price 250 and FirstPrice 50
					// read "250      50". A negative FirstPrice replaces both numbers with the
					// Config pair.
					useNumFontFirst.text = _gatshaData.GatshaInfoPreOne.Price.ToString() + "      " + _gatshaData.GatshaInfoPreOne.FirstPrice.ToString();
					if (_gatshaData.GatshaInfoPreOne.FirstPrice < 0) {
						string tempF = UniqueComponent<gv>.Instance.Config.PremiumGachaGemFirstPrice.ToString();
						string tempP = UniqueComponent<gv>.Instance.Config.PremiumGachaGemPrice.ToString();
						useNumFontFirst.text = tempP + "      " + tempF;
					}
				}else{
					useNumFont.text = _gatshaData.GatshaInfoPreOne.Price.ToString();
					if (_gatshaData.GatshaInfoPreOne.Price < 0) {
						useNumFont.text = UniqueComponent<gv>.Instance.Config.PremiumGachaGemPrice.ToString();
					}
				}
                
            } else {
                // With no premium single-draw info, the plain header shows
                // Config.PremiumGachaGemPrice.
                useNumFont.text = UniqueComponent<gv>.Instance.Config.PremiumGachaGemPrice.ToString();
            }

			_premiumCampaign.transform.FindChild("GatshaOnceHead/TicketIcon").gameObject.SetActive(false);
			_premiumCampaign.transform.FindChild("GatshaOnceHead/GachaIcon").gameObject.SetActive(true);
        }
        
        // The ten-draw header is filled from GatshaInfoPreTen, and its Config fallbacks are
        // multiplied by ten. For example, a Config gem price of 300 would show 3000.
        useNumFont = _premiumCampaign.transform.FindChild("GatshaTenTimesHead/UseNumFont").gameObject.GetComponent<UILabel>();
        if (_gatshaData.GatshaInfoPreTen != null) {
			if (_gatshaData.GatshaInfoPreTen.IsFirstPrice) {
				UILabel useNumFontFirst = _premiumCampaign.transform.FindChild("GatshaTenTimesHeadFirst/UseNumFont").gameObject.GetComponent<UILabel>();
				useNumFontFirst.text = _gatshaData.GatshaInfoPreTen.Price.ToString() + "      " + _gatshaData.GatshaInfoPreTen.FirstPrice.ToString();
				if (_gatshaData.GatshaInfoPreTen.FirstPrice < 0) {
					useNumFontFirst.text = (UniqueComponent<gv>.Instance.Config.PremiumGachaGemPrice * 10).ToString() + "      " + (UniqueComponent<gv>.Instance.Config.PremiumGachaGemFirstPrice * 10).ToString();
				}
			}else{
				useNumFont.text = _gatshaData.GatshaInfoPreTen.Price.ToString();
				if (_gatshaData.GatshaInfoPreTen.Price < 0) {
					useNumFont.text = (UniqueComponent<gv>.Instance.Config.PremiumGachaGemPrice * 10).ToString();
				}
			}
        } else {
			useNumFont.text = (UniqueComponent<gv>.Instance.Config.PremiumGachaGemPrice * 10).ToString();
        }
        
        // Both draw buttons are switched on on every non-tutorial refresh of the premium panel.
        _premiumCampaign.transform.FindChild("GatshaOnceBtn").gameObject.SetActive(true);
        _premiumCampaign.transform.FindChild("GatshaTenTimesBtn").gameObject.SetActive(true);
        
        // The first-price single header is used only when no ticket is held and GatshaInfoPreOne
        // exists with IsFirstPrice set. This matches which label was filled above; the other
        // header is hidden.
        if ((_gatshaData.GatshaTicketItem != null && 0 < _gatshaData.GatshaTicketItem.Count) || _gatshaData.GatshaInfoPreOne == null || !_gatshaData.GatshaInfoPreOne.IsFirstPrice) {
            _premiumCampaign.transform.FindChild("GatshaOnceHead").gameObject.SetActive(true);
            _premiumCampaign.transform.FindChild("GatshaOnceHeadFirst").gameObject.SetActive(false);
        } else {
            _premiumCampaign.transform.FindChild("GatshaOnceHead").gameObject.SetActive(false);
            _premiumCampaign.transform.FindChild("GatshaOnceHeadFirst").gameObject.SetActive(true);
        }
        // The ten-draw header choice depends only on GatshaInfoPreTen. Tickets do not affect it,
        // because ten-draw prices are always shown in gems here.
        if (_gatshaData.GatshaInfoPreTen == null || !_gatshaData.GatshaInfoPreTen.IsFirstPrice) {
            _premiumCampaign.transform.FindChild("GatshaTenTimesHead").gameObject.SetActive(true);
            _premiumCampaign.transform.FindChild("GatshaTenTimesHeadFirst").gameObject.SetActive(false);
        } else {
            _premiumCampaign.transform.FindChild("GatshaTenTimesHead").gameObject.SetActive(false);
            _premiumCampaign.transform.FindChild("GatshaTenTimesHeadFirst").gameObject.SetActive(true);
        }
        
        // The description is replaced only when GatshaInfoPreOne exists; otherwise the label keeps
        // its previous text.
        UILabel gatshaExpFont = _premiumCampaign.transform.FindChild("GatshaExpFont").gameObject.GetComponent<UILabel>();
        if (_gatshaData.GatshaInfoPreOne != null) {
            gatshaExpFont.text = Localized.Text(_gatshaData.GatshaInfoPreOne.Description);
        }
    }
    
    // ------------------------------------------------
    // 友情ガシャボタン初期設定
    // ------------------------------------------------
    private void SetFriendGatshaBtnData() {
        GameObject iconPos;
        // The friend single-draw price uses FirstPrice when flagged and Price otherwise. It falls
        // back to the Config friend values when the info is missing or the number is negative.
        UILabel useNumFont = _friendCampaign.transform.FindChild("GatshaOnceHead/UseNumFont").gameObject.GetComponent<UILabel>();
        
        if (_gatshaData.GatshaInfoFriOne != null) {
			if (_gatshaData.GatshaInfoFriOne.IsFirstPrice) {
				useNumFont.text = _gatshaData.GatshaInfoFriOne.FirstPrice.ToString();
				if (_gatshaData.GatshaInfoFriOne.FirstPrice < 0) {
					useNumFont.text = UniqueComponent<gv>.Instance.Config.FriendGachaFirstPrice.ToString();
				}
			}else{
				useNumFont.text = _gatshaData.GatshaInfoFriOne.Price.ToString();
				if (_gatshaData.GatshaInfoFriOne.Price < 0) {
					useNumFont.text = UniqueComponent<gv>.Instance.Config.FriendGachaPrice.ToString();
				}
			}
        } else {
            useNumFont.text = UniqueComponent<gv>.Instance.Config.FriendGachaPrice.ToString();
        }
        
        // useNumFont is reused for the ten-draw header from here on. The held-count label shows
        // the player's friend points.
        useNumFont = _friendCampaign.transform.FindChild("GatshaTenTimesHead/UseNumFont").gameObject.GetComponent<UILabel>();
        GameObject ten = _friendCampaign.transform.FindChild("GatshaTenTimesBtn").gameObject;
        NumberSprite tenFont = ten.transform.FindChild("TenFont").gameObject.GetComponent<NumberSprite>();
        UILabel countValueFont = _friendCampaign.transform.FindChild("GatshaNowCount/CountValue").gameObject.GetComponent<UILabel>();
        countValueFont.text = UniqueComponent<gv>.Instance.My.FriendPoint.ToString();
        
        // The ten-draw fallbacks reuse the Config friend prices as they are, with no
        // multiplication by ten.
        if (_gatshaData.GatshaInfoFriTen != null) {
			if (_gatshaData.GatshaInfoFriTen.IsFirstPrice) {
				useNumFont.text = _gatshaData.GatshaInfoFriTen.FirstPrice.ToString();
				if (_gatshaData.GatshaInfoFriTen.FirstPrice < 0) {
					useNumFont.text = UniqueComponent<gv>.Instance.Config.FriendGachaFirstPrice.ToString();
				}
                // The friend icon moves further left for prices of four or more digits: 1000 or
                // more puts it at -60.8, anything lower at -55.8. The test reads the raw info
                // value, so a negative price that was replaced by Config is placed at -55.8.
                iconPos = _friendCampaign.transform.FindChild("GatshaTenTimesHead/FriendIcon").gameObject;
                Vector3 friendIconPos = iconPos.transform.localPosition;
                if (_gatshaData.GatshaInfoFriTen.FirstPrice >= 1000) {
                    friendIconPos.x = -60.8f;
                } else {
                    friendIconPos.x = -55.8f;
                }
                iconPos.transform.localPosition = friendIconPos;
			}else{
				useNumFont.text = _gatshaData.GatshaInfoFriTen.Price.ToString();
				if (_gatshaData.GatshaInfoFriTen.Price < 0) {
					useNumFont.text = UniqueComponent<gv>.Instance.Config.FriendGachaPrice.ToString();
				}
                iconPos = _friendCampaign.transform.FindChild("GatshaTenTimesHead/FriendIcon").gameObject;
                Vector3 friendIconPos = iconPos.transform.localPosition;
                if (_gatshaData.GatshaInfoFriTen.Price >= 1000) {
                    friendIconPos.x = -60.8f;
                } else {
                    friendIconPos.x = -55.8f;
                }
                iconPos.transform.localPosition = friendIconPos;
			}
            
            // The draw count is shown with the 回 suffix; for example, DrawCount 5 reads "5回".
            tenFont.text = _gatshaData.GatshaInfoFriTen.DrawCount.ToString() + "回";
            // With a DrawCount of 0 or 1, the once and ten-draw buttons and headers are swapped
            // for the single-button layout.
            if (_gatshaData.GatshaInfoFriTen.DrawCount < 2) {
                _friendCampaign.transform.FindChild("GatshaOnceBtn").gameObject.SetActive(false);
                _friendCampaign.transform.FindChild("GatshaTenTimesBtn").gameObject.SetActive(false);
                _friendCampaign.transform.FindChild("GatshaOnceSingleBtn").gameObject.SetActive(true);
                _friendCampaign.transform.FindChild("GatshaOnceHead").gameObject.SetActive(false);
                _friendCampaign.transform.FindChild("GatshaTenTimesHead").gameObject.SetActive(false);
                _friendCampaign.transform.FindChild("GatshaOnceSingleHead").gameObject.SetActive(true);
            }
        } else {
            // Without a ten-draw info, the button reads 1回 and the friend icon sits at -45.8.
            useNumFont.text = UniqueComponent<gv>.Instance.Config.FriendGachaPrice.ToString();
            tenFont.text = "1回";
            iconPos = _friendCampaign.transform.FindChild("GatshaTenTimesHead/FriendIcon").gameObject;
            Vector3 friendIconPos = iconPos.transform.localPosition;
            friendIconPos.x = -45.8f;
            iconPos.transform.localPosition = friendIconPos;
        }
    }

    // ------------------------------------------------
    // イベント・限定ガシャボタン初期設定
    // ------------------------------------------------
    private void SetEventGatshaBtnData() {
        UILabel useNumFont = _eventCampaign.transform.FindChild("GatshaTenTimesHead/UseNumFont").gameObject.GetComponent<UILabel>();
        
        // ボタンのアイコン表示数
        GameObject ten = _eventCampaign.transform.FindChild("GatshaTenTimesBtn").gameObject;
        NumberSprite tenFont = ten.transform.FindChild("TenFont").gameObject.GetComponent<NumberSprite>();
        
        // All buttons and headers are first reset to the two-button layout. This stops a
        // single-button layout from an earlier refresh from carrying over.
        _eventCampaign.transform.FindChild("GatshaOnceBtn").gameObject.SetActive(true);
        _eventCampaign.transform.FindChild("GatshaTenTimesBtn").gameObject.SetActive(true);
        _eventCampaign.transform.FindChild("GatshaOnceSingleBtn").gameObject.SetActive(false);
        _eventCampaign.transform.FindChild("GatshaOnceHead").gameObject.SetActive(true);
        _eventCampaign.transform.FindChild("GatshaTenTimesHead").gameObject.SetActive(true);
        _eventCampaign.transform.FindChild("GatshaOnceSingleHead").gameObject.SetActive(false);
        
        // For the ten-draw price, Raid uses raid points and Config.RaidGachaPrice without
        // multiplying. Every other id uses the special ticket count and ten times
        // Config.SpecialGachaPrice.
        switch (_gatshaData.UnderBtnId) {
		case GatshaData.UnderBtnIdType.Raid: {
				UILabel countValueFont = _eventCampaign.transform.FindChild("GatshaNowCount/CountValue").gameObject.GetComponent<UILabel>();
				countValueFont.text = UniqueComponent<gv>.Instance.My.RaidPoint.ToString();
				useNumFont.text = UniqueComponent<gv>.Instance.Config.RaidGachaPrice.ToString();
				// The Config value written above stays in the label unless a raid ten-draw info is
				// present.
				if (_gatshaData.GatshaInfoRaidTen != null) {
					if (_gatshaData.GatshaInfoRaidTen.IsFirstPrice) {
						useNumFont.text = _gatshaData.GatshaInfoRaidTen.FirstPrice.ToString();
						if (_gatshaData.GatshaInfoRaidTen.FirstPrice < 0) {
							useNumFont.text = UniqueComponent<gv>.Instance.Config.RaidGachaPrice.ToString();
						}
					} else {
						useNumFont.text = _gatshaData.GatshaInfoRaidTen.Price.ToString();
						if (_gatshaData.GatshaInfoRaidTen.Price < 0) {
							useNumFont.text = UniqueComponent<gv>.Instance.Config.RaidGachaPrice.ToString();
						}
					}

					// The raid draw count uses the same 回 suffix and the same single-button swap
					// below two draws as the other panels.
					tenFont.text = _gatshaData.GatshaInfoRaidTen.DrawCount.ToString() + "回";
					if (_gatshaData.GatshaInfoRaidTen.DrawCount < 2) {
						_eventCampaign.transform.FindChild("GatshaOnceBtn").gameObject.SetActive(false);
						_eventCampaign.transform.FindChild("GatshaTenTimesBtn").gameObject.SetActive(false);
						_eventCampaign.transform.FindChild("GatshaOnceSingleBtn").gameObject.SetActive(true);
						_eventCampaign.transform.FindChild("GatshaOnceHead").gameObject.SetActive(false);
						_eventCampaign.transform.FindChild("GatshaTenTimesHead").gameObject.SetActive(false);
						_eventCampaign.transform.FindChild("GatshaOnceSingleHead").gameObject.SetActive(true);
					}
				} else {
					// With no raid ten-draw info the button reads 1回, while the special branch
					// reads 10回.
					tenFont.text = "1回";
				}
				break;
			}
		case GatshaData.UnderBtnIdType.Special:
		case GatshaData.UnderBtnIdType.Limited:
		case GatshaData.UnderBtnIdType.Shop:
		default: {
				UILabel countValueFont = _eventCampaign.transform.FindChild("GatshaNowCount/CountValue").gameObject.GetComponent<UILabel>();
				// The held count is the number of special gacha ticket items, so
				// SpGatshaTicketItem has to be set before this panel is filled.
				countValueFont.text = _gatshaData.SpGatshaTicketItem.Count.ToString();
				useNumFont.text = (UniqueComponent<gv>.Instance.Config.SpecialGachaPrice * 10).ToString();
				if (_gatshaData.GatshaInfoSpTen != null) {
					if (_gatshaData.GatshaInfoSpTen.IsFirstPrice) {
						useNumFont.text = _gatshaData.GatshaInfoSpTen.FirstPrice.ToString();
						if (_gatshaData.GatshaInfoSpTen.FirstPrice < 0) {
							useNumFont.text = (UniqueComponent<gv>.Instance.Config.SpecialGachaFirstPrice * 10).ToString();
						}
					} else {
						useNumFont.text = _gatshaData.GatshaInfoSpTen.Price.ToString();
						if (_gatshaData.GatshaInfoSpTen.Price < 0) {
							useNumFont.text = (UniqueComponent<gv>.Instance.Config.SpecialGachaPrice * 10).ToString();
						}
					}
                
					// The special draw count replaces the 10回 default only when GatshaInfoSpTen
					// exists.
					tenFont.text = _gatshaData.GatshaInfoSpTen.DrawCount.ToString() + "回";
					if (_gatshaData.GatshaInfoSpTen.DrawCount < 2) {
						_eventCampaign.transform.FindChild("GatshaOnceBtn").gameObject.SetActive(false);
						_eventCampaign.transform.FindChild("GatshaTenTimesBtn").gameObject.SetActive(false);
						_eventCampaign.transform.FindChild("GatshaOnceSingleBtn").gameObject.SetActive(true);
						_eventCampaign.transform.FindChild("GatshaOnceHead").gameObject.SetActive(false);
						_eventCampaign.transform.FindChild("GatshaTenTimesHead").gameObject.SetActive(false);
						_eventCampaign.transform.FindChild("GatshaOnceSingleHead").gameObject.SetActive(true);
					}
				} else {
					tenFont.text = "10回";
				}
				break;
			}
		}//switch
        
        
        // The ten-draw cost icon shifts left by 12 for each digit beyond the first. For example,
        // "1500" has length 4, so x = -12 * 3 - 34.8 = -70.8. Both icons get the same x because
        // only one of them is shown.
        float posX = (_gemIconOfsX * (useNumFont.text.Length - 1));
        GameObject gachaIcon = _eventCampaign.transform.FindChild("GatshaTenTimesHead/GachaIcon").gameObject;
        GameObject ticketIcon = _eventCampaign.transform.FindChild("GatshaTenTimesHead/TicketIcon").gameObject;
        Vector3 scPos = gachaIcon.transform.localPosition;
        scPos.x = posX + _gemIconPosX;
        gachaIcon.transform.localPosition = scPos;
        scPos = ticketIcon.transform.localPosition;
        scPos.x = posX + _gemIconPosX;
        ticketIcon.transform.localPosition = scPos;

        switch (_gatshaData.UnderBtnId) {
		case GatshaData.UnderBtnIdType.Raid: {
				// Raid shows the raid point sprite and the other ids show the special ticket's
				// item model. The gacha icon is hidden in both cases.
				_gatshaData.SetItemAtlas(ticketIcon, "TMB_point_raid_1");
				gachaIcon.SetActive(false);
				ticketIcon.SetActive(true);
				break;
			}
		case GatshaData.UnderBtnIdType.Special:
		case GatshaData.UnderBtnIdType.Limited:
		case GatshaData.UnderBtnIdType.Shop:
		default: {
				_gatshaData.SetItemAtlas(ticketIcon, _gatshaData.SpGatshaTicketItem.ItemModel);
				gachaIcon.SetActive(false);
				ticketIcon.SetActive(true);
				break;
			}
		}//switch

        // The single-draw header is filled next, with the same per-id split as the ten-draw header
        // but without the ×10 on the Config fallbacks.
        useNumFont = _eventCampaign.transform.FindChild("GatshaOnceHead/UseNumFont").gameObject.GetComponent<UILabel>();
        switch (_gatshaData.UnderBtnId) {
		case GatshaData.UnderBtnIdType.Raid: {
				useNumFont.text = UniqueComponent<gv>.Instance.Config.RaidGachaPrice.ToString();
				if (_gatshaData.GatshaInfoRaidOne != null) {
					if (_gatshaData.GatshaInfoRaidOne.IsFirstPrice) {
						useNumFont.text = _gatshaData.GatshaInfoRaidOne.FirstPrice.ToString();
						if (_gatshaData.GatshaInfoRaidOne.FirstPrice < 0) {
							useNumFont.text = UniqueComponent<gv>.Instance.Config.RaidGachaFirstPrice.ToString();
						}
					} else {
						useNumFont.text = _gatshaData.GatshaInfoRaidOne.Price.ToString();
						if (_gatshaData.GatshaInfoRaidOne.Price < 0) {
							useNumFont.text = UniqueComponent<gv>.Instance.Config.RaidGachaPrice.ToString();
						}
					}
				}
				// Raid offsets by length minus one, while the other ids offset by the full length.
				// For example, "30" gives -12 for raid but -24 otherwise, so the icon lands at
				// -46.8 or -58.8.
				posX = (_gemIconOfsX * (useNumFont.text.Length - 1));
				break;
			}
		case GatshaData.UnderBtnIdType.Special:
		case GatshaData.UnderBtnIdType.Limited:
		case GatshaData.UnderBtnIdType.Shop:
		default: {
				useNumFont.text = UniqueComponent<gv>.Instance.Config.SpecialGachaPrice.ToString();
				if (_gatshaData.GatshaInfoSpOne != null) {
					if (_gatshaData.GatshaInfoSpOne.IsFirstPrice) {
						useNumFont.text = _gatshaData.GatshaInfoSpOne.FirstPrice.ToString();
						if (_gatshaData.GatshaInfoSpOne.FirstPrice < 0) {
							useNumFont.text = UniqueComponent<gv>.Instance.Config.SpecialGachaFirstPrice.ToString();
						}
					} else {
						useNumFont.text = _gatshaData.GatshaInfoSpOne.Price.ToString();
						if (_gatshaData.GatshaInfoSpOne.Price < 0) {
							useNumFont.text = UniqueComponent<gv>.Instance.Config.SpecialGachaPrice.ToString();
						}
					}
				}
				posX = (_gemIconOfsX * useNumFont.text.Length);
				break;
			}
		}//switch

        // Both single-draw icons get the x computed in the switch above.
        gachaIcon = _eventCampaign.transform.FindChild("GatshaOnceHead/GachaIcon").gameObject;
        ticketIcon = _eventCampaign.transform.FindChild("GatshaOnceHead/TicketIcon").gameObject;
        scPos = gachaIcon.transform.localPosition;
        scPos.x = posX + _gemIconPosX;
        gachaIcon.transform.localPosition = scPos;
        scPos = ticketIcon.transform.localPosition;
        scPos.x = posX + _gemIconPosX;
        ticketIcon.transform.localPosition = scPos;

        switch (_gatshaData.UnderBtnId) {
		case GatshaData.UnderBtnIdType.Raid: {
				_gatshaData.SetItemAtlas(ticketIcon, "TMB_point_raid_1");
				gachaIcon.SetActive(false);
				ticketIcon.SetActive(true);
				break;
			}
		case GatshaData.UnderBtnIdType.Special:
		case GatshaData.UnderBtnIdType.Limited:
		case GatshaData.UnderBtnIdType.Shop:
		default: {
				_gatshaData.SetItemAtlas(ticketIcon, _gatshaData.SpGatshaTicketItem.ItemModel);
				gachaIcon.SetActive(false);
				ticketIcon.SetActive(true);
				break;
			}
		}//switch

        // The single-button header and the held-count type icon get the same sprite choice as the
        // other headers, so all visible icons match the selected tab.
        gachaIcon = _eventCampaign.transform.FindChild("GatshaOnceSingleHead/GachaIcon").gameObject;
        ticketIcon = _eventCampaign.transform.FindChild("GatshaOnceSingleHead/TicketIcon").gameObject;

        GameObject numType = _eventCampaign.transform.FindChild("GatshaNowCount/CountType").gameObject;

        switch (_gatshaData.UnderBtnId) {
		case GatshaData.UnderBtnIdType.Raid: {
				_gatshaData.SetItemAtlas(ticketIcon, "TMB_point_raid_1");
				_gatshaData.SetItemAtlas(numType, "TMB_point_raid_1");
				gachaIcon.SetActive(false);
				ticketIcon.SetActive(true);
				break;
			}
		case GatshaData.UnderBtnIdType.Special:
		case GatshaData.UnderBtnIdType.Limited:
		case GatshaData.UnderBtnIdType.Shop:
		default: {
				_gatshaData.SetItemAtlas(ticketIcon, _gatshaData.SpGatshaTicketItem.ItemModel);
				_gatshaData.SetItemAtlas(numType, _gatshaData.SpGatshaTicketItem.ItemModel);
				gachaIcon.SetActive(false);
				ticketIcon.SetActive(true);
				break;
			}
        }//switch
    }



    // ------------------------------------------------
    // 限定ガシャボタン初期設定
    // ------------------------------------------------
    private void SetLimitGatshaBtnData() {
        // 消費宝石数列挙(10連)
        UILabel tenUseNumFont = _limitCampaign.transform.FindChild("GatshaTenTimesHead/UseNumFont").gameObject.GetComponent<UILabel>();
        
        // ボタンのアイコン表示数
        GameObject ten = _limitCampaign.transform.FindChild("GatshaTenTimesBtn").gameObject;
        NumberSprite tenFont = ten.transform.FindChild("TenFont").gameObject.GetComponent<NumberSprite>();

        // 現在の所持数列挙
        UILabel countValueFont = _limitCampaign.transform.FindChild("GatshaNowCount/CountValue").gameObject.GetComponent<UILabel>();
        // The count label shows the gem total, while the prices come from the limited ticket infos
        // or the limited Config values.
        countValueFont.text = UniqueComponent<gv>.Instance.My.Gem.ToString();
        
        // The ten-draw default is ten times Config.PremiumLimitedGachaTicketPrice.
        // GatshaInfoLimTicTen overwrites it when present, using its own first-price or
        // regular-price rule.
        tenUseNumFont.text = (UniqueComponent<gv>.Instance.Config.PremiumLimitedGachaTicketPrice * 10).ToString();
        if (_gatshaData.GatshaInfoLimTicTen != null) {
			if (_gatshaData.GatshaInfoLimTicTen.IsFirstPrice) {
				tenUseNumFont.text = _gatshaData.GatshaInfoLimTicTen.FirstPrice.ToString();
				if (_gatshaData.GatshaInfoLimTicTen.FirstPrice < 0) {
					tenUseNumFont.text = (UniqueComponent<gv>.Instance.Config.PremiumLimitedGachaTicketFirstPrice * 10).ToString();
				}
			}else{
				tenUseNumFont.text = _gatshaData.GatshaInfoLimTicTen.Price.ToString();
				if (_gatshaData.GatshaInfoLimTicTen.Price < 0) {
					tenUseNumFont.text = (UniqueComponent<gv>.Instance.Config.PremiumLimitedGachaTicketPrice * 10).ToString();
				}
			}
            
            // Below two draws, the limited panel swaps to the single-button layout, the same way
            // the friend panel does.
            tenFont.text = _gatshaData.GatshaInfoLimTicTen.DrawCount.ToString() + "回";
            if (_gatshaData.GatshaInfoLimTicTen.DrawCount < 2) {
                _limitCampaign.transform.FindChild("GatshaOnceBtn").gameObject.SetActive(false);
                _limitCampaign.transform.FindChild("GatshaTenTimesBtn").gameObject.SetActive(false);
                _limitCampaign.transform.FindChild("GatshaOnceSingleBtn").gameObject.SetActive(true);
                _limitCampaign.transform.FindChild("GatshaOnceHead").gameObject.SetActive(false);
                _limitCampaign.transform.FindChild("GatshaTenTimesHead").gameObject.SetActive(false);
                _limitCampaign.transform.FindChild("GatshaOnceSingleHead").gameObject.SetActive(true);
            }
        } else {
            tenFont.text = "10回";
        }
        // The object named GachaIcon takes the limited ticket's sprite and is moved by the digit
        // offset. For example, a ten-draw label "50" gives -12 * 1 - 34.8 = -46.8.
        float posX = (_gemIconOfsX * (tenUseNumFont.text.Length - 1));
        GameObject ticketIcon = _limitCampaign.transform.FindChild("GatshaTenTimesHead/GachaIcon").gameObject;
        Vector3 scPos = ticketIcon.transform.localPosition;
        scPos.x = posX + _gemIconPosX;
        ticketIcon.transform.localPosition = scPos;
        _gatshaData.SetItemAtlas(ticketIcon, _gatshaData.LimitGatshaTicketItem.ItemModel);
        
        UILabel onceUseNumFont = _limitCampaign.transform.FindChild("GatshaOnceHead/UseNumFont").gameObject.GetComponent<UILabel>();
        // The single-draw default is Config.PremiumLimitedGachaTicketPrice without a multiplier,
        // and GatshaInfoLimTicOne overrides it when present.
        onceUseNumFont.text = UniqueComponent<gv>.Instance.Config.PremiumLimitedGachaTicketPrice.ToString();
        if (_gatshaData.GatshaInfoLimTicOne != null) {
			if (_gatshaData.GatshaInfoLimTicOne.IsFirstPrice) {
				onceUseNumFont.text = _gatshaData.GatshaInfoLimTicOne.FirstPrice.ToString();
				if (_gatshaData.GatshaInfoLimTicOne.FirstPrice < 0) {
					onceUseNumFont.text = UniqueComponent<gv>.Instance.Config.PremiumLimitedGachaTicketFirstPrice.ToString();
				}
			}else{
				onceUseNumFont.text = _gatshaData.GatshaInfoLimTicOne.Price.ToString();
				if (_gatshaData.GatshaInfoLimTicOne.Price < 0) {
					onceUseNumFont.text = UniqueComponent<gv>.Instance.Config.PremiumLimitedGachaTicketPrice.ToString();
				}
			}
        }
        // The single-draw header uses the full text length. For example, "5" gives -12 * 1 - 34.8
        // = -46.8.
        posX = _gemIconOfsX * onceUseNumFont.text.Length;
        ticketIcon = _limitCampaign.transform.FindChild("GatshaOnceHead/GachaIcon").gameObject;
        scPos = ticketIcon.transform.localPosition;
        scPos.x = posX + _gemIconPosX;
        ticketIcon.transform.localPosition = scPos;
        _gatshaData.SetItemAtlas(ticketIcon, _gatshaData.LimitGatshaTicketItem.ItemModel);
        
        // The single-button header's icon is given the same limited ticket sprite so that it
        // matches the two-button layout.
        ticketIcon = _limitCampaign.transform.FindChild("GatshaOnceSingleHead/GachaIcon").gameObject;
        _gatshaData.SetItemAtlas(ticketIcon, _gatshaData.LimitGatshaTicketItem.ItemModel);
        
        GameObject numType = _eventCampaign.transform.FindChild("GatshaNowCount/CountType").gameObject;
        _gatshaData.SetItemAtlas(numType, _gatshaData.SpGatshaTicketItem.ItemModel);
    }
}
}

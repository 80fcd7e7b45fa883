/*
 * Runs the gem shop panel: Open fetches the shop data, asks the server for a fresh lineup and
 * starts the open tween, and Update then runs one handler per frame until the items can be built
 * and shown. The handlers share flags (_shopDataUpdate, _shopItemUpdate, _isAutoReload, _isBuyGem)
 * and the _dialog reference, and each one hands control to the next by setting or clearing them.
 * Buying goes through a confirm dialog, then GoogleIAB.purchaseProduct, then a wait on GemBuyNow
 * and a lineup refetch. Time-limited items have their countdown labels rewritten every frame, and
 * an expired one triggers a lineup reload.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Prime31;

using Pluto.Gatsha;
using static gv;
using Pluto.Model;

namespace Pluto.Gatsha
{
	// GemShop画面.
	public partial class GemShopCommon : MonoBehaviour
	{
		// マスクカラー.
		[SerializeField]
		private Color _maskColor = new Color( 0f, 0f, 0f, 0.7f );
		
		// 終了シグナルオブジェクト.
		[SerializeField]
		private GameObject 	_signalObject;

		[SerializeField]
		private GameObject 	_goBase;
		[SerializeField]
		private GameObject 	_goDelBtn;
		[SerializeField]
		private GameObject 	_goScrollView;
		[SerializeField]
		private GameObject 	_goShopItemNormal;
		[SerializeField]
		private GameObject 	_goShopItemBonus;
		[SerializeField]
		private GameObject 	_goShopItemMonthly;
		[SerializeField]
		private GameObject 	_collider;
		[SerializeField]
		private GameObject 	_monsterIcon;
		[SerializeField]
		private GameObject 	_itemIcon;
		
		/// <summary>
		/// Icon objects that ItemDel destroys and clears.
		/// </summary>
		private List<GameObject> _scrollIconList = new List<GameObject>();

		/// <summary>
		/// Set true by Open and false by Close, and exposed read-only through Enabled.
		/// </summary>
		private bool		_enabled = false;
		
		/// <summary>
		/// Lazily filled caches of the TweenScale components on _goBase and _goDelBtn; by the Find
		/// calls below, tweenGroup 0 is the show tween and group 1 the hide tween.
		/// </summary>
		private	List< TweenScale >	_tweens		= new List< TweenScale >();
		private	List< TweenScale >	_tweensDelBtn		= new List< TweenScale >();

		/// <summary>
		/// Fills the cache on first use only, so tweens added to _goBase after that are not picked
		/// up.
		/// </summary>
		private	List< TweenScale >	Tweens
		{
			get
			{
				if ( _tweens.Count <= 0 )
				{
					TweenScale[] tweens	= _goBase.GetComponents< TweenScale >();
					
					_tweens.AddRange( tweens );
				}
				
				return _tweens;
			}
		}
		private	List< TweenScale >	TweensDelBtn
		{
			get
			{
				if ( _tweensDelBtn.Count <= 0 )
				{
					TweenScale[] tweens	= _goDelBtn.GetComponents< TweenScale >();
					
					_tweensDelBtn.AddRange( tweens );
				}
				
				return _tweensDelBtn;
			}
		}
		
		/// <summary>
		/// The setter also pushes the colour to a MonsterFadeBg on _collider when one is present,
		/// so assigning it keeps the backdrop in step.
		/// </summary>
		public Color	MaskColor
		{
			get
			{
				return _maskColor;
			}
			set
			{
				_maskColor	= value;
				
				MonsterFadeBg effect =_collider.GetComponent< MonsterFadeBg >();
				
				if ( effect != null )
				{
					effect.BaseColor	= value;
				}
			}
		}
		
		public GameObject	SignalObject
		{
			get
			{
				return _signalObject;
			}
			set
			{
				_signalObject = value;
			}
		}
		
		public bool Enabled
		{
			get
			{
				return _enabled;
			}
		}
		
		// Use this for initialization
		void Start()
		{
			// Sizes the collider to 1.5 times the UI width and height so it covers the screen area
			// behind the panel.
			if ( _collider != null )
			{
				// サイズを設定.
				BoxCollider c = _collider.GetComponent< BoxCollider >();
				c.size	= new Vector3( Director.UIWidth * 1.5f, Director.UIHeight * 1.5f, 1f );
			}
			
			// Reassigns the serialized colour so the setter applies it to the fade backdrop at
			// startup.
			MaskColor	= _maskColor;
		}

		// Update is called once per frame
		void Update()
		{
			// 処理.
			if ( _dialog != null )
			{
				//ダイアログ表示.
				dialogProc();
			}
			else if ( _isBuyGem )
			{
				// Checked in priority order: an open dialog blocks everything, then a pending
				// purchase, then a pending lineup reload.
				buyGemProc();
			}
			else if ( _isAutoReload ) 
			{
				reloadWaitProc();
			}
			else 
			{
				// Reached only when no dialog, purchase or reload is pending.
				gemShopProc();
			}
		}

		/// <summary>
		/// Two-step build: first wait for _shopData.ServerLoaded and check the lineup, then on a
		/// later frame create the items and reveal the panel.
		/// </summary>
		private void gemShopProc()
		{
			//1)GoogleIABの初期化待ち.
			if (GemGoogleIABEvent.Initialized && GemGoogleIABEvent.QueryInventorySucceededEventEnd) {
				// Both IAB flags are cleared once consumed, so this re-arms the item build only
				// once per completed inventory query.
				GemGoogleIABEvent.Initialized = false;
				GemGoogleIABEvent.QueryInventorySucceededEventEnd = false;
				_shopItemUpdate = true;
			}
			if (_shopDataUpdate && _shopData != null && _shopData.ServerLoaded) {
				_shopDataUpdate = false;

				//ショップ出品情報数チェック.
				if (_shopData.ShopLineupList.Count <= 0) {
					// An empty lineup removes the mask, shows an error dialog and deactivates the
					// whole panel, which stops Update.
					_shopData.SetMask(false);
					//宝石ショップ対象外です.
					_dialogObj = _shopData.WarningShopErrorDialogDisp("ShopNotComm", "UI_OK", string.Empty, (string[])null);
					gameObject.SetActive(false);
					return;
				}
				// Only Android requests product data through SetAllProducts; on other platforms
				// the items are built on the next frame without it.
				if (Application.platform == RuntimePlatform.Android) {
					_shopData.SetAllProducts();
				} else {
					_shopItemUpdate = true;
				}
			} else if (_shopItemUpdate) {
				_shopItemUpdate = false;
				ItemCreate();
				_goBase.SetActive(true);
				_collider.SetActive(true);
				GemGoogleIABEvent.ShopData.SetMask(false);
			}

			//ショップ出品情報を更新する必要があるかチェック
			if (updateShopLineupTime() && _shopData.ServerLoaded) {
				// An expired time-limited item switches Update to reloadWaitProc until the server
				// data is loaded again.
				_isAutoReload = true;
				reloadShopLineup();
			}
		}
		
		/// <summary>
		/// The scroll view stays hidden while the reload runs, and the items are rebuilt once
		/// ServerLoaded becomes true.
		/// </summary>
		private void reloadWaitProc()
		{
			_goScrollView.SetActive(false);
			if (_shopData.ServerLoaded) {	//データ更新終了.
				_goScrollView.SetActive(true);
				ItemCreate();
				_isAutoReload = false;
			}
		}

		private void dialogProc()
		{
			TweenScale dtws = _dialog.gameObject.transform.Find("Base").GetComponent<TweenScale>();
			// The mask is removed once the dialog's Base tween has stopped, but not while a
			// purchase is running, because the purchase keeps its own mask.
			if (!dtws.enabled) {
				if (!_shopData.GemBuyNow) {
					_shopData.SetMask(false);
				}
			}
			// Dropping the reference lets Update return to the other handlers; _dialogObj is left
			// for clearDialog or setErrorDialog to destroy.
			if (_shopData.GetDialogEnd()) {
				_dialog = null;
			}
		}
		
		/// <summary>
		/// Destroys the dialog object and clears both references, so Update stops routing frames to
		/// dialogProc.
		/// </summary>
		private void clearDialog()
		{
			if (_dialogObj != null) {
				DestroyImmediate(_dialogObj, true);
			}
			_dialogObj = null;
			_dialog = null;
		}

		/// <summary>
		/// Waits until GemBuyNow goes false, then clears the dialog and refetches the lineup so
		/// bought or expired items show their new state.
		/// </summary>
		private void buyGemProc()
		{
			if (_shopData.GemBuyNow == false) {
				_isBuyGem = false;
				clearDialog();
				regetShopLineup();
			}
		}
		
		/// <summary>
		/// Refetches the lineup and arms both build flags, so gemShopProc rebuilds the items once
		/// the server answers.
		/// </summary>
		private void regetShopLineup()
		{
			_shopData.OnServerGetShopListup();
			_shopDataUpdate = true;
			_shopItemUpdate = true;
		}

		/// <summary>
		/// Same as regetShopLineup but calls OnServerReloadShopLineup; it runs after an error
		/// dialog and when an item expires.
		/// </summary>
		private void reloadShopLineup()
		{
			//ショップ出品情報を更新する.
			_shopData.OnServerReloadShopLineup();
			_shopDataUpdate = true;
			_shopItemUpdate = true;
		}

		
		/// <summary>
		/// Runs when OK is pressed on a confirm dialog; the selected item comes from
		/// GemGoogleIABEvent.ShopData.ShopBuyData.
		/// </summary>
		private void confirmBuyGem()
		{
			_isConfirmDialog = false;
			GemShopLoad shopData = null;
			ShopLineup selData = null;
			shopData = GemGoogleIABEvent.ShopData;
			selData = GemGoogleIABEvent.ShopData.ShopBuyData;
			//期間限定のものは表示してからOKが押されるまでに期限切れになったかチェック.
			if (selData.TimeLimit == true) {
				DateTime dtNow;
				dtNow = NxDateTime.TaipeiNow();
				string strNow;
				// Formatting to whole seconds and parsing back drops the fraction, e.g.
				// 12:00:05.731 becomes 12:00:05.
				strNow = dtNow.ToString("yyyy-MM-dd HH:mm:ss");	//時刻の切捨て.
				DateTime dtNowStd;
				dtNowStd = DateTime.Parse(strNow);
				TimeSpan span;
				span = selData.LastTime - dtNowStd;
				double totalSeconds;
				totalSeconds = span.TotalSeconds;
				// Expiry is checked again because the item may have run out while the dialog was
				// open; the error dialog replaces this one and no purchase starts.
				if (totalSeconds <= 0) {
					//指定の商品購入に失敗しました.
					setErrorDialog("ShopBuyNot");
					return;
				}
			}

			//googlePlay決済画面を開くためのcall.
			bool callTrue = false;
			// The purchase starts only when the product id is found in the queried SKU list;
			// otherwise the busy flag and mask are reset.
			if (selData.IsBuy == true) {
				if (GemGoogleIABEvent.SkuInfo != null && GemGoogleIABEvent.SkuInfo.Count > 0) {
					foreach ( GoogleSkuInfo si in GemGoogleIABEvent.SkuInfo ) {
						if (selData.ProductId == si.productId) {
							shopData.SetMask(true);	//mask処理.
							shopData.GemBuyNow = callTrue = true;	//宝石買い中フラグON.
							GoogleIAB.purchaseProduct(si.productId, GemGoogleIABEvent.DeveloperPayload);
							break;
						}
					}
				}

				// This path sets no pending purchase, so buyGemProc sees GemBuyNow false on the
				// next frame and refetches the lineup right away.
				if (callTrue == false) {
					shopData.GemBuyNow = false;
					shopData.SetMask(false);
				}
			} else {
				shopData.GemBuyNow = false;
				shopData.SetMask(false);
			}

			// Setting _isBuyGem after the dialog is cleared sends Update to buyGemProc.
			clearDialog();
			_isBuyGem = true;
		}
		
		/// <summary>
		/// Picks a dialog id and its format arguments from the item's form, its IsBuy flag, its
		/// sale count and its extra gifts, then shows the dialog and routes its close signal to
		/// this object.
		/// </summary>
		public void setConfirmDialog(ShopLineup buyData)
		{
			float googlePrice = getPrice(buyData.ProductId);

			string dialogId = string.Empty;
			string[] dialogParam = null;
			string param3 = Localized.Text("GA_23");
			if (buyData.GemForm == gv.GemForm.Monthly) {	//月額
				if (buyData.IsBuy) {
					dialogId = "ShopGemBuyMonthlyGemBox";
					// Monthly boxes show base × days: with GiftCount 30 the total is 30 × 30 =
					// 900.
					int baseGem = 30;
					int giftDays = (int)buyData.GiftCount;
					int gem = giftDays * baseGem;
					dialogParam = new string[]{ baseGem.ToString(), giftDays.ToString(), gem.ToString(), param3, googlePrice.ToString() };
				} else {
					string productName = Localized.Text(buyData.Name);
					dialogId = "ShopBuyNotMonthlyGemBox";
					//現在有効な「○○○○○」の残り有効期限は▲日です.
					TimeSpan span;
					span = buyData.LastTime - UniqueComponent<gv>.Instance.Now.ServerTime;
					int endDay;
					// TotalDays is truncated, so 2.4 days left shows as 3.
					endDay = (int)span.TotalDays + 1;	//切り捨てで日付が計算されるので、日付に１を加算させる.
					dialogParam = new string[]{ productName, endDay.ToString() };
				}
			} else {
				if (buyData.IsBuy) {	//購入可能フラグ.
					//宝石の追加オマケ情報がある場合.
					int addTypeReg = 0;
					// Counts how many of the three extra gift slots are filled; any filled slot
					// selects the add-item dialog.
					if (buyData.AddGiftType1 != GiftType.None) addTypeReg += 1;
					if (buyData.AddGiftType2 != GiftType.None) addTypeReg += 1;
					if (buyData.AddGiftType3 != GiftType.None) addTypeReg += 1;
					if (addTypeReg > 0) {
						int idx = 0;
						// Argument layout is GiftCount, then SaleGiftCount when above zero, three
						// gift lines, param3, then price, which makes 6 or 7 entries.
						int argSize = (buyData.SaleGiftCount > 0) ? 7 : 6;
						dialogId = "ShopGemBuyAddItem";
						dialogParam = new string[argSize];
						dialogParam[idx] = buyData.GiftCount.ToString();	idx++;
						if (buyData.SaleGiftCount > 0) {
							dialogId = "ShopGemBuySaleAddItem";
							dialogParam[idx] = buyData.SaleGiftCount.ToString(); idx++;
						}
						//追加報酬メッセージを表示.
						int blankLine = 0;
						if (buyData.AddGiftType1 != GiftType.None) {
							dialogParam[idx] = getAddItemString(buyData, 1); blankLine++;
						} else {
							dialogParam[idx] = string.Empty;
						}
						idx++;
						if (buyData.AddGiftType2 != GiftType.None) {
							dialogParam[idx] = getAddItemString(buyData, 2);
							// Each gift line after the first filled one gets a leading newline so
							// the lines stack; if slot 1 is empty and slots 2 and 3 are set, slot
							// 2 gets no newline and slot 3 does.
							if (blankLine > 0) {
								dialogParam[idx] = "\n" + dialogParam[idx];
							}
							blankLine++;
						} else {
							dialogParam[idx] = string.Empty;
						}
						idx++;
						if (buyData.AddGiftType3 != GiftType.None) {
							dialogParam[idx] = getAddItemString(buyData, 3);
							if (blankLine > 0) {
								dialogParam[idx] = "\n" + dialogParam[idx];
							}
							blankLine++;
						} else {
							dialogParam[idx] = string.Empty;
						}
						idx++;
						dialogParam[idx] = param3; idx++;
						dialogParam[idx] = googlePrice.ToString();
					} else {
						if (buyData.SaleGiftCount > 0) {
							dialogId = "ShopGemBuySale";
							dialogParam = new string[]{ buyData.GiftCount.ToString(), param3, googlePrice.ToString(), buyData.SaleGiftCount.ToString() };
						} else {
							dialogId = "ShopGemBuy";
							dialogParam = new string[]{ buyData.GiftCount.ToString(), param3, googlePrice.ToString() };
						}
					}
				} else {
					// No arguments are set here; IsBuy is false, so the dialog below has only the
					// OK button.
					dialogId = "ShopBuyNot";	//選択した商品は期限切れです.
				}
			}
			string param5 = "UI_OK";
			string param6 = string.Empty;
			// The cancel button appears only when the item can be bought.
			if (buyData.IsBuy) {
				param6 = "UI_CANCEL";
			}
			
			// These two flags decide what OnYesClick does when the dialog is answered.
			_isConfirmDialog = true;	//確認ダイアログ表示中のフラグ.
			_isErrorDialog = false;
			
			_dialogObj = _shopData.WarningShopErrorDialogDisp( dialogId, param5, param6, dialogParam );
			// ダイアログコンポーネント.
			WarningBtnShopError dialog = _dialogObj.transform.GetComponent< WarningBtnShopError >();
			// ダイアログを取得.
			_dialog = dialog.getDialog();
			// 閉じたときの通知先を自身にする.
			_dialog.SignalObject = this.gameObject;
		}
		
		/// <summary>
		/// Replaces any open dialog with a single-button dialog; answering it with OK reloads the
		/// lineup.
		/// </summary>
		public void setErrorDialog(string dialogId)
		{
			// The old dialog is destroyed first so only one dialog object exists at a time.
			if (_dialogObj != null) {
				DestroyImmediate(_dialogObj, true);
			}
			_dialogObj = _shopData.WarningShopErrorDialogDisp( dialogId, "UI_OK", string.Empty, (string[])null );
			// ダイアログコンポーネント.
			WarningBtnShopError dialog = _dialogObj.transform.GetComponent< WarningBtnShopError >();
			// ダイアログを取得.
			_dialog = dialog.getDialog();
			// 閉じたときの通知先を自身にする.
			_dialog.SignalObject = this.gameObject;
			
			_isConfirmDialog = false;	//確認ダイアログ表示中のフラグ.
			_isErrorDialog = true;
		}

		private bool         _isConfirmDialog = false;
		private bool         _isErrorDialog = false;
		
		/// <summary>
		/// True while Update waits in reloadWaitProc for reloaded server data.
		/// </summary>
		private bool         _isAutoReload = false;
		
		// ダイアログ.
		private DialogCommon _dialog = null;
		private GameObject   _dialogObj = null;
		
		/// <summary>
		/// True from a confirmed purchase until buyGemProc sees GemBuyNow go false.
		/// </summary>
		private bool		 _isBuyGem = false;
		
		/// <summary>
		/// _shopDataUpdate waits for the server data and _shopItemUpdate asks for the items to be
		/// built; both are used by gemShopProc.
		/// </summary>
		private bool _shopDataUpdate = false;
		private bool _shopItemUpdate = false;
		private GemShopLoad _shopData = null;

		private int _itemMaxColumn = 3;  //商品出品画面の商品列MAX数.
		private int _itemScrollRow = 4;  //商品出品画面の商品行MAX数.
		private float _itemNormalOfsX = 286.0f;	//商品出品画面の商品列の左端からの距離.
		private float _itemNormalOfsY = -164.0f; //商品出品画面の商品行の上端からの距離.

		/// <summary>
		/// Builds the localized text for extra gift slot idx (1 to 3); any other idx, or a slot of
		/// type None, gives an empty string.
		/// </summary>
		public static string getAddItemString(ShopLineup shopData, int idx)
		{
			GiftType giftType = GiftType.None;
			string giftId = "0";
			string giftModelId = "0";
			long giftCount = 0;
			long monsterLevel = 0;
			string anData = string.Empty;
			switch (idx) {
			case 1:
				{
					giftType = shopData.AddGiftType1;
					giftId = shopData.AddGiftId1;
					giftModelId = shopData.AddGiftModelId1;
					giftCount = shopData.AddGiftCount1;
					monsterLevel = shopData.AddGiftMonsterLevel1;
					break;
				}
			case 2:
				{
					giftType = shopData.AddGiftType2;
					giftId = shopData.AddGiftId2;
					giftModelId = shopData.AddGiftModelId2;
					giftCount = shopData.AddGiftCount2;
					monsterLevel = shopData.AddGiftMonsterLevel2;
					break;
				}
			case 3:
				{
					giftType = shopData.AddGiftType3;
					giftId = shopData.AddGiftId3;
					giftModelId = shopData.AddGiftModelId3;
					giftCount = shopData.AddGiftCount3;
					monsterLevel = shopData.AddGiftMonsterLevel3;
					break;
				}
			}
			// Gift types other than Item, Piece and Monster fall through and also return an empty
			// string.
			string str = string.Empty;
			switch (giftType) {
			case GiftType.Item:
				{
					long itemId;
					// giftId must be numeric here, because long.Parse throws on any other text.
					itemId = long.Parse(giftId);
					anData = Localized.Text("itemName_" + giftId);
					// Item ids 0 to 2 use the GA_27 format and all other items use GA_24.
					if (itemId >= 0 && itemId <= 2) {
						str = string.Format( Localized.Text( "GA_27" ), anData, giftCount );	//〇〇〇〇チケット×1個
					} else {
						str = string.Format( Localized.Text( "GA_24" ), anData, giftCount );	//〇〇〇〇×1個
					}
					break;
				}
			case GiftType.Piece:
				{
					anData = Localized.Text("itemName_" + giftId);
					str = string.Format( Localized.Text( "GA_25" ), anData, giftCount );	//〇〇〇〇のかけら×2個
					break;
				}
			case GiftType.Monster:
				{
					anData = Localized.Text("mName_" + giftModelId);
					str = string.Format( Localized.Text( "GA_26" ), anData, monsterLevel );	//Lv〇〇〇〇の〇〇〇〇
					break;
				}
			}
			return str;
		}

		/// <summary>
		/// Adds a monster icon prefab under the clone's BoxBg at pos, with its own collider turned
		/// off, and sets the atlas, sprite and a two-digit level number.
		/// </summary>
		private void SetMonsterIcon(GameObject clone, string monster, long lv, Vector3 pos)
		{
			GameObject boxBg = clone.transform.Find( "BoxBg" ).gameObject;
			//アイコン設定.
			GameObject go_iconbase = NGUITools.AddChild(boxBg, _monsterIcon);
			//指定位置へ移動.
			go_iconbase.transform.localPosition = pos;
			GameObject go_icon = go_iconbase.transform.Find("Icon").gameObject;
			// Turning the icon's collider off keeps touches going to the shop button underneath.
			go_icon.GetComponent< BoxCollider >().enabled = false;
			//モンスター用アトラスのセットアップ.
			UISprite atlas = go_icon.GetComponent< UISprite >();
			GameObject monsterIconObj = GameHelper.GetMonsetrIconAtlas(monster);
			if (monsterIconObj != null) {
				atlas.atlas = monsterIconObj.GetComponent< UIAtlas >();
			}

			// The sprite name is set only when an atlas was found.
			if (atlas.atlas != null) {
				atlas.spriteName = GameHelper.GenerateMonsterIconName(monster, true);
			}
			
			GameObject levelFontObj 	= go_icon.transform.Find( "LevelFont" ).gameObject;
			GameObject levelNumFontObj	= go_icon.transform.Find( "LevelNumFont" ).gameObject;
			NguiSimpleNumber number 	= levelNumFontObj.transform.Find( "NguiNumberPrefab" ).gameObject.GetComponent< NguiSimpleNumber >();
			
			// Lvと数字をセットアップ.			
			atlas			= levelFontObj.GetComponent< UISprite >();
			atlas.spriteName= "icon_lv";
			
			atlas.width = 35;
			
			// Lvの位置
			if ( lv < 10 ) {
				// One-digit levels shift the Lv sprite right (x 18 instead of 2) so the label sits
				// next to the shorter number.
				levelFontObj.transform.localPosition	= new Vector3( 18.0f, -39.0f, 1.0f );
			} else {
				levelFontObj.transform.localPosition	= new Vector3( 2.0f, -39.0f, 1.0f );
			}
			
			// Two digits are set, and the level is cast to int for the number display.
			number.Digits	= 2;
			number.Color	= new Color( 1.0f, 1.0f, 1.0f );
			number.Value	= (int)lv;
			
			levelNumFontObj.SetActive( true );
			
		}
		
		//アイテム表示.
		//クローンしたボタンにアイテムアイコンを設定する.
		private void SetItemIcon(GameObject clone, string item, long cnt, Vector3 pos)
		{
			// Same setup as SetMonsterIcon, but with the item atlas and sprite name and an "x"
			// count label, e.g. cnt 5 shows x5.
			GameObject boxBg = clone.transform.Find( "BoxBg" ).gameObject;
			//アイコン設定.
			GameObject go_iconbase = NGUITools.AddChild(boxBg, _itemIcon);
			//指定位置へ移動.
			go_iconbase.transform.localPosition = pos;
			GameObject go_icon = go_iconbase.transform.Find("Icon").gameObject;
			go_icon.GetComponent< BoxCollider >().enabled = false;
			//アイテム用アトラスのセットアップ.
			UISprite atlas = go_icon.GetComponent< UISprite >();
			GameObject itemIconObj = GameHelper.GetItemIconAtlas(item);
			if (itemIconObj != null) {
				atlas.atlas = itemIconObj.GetComponent< UIAtlas >();
			}

			// MakePixelPerfect resizes the sprite to its source size.
			if (atlas.atlas != null) {
				atlas.spriteName = item;
				//ドット絵維持して拡大させる処理.
				atlas.MakePixelPerfect();
			}
			
			GameObject numFontObj 	= go_icon.transform.Find( "NumFont" ).gameObject;
			UILabel numFnt = numFontObj.GetComponent< UILabel >();
			// The count label reads 'x' followed by the number.
			numFnt.text = ('x' + cnt.ToString());
		}
		
		/// <summary>
		/// Destroys every object in _scrollIconList and then empties the list.
		/// </summary>
		private void ItemDel() 
		{
			foreach (GameObject delObj in _scrollIconList) {
				DestroyImmediate(delObj, true);
			}
			_scrollIconList.Clear();
		}
		
		/// <summary>
		/// Returns true if any time-limited item's LastTime is at or before now, and also refreshes
		/// the price and countdown labels of each time-limited item that has a ShopItem{Id} object
		/// in the scroll view.
		/// </summary>
		public bool updateShopLineupTime()
		{
			bool isReload = false;
			DateTime dtNow;
			dtNow = NxDateTime.TaipeiNow();
			string strNow;
			strNow = dtNow.ToString("yyyy-MM-dd HH:mm:ss");	//時刻の切捨て.
			DateTime dtNowStd;
			dtNowStd = DateTime.Parse(strNow);
			
			//リストアップ情報を回す.
			foreach (ShopLineup item in _shopData.ShopLineupList) {
				//期間限定.
				if (item.TimeLimit == true) {
					bool timeFlg;
					timeFlg = (item.GemForm == GemForm.Monthly) ? true : false;
					TimeSpan span;
					// An expired item only sets the return flag; its label is still updated below.
					span = item.LastTime - dtNowStd;
					if (span.TotalSeconds <= 0) {	//出品期間終了
						//期限が過ぎたら購入不可能になるけれど表示は残しとく.
						isReload = true;
					}
					//期間限定で、期間限定の表示項目(価格・売り切れまで残り.h-m or d)の表示位置を移動させる.
					Transform sc = _goScrollView.transform.Find(string.Format("ShopItem{0}", item.Id));
					// Items with no ShopItem{Id} object in the scroll view are skipped, but they
					// still count toward the expiry result.
					if (sc == null) {	//画面対象外.
						continue;
					}
					GameObject boxBg = sc.transform.Find( "BoxBg" ).gameObject;
					//価格表示.
					GameObject priceTag = boxBg.transform.Find( "PriceTag" ).gameObject;
					UILabel priceFnt = priceTag.transform.Find( "PriceFont" ).GetComponent< UILabel >();
					// The price is refreshed from the queried SKU text, or "--" when the product
					// is unknown.
					priceFnt.text = getPriceString(item.ProductId);
					//期間限定数値まで残り~位置へ移動.
					GameObject timeLimit = priceTag.transform.Find( "TimeLimit" ).gameObject;
					Transform timeLbl = timeLimit.transform.Find( "Label" );
					Transform timeCnt = timeLimit.transform.Find( "Count" );
					Transform timeUnt = timeLimit.transform.Find( "Unit" );
					UILabel timeLblObj = timeLbl.transform.GetComponent< UILabel >();
					UILabel timeCntObj = timeCnt.transform.GetComponent< UILabel >();
					UILabel timeUntObj = timeUnt.transform.GetComponent< UILabel >();
					UILocalize untLcObj = timeUntObj.GetComponent< UILocalize >();
					//表示内容.
					if (timeFlg) {
						//月間ギフト系.
						timeCntObj.text = ((int)(span.TotalDays + 1)).ToString();	//残日数を切り捨てなので+1する.
						//残り数日.
						untLcObj.key = "GA_28";
					} else {
						// Truncated values get +1: 30 hours left is 1.25 days and shows 2 days; 90
						// minutes left is 1.5 hours and shows 2 hours.
						if (span.TotalHours > 24) {	//残り25時間以上なら"日"で表示
							timeCntObj.text = ((int)(span.TotalDays + 1)).ToString();	//残日数を切り捨てなので+1する.
							//残り〇日.
							untLcObj.key = "PR_06";
						} else if (span.TotalMinutes > 60) {	//残り61分以上なら"時間"で表示.
							timeCntObj.text = ((int)(span.TotalHours + 1)).ToString();	//残時間を切り捨てなので+1する.
							//残り〇時間.
							untLcObj.key = "GA_12";
						} else if (span.TotalSeconds > 0) {	//残り時間内なら"分"で表示.
							// Under an hour the minutes component plus one is shown, e.g. 9 min 20
							// s shows 10.
							timeCntObj.text = (span.Minutes + 1).ToString();	//残分を切り捨てなので+1する.
							//残り〇分.
							untLcObj.key = "GA_13";
						} else {
							// At or past expiry the count shows 0, with the same unit key as the
							// minutes case.
							timeCntObj.text = "0";	//期限切れの可能性.
							untLcObj.key = "GA_13";
						}
					}
					// The unit text is set at once, so its length below matches the new key.
					untLcObj.value = Localized.Text(untLcObj.key);
					//表示位置調整.
					Vector3 posMain = timeLimit.transform.localPosition;
					Vector3 posLabel = timeLbl.transform.localPosition;
					Vector3 posCount = timeCnt.transform.localPosition;
					Vector3 posUnit = timeUnt.transform.localPosition;
					
					int lenLbl = timeLblObj.text.Length;
					int lenCnt = timeCntObj.text.Length;
					int lenUnt = timeUntObj.text.Length;
					// Places the parts from their character counts: label 2, count 1 and unit 1
					// give count x = 12, label x = 6 and unit x = 18.
					posCount.x = (lenLbl - lenUnt) * 12.0f;
					posLabel.x = -(lenCnt * 6.0f) + posCount.x;
					posUnit.x = ((lenCnt * 6.0f) + posCount.x);
					//全部の表示幅.
					if (item.CountLimit) {
						// Count-limited items move the block left by half the widths of the three
						// labels plus 4; all other items stay at x 0.
						posMain.x = -((timeLblObj.GetComponent< UIWidget >().width + timeCntObj.GetComponent< UIWidget >().width + timeUntObj.GetComponent< UIWidget >().width) * 0.5f) - 4f;
					} else {
						posMain.x = 0.0f;
					}
					
					timeLbl.transform.localPosition = posLabel;
					timeCnt.transform.localPosition = posCount;
					timeUnt.transform.localPosition = posUnit;
					timeLimit.transform.localPosition = posMain;
				}
			}
			return isReload;
		}
		
		/// <summary>
		/// A product not in the SKU list gives 0.
		/// </summary>
		private float getPrice(string productId)
		{
			float price = 0f;
			price = GetGoogleIABPrice(productId);
			return price;
		}
		
		private string getPriceString(string productId)
		{
			string price = GetGoogleIABPriceString(productId);
			//小数点以下切捨て.
			System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"\.0*$");
			// Removes only a trailing dot followed by zeros: "120.00" becomes "120", while "1.50"
			// stays as it is.
			return reg.Replace(price.Trim(), string.Empty);
		}
		
		/// <summary>
		/// Searches the queried SKU list by product id; if the list is null or empty, or no id
		/// matches, the result is 0.
		/// </summary>
		private float GetGoogleIABPrice(string productId)
		{
			if (GemGoogleIABEvent.SkuInfo != null && GemGoogleIABEvent.SkuInfo.Count > 0) {
				foreach ( GoogleSkuInfo si in GemGoogleIABEvent.SkuInfo ) {
					if (si.productId == productId) {
						// Micros to units: 1990000 gives 1.99.
						return (si.priceAmountMicros / 1000000f);
					}
				}
			}
			return 0.0f;
		}
		
		private string GetGoogleIABPriceString(string productId)
		{
			if (GemGoogleIABEvent.SkuInfo != null && GemGoogleIABEvent.SkuInfo.Count > 0) {
				foreach ( GoogleSkuInfo si in GemGoogleIABEvent.SkuInfo ) {
					if (si.productId == productId) {
						return si.price;
					}
				}
			}
			// Shown when the SKU list is missing or has no matching product.
			return "--";
		}
		
		/// <summary>
		/// Sound played by OnDelBtnClick.
		/// </summary>
		private string      	_seButtonCancel 		= "se_button_cancel";
		
		// 開く
		public void Open()
		{
			// _shopData must be set before Update runs, because every handler reads it.
			_shopData = GemGoogleIABEvent.ShopData;
			if (_shopData == null) {
				//ReStart時等々.ShopDataがnullの時がある.
				if (GemGoogleIABEvent.Instance != null) {
					GemGoogleIABEvent.Instance.SetShopData();
				}
				// If the data is still missing, Open returns without activating or animating the
				// panel.
				if (GemGoogleIABEvent.ShopData == null) {
					return;
				}
				_shopData = GemGoogleIABEvent.ShopData;
			}
			// Clearing this flag makes gemShopProc wait for a new inventory query before it
			// re-arms the item build.
			GemGoogleIABEvent.QueryInventorySucceededEventEnd = false;
			//表示アニメーション開始

			// アニメーションを取得
			TweenScale ts = Tweens.Find( item => item.tweenGroup == 0 );

			// 有効化
			ts.enabled = true;

			// 最初に戻す
			ts.ResetToBeginning();

			// The panel is activated, but its base and collider stay hidden until gemShopProc
			// builds the items.
			gameObject.SetActive(true);
			_goBase.SetActive(false);
			_collider.SetActive(false);
			
			//ショップ出品情報を更新する.
			_shopData.OnServerReloadShopLineup();
			// Update starts in reloadWaitProc, and after that gemShopProc checks the data and
			// builds the items.
			_isAutoReload = true;
			
			//アイテム表示に必要なshop情報更新のフラグON.
			_shopDataUpdate = true;
			//アイテム情報作成するフラグON.
			_shopItemUpdate = true;
			_enabled = true;
		}
		
		// 閉じる
		public void Close()
		{
			// アニメーションを取得
			TweenScale ts = Tweens.Find( item => item.tweenGroup == 1 );

			// Plays the hide tween and disables the back button so it can't be pressed again
			// during the close.
			ts.enabled = true;

			ts.ResetToBeginning(); 

			// 戻るボタン消す
			_goDelBtn.GetComponent< UIButton >().enabled = false;
			
			// OnTweenCloseFinished finishes the close by deactivating the panel.
			_enabled = false;
		}
		
		// 戻るボタン押下時.
		public void OnDelBtnClick()
		{
			// アニメーションを取得
			TweenScale ts = TweensDelBtn.Find( item => item.tweenGroup == 0 );

			// Plays the back button's group 0 tween, disables the button and plays the cancel
			// sound; OnDelBtnClickReturn plays group 1 to undo it.
			ts.enabled = true;

			ts.ResetToBeginning();
			
			// 戻るボタン消す
			_goDelBtn.GetComponent< UIButton >().enabled = false;
			
			// SE
			Director.SoundManager.Play(_seButtonCancel, 1.0f, 1.0f);
		}
		
		// 戻るボタン押下キャンセル時.
		public void OnDelBtnClickReturn()
		{
			// アニメーションを取得
			TweenScale ts = TweensDelBtn.Find( item => item.tweenGroup == 1 );

			ts.enabled = true;

			ts.ResetToBeginning();
		}
		
		// 戻るボタン終了
		public void OnDelBtnClickEnd()
		{
			// Pressing the back button closes the whole panel.
			Close();
		}

		// 表示アニメーション終了時
		public void OnTweenOpenFinished()
		{
			// 戻るボタンを有効にする
			_goDelBtn.GetComponent< UIButton>().enabled = true;
		}
		
		/// <summary>
		/// Hides the base and deactivates the panel, which stops Update; if a signal object is set,
		/// it then receives OnDelClick with this object.
		/// </summary>
		public void OnTweenCloseFinished()
		{
			_goBase.SetActive(false);
			gameObject.SetActive( false );

			// Without a signal object nobody is told that the shop closed.
			if ( _signalObject == null ) return;

			// 終了を通知
			_signalObject.SendMessage( "OnDelClick", gameObject );
		}

		/// <summary>
		/// On a confirm dialog OK starts the purchase; otherwise the dialog is cleared and the
		/// lineup is reloaded after an error or refetched for any other dialog.
		/// </summary>
		public void OnYesClick()
		{
			if (_isConfirmDialog) {
				confirmBuyGem();
			} else {
				clearDialog();
				if (_isErrorDialog) {
					reloadShopLineup();
				} else {
					regetShopLineup();
				}
			}
		}
		
		/// <summary>
		/// Cancel discards the dialog and refetches the lineup, so nothing is bought.
		/// </summary>
		public void OnNoClick()
		{
			clearDialog();
			regetShopLineup();
		}
	}
}

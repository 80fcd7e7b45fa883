/*
 * Builds the gem shop's product list from _shopData. For each lineup entry, ItemCreate copies a
 * prefab chosen by the entry's kind under _goScrollView and places it in a grid set by
 * _itemMaxColumn and _itemScrollRow. It then fills the copy's labels, sprites and extra gift
 * icons, and hands the entry, the shop and this object to every buy button inside it. Labels and
 * sprites are looked up by child name, and optional children missing from a prefab are skipped.
 * After the loop, the scroll view goes back to its start and scrolls only when there are more rows
 * than fit.
 */
using UnityEngine;

using static gv;
using Pluto.Model;

namespace Pluto.Gatsha
{
	// GemShop画面 商品一覧の作成.
	public partial class GemShopCommon
	{
		//商品出品画面の商品一覧を作成する.
		//ショップ出品情報1件につき商品1個をスクロールビューに並べる.
		private void ItemCreate()
		{
			//前回の商品を消す.
			ItemDel();

			// With no shop data, the old items are still removed and the scroll view is left as it
			// was.
			if (_shopData == null) {
				return;
			}

			// itemCnt gives each item its grid slot and, at the end, the row count for the scroll
			// check.
			int itemCnt = 0;
			foreach (ShopLineup item in _shopData.ShopLineupList) {
				//商品の種類に合わせたコピー元.
				GameObject clone = NGUITools.AddChild(_goScrollView, getShopItemPrefab(item));
				//期間限定の表示更新(updateShopLineupTime)で探す名前.
				clone.name = string.Format("ShopItem{0}", item.Id);
				clone.transform.localPosition = getShopItemPos(itemCnt);
				clone.SetActive(true);

				setShopItem(clone, item);
				//購入ボタンに商品とショップを渡す(OnGemBuyClickEndが使う).
				foreach (GemBuyBtnClick buyBtn in clone.GetComponentsInChildren< GemBuyBtnClick >(true)) {
					// Every GemBuyBtnClick under the copy gets the same entry and shop, including
					// buttons on inactive objects, because GetComponentsInChildren is passed true.
					buyBtn.ShopData = _shopData;
					buyBtn.BuyData = item;
					buyBtn.ShopSignalObj = gameObject;
				}

				_scrollIconList.Add(clone);
				itemCnt++;
			}

			//スクロールビューを先頭に戻す.
			resetScrollView(itemCnt);

			//期間限定の商品の価格と残り時間を表示.
			updateShopLineupTime();
		}

		//商品の種類に合わせたコピー元.
		private GameObject getShopItemPrefab(ShopLineup item)
		{
			// Monthly is checked first, so a monthly entry that has added gifts still uses the
			// monthly prefab.
			if (item.GemForm == GemForm.Monthly) {	//月額.
				return _goShopItemMonthly;
			}
			if (getAddGiftNum(item) > 0) {	//追加オマケ付き.
				return _goShopItemBonus;
			}
			return _goShopItemNormal;
		}

		//宝石の追加オマケの数.
		private int getAddGiftNum(ShopLineup item)
		{
			// Each of the three slots is checked on its own, so the result is 0 to 3 even when an
			// earlier slot is empty.
			int addNum = 0;
			if (item.AddGiftType1 != GiftType.None) addNum++;
			if (item.AddGiftType2 != GiftType.None) addNum++;
			if (item.AddGiftType3 != GiftType.None) addNum++;
			return addNum;
		}

		//商品の表示位置.
		//左から_itemMaxColumn個並べたら次の行へ.先頭_itemScrollRow行でスクロールビューが埋まるように上から並べる.
		private Vector3 getShopItemPos(int itemCnt)
		{
			// With _itemMaxColumn 3 and _itemScrollRow 2, item 4 is column 1, row 1. That gives x
			// = (1 - 1) * _itemNormalOfsX = 0 and y = (1 - 0.5) * _itemNormalOfsY, while row 0
			// gets y = -0.5 * _itemNormalOfsY. Columns are centred on x = 0, and the first
			// _itemScrollRow rows are centred on y = 0.
			int column = itemCnt % _itemMaxColumn;
			int row = itemCnt / _itemMaxColumn;
			float x = (column - (_itemMaxColumn - 1) * 0.5f) * _itemNormalOfsX;
			float y = (row - (_itemScrollRow - 1) * 0.5f) * _itemNormalOfsY;
			return new Vector3(x, y, 0.0f);
		}

		//商品1個の表示内容を設定する.
		private void setShopItem(GameObject clone, ShopLineup item)
		{
			// Find gives null for a missing child, and .gameObject then throws. So BoxBg,
			// PriceTag, PriceFont and TimeLimit must exist in every shop prefab, unlike the
			// children looked up through setItemLabel and setItemSprite.
			GameObject boxBg = clone.transform.Find( "BoxBg" ).gameObject;

			//商品名.
			setItemLabel(boxBg, "NameFont", Localized.Text(item.Name));
			//宝石の数(月額は1日分).
			setItemLabel(boxBg, "GemNumFont", item.GiftCount.ToString());
			//商品アイコン.
			setItemSprite(boxBg, "ItemIcon", item.ItemIcon);
			//お得アイコン.
			setItemSprite(boxBg, "BonusIcon", (item.BonusIconId != "0") ? item.BonusIconId : string.Empty);

			//価格表示.
			GameObject priceTag = boxBg.transform.Find( "PriceTag" ).gameObject;
			// PriceFont must carry a UILabel; the price text is looked up by the entry's product
			// id.
			UILabel priceFnt = priceTag.transform.Find( "PriceFont" ).GetComponent< UILabel >();
			priceFnt.text = getPriceString(item.ProductId);
			//期間限定の残り時間(内容はupdateShopLineupTimeで設定).
			priceTag.transform.Find( "TimeLimit" ).gameObject.SetActive(item.TimeLimit);
			//数量限定の残り個数.
			Transform countLimit = priceTag.transform.Find( "CountLimit" );
			// CountLimit is optional in a prefab; when it is present, it shows only for
			// count-limited entries, with LastCount as the number shown.
			if (countLimit != null) {
				countLimit.gameObject.SetActive(item.CountLimit);
				if (item.CountLimit) {
					setItemLabel(countLimit.gameObject, "Count", item.LastCount.ToString());
				}
			}

			//追加オマケのアイコン.
			setAddGiftIcon(clone, item);
		}

		//追加オマケのアイコンを左から並べる.
		private void setAddGiftIcon(GameObject clone, ShopLineup item)
		{
			const float iconOfsX = 84.0f;	//アイコンの間隔.
			const float iconPosY = -24.0f;	//アイコンの高さ.
			int addNum = getAddGiftNum(item);
			if (addNum <= 0) {
				return;
			}
			// Icons are centred on x = 0: with 3 gifts, x starts at -(3 - 1) * 84 * 0.5 = -84 and
			// gives -84, 0, 84; with 2 gifts, it gives -42, 42.
			float x = -(addNum - 1) * iconOfsX * 0.5f;
			// Slots are walked 1 to 3 in order, and x moves only after a set slot, so icons sit
			// side by side without gaps for empty slots.
			for (int idx = 1; idx <= 3; idx++) {
				GiftType giftType = GiftType.None;
				string giftModelId = "0";
				long giftCount = 0;
				long monsterLevel = 0;
				switch (idx) {
				case 1:
					giftType = item.AddGiftType1;
					giftModelId = item.AddGiftModelId1;
					giftCount = item.AddGiftCount1;
					monsterLevel = item.AddGiftMonsterLevel1;
					break;
				case 2:
					giftType = item.AddGiftType2;
					giftModelId = item.AddGiftModelId2;
					giftCount = item.AddGiftCount2;
					monsterLevel = item.AddGiftMonsterLevel2;
					break;
				case 3:
					giftType = item.AddGiftType3;
					giftModelId = item.AddGiftModelId3;
					giftCount = item.AddGiftCount3;
					monsterLevel = item.AddGiftMonsterLevel3;
					break;
				}
				if (giftType == GiftType.None) {
					continue;
				}
				Vector3 pos = new Vector3(x, iconPosY, 0.0f);
				// Only Monster gifts use the icon with a monster level; every other set type gets
				// an item icon with its count.
				if (giftType == GiftType.Monster) {
					SetMonsterIcon(clone, giftModelId, monsterLevel, pos);
				} else {	//アイテム・かけら.
					SetItemIcon(clone, giftModelId, giftCount, pos);
				}
				x += iconOfsX;
			}
		}

		//商品の文字表示.プレハブに無い項目は表示しない.
		private void setItemLabel(GameObject parent, string name, string text)
		{
			// A missing child, or a child without a UILabel, is skipped, so one label name can
			// serve prefabs that lack it.
			Transform child = parent.transform.Find( name );
			if (child == null) {
				return;
			}
			UILabel label = child.GetComponent< UILabel >();
			if (label != null) {
				label.text = text;
			}
		}

		//商品の画像表示.画像名が無ければ隠す.
		private void setItemSprite(GameObject parent, string name, string spriteName)
		{
			Transform child = parent.transform.Find( name );
			if (child == null) {
				return;
			}
			// A null or empty name hides the child; the sprite name is set only when the child is
			// shown, so a hidden icon keeps its previous name.
			bool disp = !string.IsNullOrEmpty(spriteName);
			child.gameObject.SetActive(disp);
			UISprite sprite = child.GetComponent< UISprite >();
			if (disp && sprite != null) {
				sprite.spriteName = spriteName;
			}
		}

		//スクロールビューを先頭に戻す.
		//画面に収まる行数(_itemScrollRow)以下ならスクロールさせない.
		private void resetScrollView(int itemCnt)
		{
			UIScrollView scrollView = _goScrollView.GetComponent< UIScrollView >();
			if (scrollView == null) {
				return;
			}
			// This is ceiling division: 7 items in 3 columns give (7 + 2) / 3 = 3 rows, and 0
			// items give 0 rows.
			int rowNum = (itemCnt + _itemMaxColumn - 1) / _itemMaxColumn;
			// Scrolling is off when every row fits, for example 3 rows with _itemScrollRow 3.
			// ResetPosition still runs either way, so the content returns to its start.
			scrollView.enabled = (rowNum > _itemScrollRow);
			scrollView.ResetPosition();
		}
	}
}

/*
 * Handles a tap on a gem shop purchase button. OnGemBuyClick publishes ShopData to the static
 * GemGoogleIABEvent.ShopData and returns if ShopData.GemBuyNow is set. Otherwise it sets the mask,
 * plays the tap tween and the decide sound. When the tween finishes, OnGemBuyClickEnd rejects an
 * item whose time limit has passed with an error dialog. If the item is still on sale, it stores
 * the item, requests a developer payload from the server, then opens the confirm dialog. The three
 * properties must be assigned before the button is tapped.
 */
using System;
using UnityEngine;

using Pluto.Model;
using Pluto.Gatsha;

public class GemBuyBtnClick : MonoBehaviour {

	/// <summary>
	/// Shared shop state; its GemBuyNow, SetMask, ShopBuyData and ShopCommonObj are used here.
	/// </summary>
	private GemShopLoad			_shopData;						///< ショップデータ
	private ShopLineup			_buyData;						///< 購入データ
	/// <summary>
	/// The item's UI object; its GemShopCommon opens the error or confirm dialog.
	/// </summary>
	private GameObject			_shopSignalObj;					///< 購入データ単品

	private string	_seButtonDecide = "se_button_decide";

	/// <summary>
	/// Read without a null check in OnGemBuyClick, so it must be set before a tap.
	/// </summary>
	public GemShopLoad ShopData
	{
		set{ _shopData = value; }
		get{ return _shopData; }
	}
	
	public ShopLineup BuyData
	{
		set{ _buyData = value; }
		get{ return _buyData; }
	}

	public GameObject ShopSignalObj
	{
		set{ _shopSignalObj = value; }
		get{ return _shopSignalObj; }
	}

	/***************************************************
	 * OnGemBuyClick
	 ***************************************************/
	public void OnGemBuyClick()
	{
		// 初回登録用変数(URLを登録するので必要)
		GemGoogleIABEvent.ShopData = ShopData;

		// 今すぐ更新かどうか
		if(ShopData.GemBuyNow == true)
		{
			// Returns before the mask and tween, so nothing visible happens while GemBuyNow is
			// set.
			return;
		}
		ShopData.SetMask(true);

		// ボタン拡縮演出
		TweenScale scale = GetComponent<TapReaction>().ReleaseTween;
		scale.ResetToBeginning();
		scale.PlayForward();
		// The purchase flow continues only in the tween's onFinished callback.
		EventDelegate.Add(scale.onFinished, OnGemBuyClickEnd);

		// SE再生
		Director.SoundManager.Play(_seButtonDecide, 1.0f, 1.0f);
	}

	/*************************************************
	 * OnGemBuyClickEnd
	 *************************************************/
	private void OnGemBuyClickEnd()
	{
		// Without shop data or an item object, the tween ends and nothing more happens.
		if(ShopData != null && _shopSignalObj != null)
		{
			GemShopCommon common = _shopSignalObj.transform.GetComponent<GemShopCommon>();

			if(BuyData.TimeLimit == true)
			{
				// タイムリミットありの場合、終了してないかの判定
				DateTime	now = NxDateTime.TaipeiNow();
				string		time = now.ToString("yyyy-MM-dd HH:mm:ss");
				// Formatting to seconds and parsing back drops fractions of a second before the
				// comparison.
				DateTime	tmpNow = DateTime.Parse(time);

				// Expiry includes the exact second: if LastTime equals the truncated now, the
				// difference is 0 and the purchase is refused.
				if( (BuyData.LastTime - tmpNow).TotalSeconds <= 0)
				{
					common.setErrorDialog("ShopBuyNot");
					return;
				}
			}

			// 変数を渡す
			ShopData.ShopBuyData = BuyData;
			// The static field is set again and the item object attached before the payload
			// request uses them.
			GemGoogleIABEvent.ShopData = ShopData;
			GemGoogleIABEvent.ShopData.ShopCommonObj = _shopSignalObj;

			// アイテム登録
			GemGoogleIABEvent.ShopData.OnServerGetDeveloperPayload();

			// ダイアログ開く
			common.setConfirmDialog(BuyData);
		}
	}
}

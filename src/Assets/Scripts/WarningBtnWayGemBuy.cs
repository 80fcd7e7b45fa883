/*
 * Opens a gem purchase confirmation dialog; Yes sets GemStoreKitEvent.ShopData.GemBuyNow and
 * destroys this warning object, which OpenDialog recorded as _objClone.
 */
using Pluto.Model;
using UnityEngine;

public class WarningBtnWayGemBuy : MonoBehaviour
{
	[SerializeField] private GameObject	_dialogBase;
	private GameObject		_objClone;

	public void	OpenDialog()
	{
		_objClone = this.gameObject;
		DialogCommon common = _dialogBase.GetComponent<DialogCommon>();
		common.Open();
	}

	public void	OnYesClick()
	{
		GemStoreKitEvent.ShopData.GemBuyNow = true;
		if ( _objClone != null ) {
			DestroyImmediate ( _objClone , true );
			_objClone = null;
		}
	}
}

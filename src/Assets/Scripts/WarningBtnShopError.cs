/*
 * Opens a shop error dialog by id with optional message arguments, and removes its own GameObject
 * when either button is clicked.
 */
using Pluto.Model;
using UnityEngine;

public class WarningBtnShopError : MonoBehaviour
{
	[SerializeField] private GameObject	_dialogBase;
	private GameObject		_objClone;

	public DialogCommon getDialog()
	{
		return( _dialogBase.GetComponent<DialogCommon>());
	}

	public void	OpenDialog( string id , string[] args = null )
	{
		// Storing this GameObject makes either button destroy the whole warning. _objClone is then
		// nulled, so a second click does nothing.
		_objClone = this.gameObject;

		UIPanel	panel = _dialogBase.GetComponent<UIPanel>();
		panel.depth = 4000;
		DialogCommon common = _dialogBase.GetComponent<DialogCommon>();
		common.Id = id;
		if ( args != null ) {
			common.SetMessageArgs( args );
		}
		common.DialogUpdate();
		common.Open();
	}

	public void	OnYesClick()
	{
		if ( _objClone != null ) {
			DestroyImmediate ( _objClone , true );
			_objClone = null;
		}
	}

	public void OnNoClick()
	{
		if ( _objClone != null ) {
			DestroyImmediate ( _objClone , true );
			_objClone = null;
		}
	}
}

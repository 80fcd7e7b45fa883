/*
 * Shows the completion dialog after a gem or gear exchange. Update watches GatshaData's dialog
 * flag, fills the shared dialog with a message id and the localized item name, and opens it. The
 * yes button clears both exchange records and hides the warning.
 */
using UnityEngine;
using Pluto.Model;

namespace Pluto.Gatsha
{
public class WarningBtnChangeItem : MonoBehaviour
{
	[SerializeField] private GameObject	_dialogBase;		// ダイアログBaseの参照

	private GatshaData	_gatshaData;	// GatshaDataの参照

	/// <summary>
	/// 初期化イベント
	/// </summary>
	private void Start()
	{
		_gatshaData = GameObject.Find("GatshaData").GetComponent<GatshaData>();
	}

	/// <summary>
	/// フレーム更新
	/// </summary>
	private void Update()
	{
		if(_gatshaData != null && _gatshaData.DialogUpdateFlag)
		{
			// Cleared before rebuilding, so the dialog opens once each time the flag is set.
			_gatshaData.DialogUpdateFlag = false;
			DialogUpdateBase();
		}
	}

	/// <summary>
	/// ダイアログDialogUpdateBase
	/// </summary>
	private void DialogUpdateBase()
	{
		DialogCommon	baseDialog = _dialogBase.GetComponent<DialogCommon>();

		baseDialog.MessageArgs.Clear();
		// Gem wins when both are set. With neither set, the dialog opens with its previous Id and
		// no arguments.
		if(_gatshaData.GemChangeData != null)
		{
			baseDialog.Id = "ShopChangeCompGem";
			baseDialog.MessageArgs.Add( Localized.Text(_gatshaData.GemChangeData.Name) );
		}
		else if(_gatshaData.GearChangeData != null)
		{
			baseDialog.Id = "ShopChangeCompGear";
			baseDialog.MessageArgs.Add( Localized.Text(_gatshaData.GearChangeData.Name) );
		}

		baseDialog.Open();
	}

	/// <summary>
	/// はい.
	/// </summary>
	public void OnYesClick()
	{
		SceneGatsha		sceneGatsha = GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();

		_gatshaData.GemChangeData   = null;
		_gatshaData.GearChangeData  = null;
		sceneGatsha.WarningDisp(false, "WarningChangeItem");
	}
}
}

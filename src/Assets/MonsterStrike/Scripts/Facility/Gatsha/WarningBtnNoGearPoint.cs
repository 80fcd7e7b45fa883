/*
 * Builds and shows the dialog shown when gear points fall short of the gear-change cost, with a
 * single button to close it. Start finds the shared GatshaData. Update rebuilds the dialog once
 * per raised DialogUpdateFlag. DialogUpdateBase clones _noGearPointBase under the dialog's Base
 * child, sets the gear icons and shows the owned gear against GearChangeData.Price, then opens the
 * DialogCommon. OnYesClick destroys the clone and hides the warning.
 */
using UnityEngine;
using Pluto.Menu;
using Pluto.Gatsha;

namespace Pluto.Gatsha
{
/// <summary>
/// 警告ボタン　強化ptが足りない場合
/// </summary>
public class WarningBtnNoGearPoint : MonoBehaviour
{
	[SerializeField]			GameObject		_dialogBase = null;		///< ダイアログ土台本体
	/// <summary>
	/// Prefab cloned on each rebuild; it needs FriendIcon1, FriendIcon2, HaveNum, NeedNum, Have and
	/// Need children.
	/// </summary>
	[SerializeField]			GameObject		_noGearPointBase = null;///< 強化pt不足本体

	private GatshaData				_gatshaData;						///< ガチャデータ
	
	/// <summary>
	/// The live clone; it is replaced on each rebuild and destroyed on Yes.
	/// </summary>
	private GameObject				_objClone = null;					///< 複製したダイアログ
	/// <summary>
	/// Applied to Base/Message after opening; Message is not re-enabled here.
	/// </summary>
	private Vector3					_textPos = new Vector3(0f,-16f,0f);	///< テキスト座標(強化ptだけ表示する)

	private string					_haveId = "GatshaHave";				///< 所持数ID
	private string					_needId = "GatshaNeed";				///< 必要ID

/*******************************************************************************************
 * Monoberhviarー
 *******************************************************************************************/
	/*************************************************
	 * Start
	 *************************************************/
	void Start()
	{
		// Throws if no object named GatshaData exists.
		_gatshaData = GameObject.Find("GatshaData").GetComponent<GatshaData>();
	}

	/*************************************************
	 * Update
	 *************************************************/
	void Update()
	{
		// One raised flag causes one rebuild; the flag is cleared first.
		if(_gatshaData != null && _gatshaData.DialogUpdateFlag == true)
		{
			_gatshaData.DialogUpdateFlag = false;		// 更新終了
			DialogUpdateBase();							// ベース更新
		}
	}

/*******************************************************************************************
 * ダイアログ関連
 *******************************************************************************************/
	/*************************************************
	 * DialogUpdateBase
	 *************************************************/
	private void DialogUpdateBase()
	{
		// Removes the previous clone immediately before a new one is added under Base.
		if(_objClone != null)
		{
			// 削除
			GameObject.DestroyImmediate(_objClone, true);
		}

		_objClone = null;
		GameObject parentObj = _dialogBase.transform.FindChild("Base").gameObject;		// 親オブジェクト
		GameObject childObj = NGUITools.AddChild(parentObj, _noGearPointBase);			// 子を生成

		// 数値化
		UILabel		label;
		GameObject	icon;

		// 値段
		long price = (long)_gatshaData.GearChangeData.Price;

		// Assigned before the icon and label lookups, so the clone is tracked even if a lookup
		// below throws.
		_objClone = childObj;
		// アイコン
		icon = childObj.transform.FindChild("FriendIcon1").gameObject;
		// The two children named FriendIcon both receive the gear icon via GatshaData.
		_gatshaData.SetGearIcon(icon);
		icon = childObj.transform.FindChild("FriendIcon2").gameObject;
		_gatshaData.SetGearIcon(icon);

		label = childObj.transform.FindChild("HaveNum").gameObject.GetComponent<UILabel>();
		// Owned gear comes from the player data; the cost is the gear-change price cast to long.
		label.text = UniqueComponent<gv>.Instance.My.Gear.ToString();
		label = childObj.transform.FindChild("NeedNum").gameObject.GetComponent<UILabel>();
		label.text = price.ToString();

		// テキスト取得
		ResourceCache cache = Director.TextResource;
		// Without a cached DialogText list, the captions keep the prefab's text.
		if(!cache.IsEmpty)
		{
			// 所持
			DialogDataList list = cache.GetResource("DialogText", typeof(DialogDataList)) as DialogDataList;
			if(list != null)
			{
				label = childObj.transform.FindChild("Have").gameObject.GetComponent<UILabel>();
				label.text = list.GetMessage(_haveId);
				// 必要
				label = childObj.transform.FindChild("Need").gameObject.GetComponent<UILabel>();
				label.text = list.GetMessage(_needId);
			}
		}

		DialogCommon	common = _dialogBase.GetComponent<DialogCommon>();
		// Opened after every label is set, then Message is moved.
		common.Open();
		// レイアウト調整
		GameObject baseObj = _dialogBase.transform.FindChild("Base/Message").gameObject;
		baseObj.transform.localPosition = _textPos;
	}


/*******************************************************************************************
 * Click
 *******************************************************************************************/
	/*************************************************
	 * OnYesClick
	 *************************************************/
	public void OnYesClick()
	{
		SceneGatsha		scena = GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();

		// ダイアログを削除する
		if(_objClone != null)
		{
			// 削除
			GameObject.DestroyImmediate(_objClone, true);
			_objClone = null;
		}

		// The only button: destroy the clone, then hide the warning.
		scena.WarningDisp(false, "WarningGearNoPoint");
	}
}
}

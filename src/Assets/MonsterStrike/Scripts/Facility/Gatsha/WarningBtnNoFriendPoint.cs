/*
 * Builds and shows the dialog shown when friendship points fall short of a friend gacha's cost,
 * then closes it on either button. Start finds the shared GatshaData. Update rebuilds the dialog
 * once each time DialogUpdateFlag is raised, clearing the flag first. DialogUpdateBase clones
 * _noFriendPointBase under the dialog's Base child, works out the single or ten-pull price and
 * shows the owned points against it. Both click handlers destroy the clone and then hide the same
 * warning.
 */
using UnityEngine;
using Pluto.Menu;
using Pluto.Gatsha;

namespace Pluto.Gatsha
{
/// <summary>
/// 警告ボタン　友情ptが足りない場合
/// </summary>
public class WarningBtnNoFriendPoint : MonoBehaviour
{
	[SerializeField]			GameObject		_dialogBase = null;	///< ダイアログ土台本体
	/// <summary>
	/// Prefab cloned on every rebuild; it must have HaveNum, NeedNum, Have and Need children.
	/// </summary>
	[SerializeField]			GameObject		_noFriendPointBase = null;		///< 友情pt不足本体

	private GatshaData				_gatshaData;						///< ガチャデータ
	
	/// <summary>
	/// The live clone; it is destroyed before any new one is made, and on both clicks.
	/// </summary>
	private GameObject				_objClone = null;					///< 複製したダイアログ
	/// <summary>
	/// Applied to Base/Message after the dialog opens.
	/// </summary>
	private Vector3					_textPos = new Vector3(0f,-16f,0f);	///< テキスト座標(レアリティは表示しない)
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
		// The flag is cleared before rebuilding, so one raise gives one rebuild.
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
		// DestroyImmediate clears the previous clone at once so it is gone before the new one is
		// added.
		if(_objClone != null)
		{
			// 削除
			GameObject.DestroyImmediate(_objClone, true);
		}
		
		_objClone = null;
		GameObject parentObj = _dialogBase.transform.FindChild("Base").gameObject;		// 親オブジェクト
		GameObject childObj = NGUITools.AddChild(parentObj, _noFriendPointBase);		// 子を生成
		_objClone = childObj;


		// 数値化
		UILabel		label;

		// 値段
		long price;
		// PullTenFlag picks the ten-pull or single info. Both use the same fallback,
		// FriendGachaPrice, with no times-ten factor.
		if( _gatshaData.PullTenFlag == true )
		{
			// 友情ガチャ(10連)
			if(_gatshaData.GatshaInfoFriTen != null)
			{
				price = _gatshaData.GatshaInfoFriTen.Price;

				// A first-time price replaces the normal price when IsFirstPrice is set.
				if(_gatshaData.GatshaInfoFriTen.IsFirstPrice == true)
				{
					price = _gatshaData.GatshaInfoFriTen.FirstPrice;
				}
				// Only a negative price falls back; zero is shown as is.
				if(price < 0)
				{
					// 念の為
					price = UniqueComponent<gv>.Instance.Config.FriendGachaPrice;
				}
			}
			else
			{
				// 念の為
				price = UniqueComponent<gv>.Instance.Config.FriendGachaPrice;
			}
		}
		else
		{
			// 友情ガチャ(単発)
			if(_gatshaData.GatshaInfoFriOne != null)
			{
				price = _gatshaData.GatshaInfoFriOne.Price;

				if(_gatshaData.GatshaInfoFriOne.IsFirstPrice == true)
				{
					price = _gatshaData.GatshaInfoFriOne.FirstPrice;
				}
				if(price < 0)
				{
					// 念の為
					price = UniqueComponent<gv>.Instance.Config.FriendGachaPrice;
				}
			}
			else
			{
				// 念の為
				price = UniqueComponent<gv>.Instance.Config.FriendGachaPrice;
			}
		}

		label = childObj.transform.FindChild("HaveNum").gameObject.GetComponent<UILabel>();
		// Owned friendship points come from the player data, not from GatshaData.
		label.text = UniqueComponent<gv>.Instance.My.FriendPoint.ToString();
		label = childObj.transform.FindChild("NeedNum").gameObject.GetComponent<UILabel>();
		label.text = price.ToString();

		// テキスト取得
		ResourceCache cache = Director.TextResource;
		// Without a cached DialogText list, the Have and Need captions keep the prefab's text.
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
		// The dialog is opened only after all labels are filled.
		common.Open();
		// レイアウト調整
		GameObject baseObj = _dialogBase.transform.FindChild("Base/Message").gameObject;
		baseObj.transform.localPosition = _textPos;
		// Message is both moved and re-enabled here, unlike the limited-gacha confirm.
		baseObj.SetActive(true);	// 友情ptだけ表示する
	}

	
/*******************************************************************************************
 * Click
 *******************************************************************************************/
	/*************************************************
	 * OnYesClick
	 *************************************************/
	public void OnYesClick()
	{
		// Yes and No act the same: destroy the clone, then hide the warning.
		SceneGatsha		scena = GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();

		// ダイアログを削除する
		if(_objClone != null)
		{
			// 削除
			GameObject.DestroyImmediate(_objClone, true);
			_objClone = null;
		}

		scena.WarningDisp(false, "WarningGatshaNoPoint");
	}

	/*************************************************
	 * OnNoClick
	 *************************************************/
	public void OnNoClick()
	{
		SceneGatsha		scena = GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();

		// ダイアログを削除する
		if(_objClone != null)
		{
			// 削除
			GameObject.DestroyImmediate(_objClone, true);
			_objClone = null;
		}

		scena.WarningDisp(false, "WarningGatshaNoPoint");
	}
}
}

/*
 * Builds and shows the dialog shown when raid points or special gacha tickets fall short, then
 * closes it on either button. Start finds the shared GatshaData, and Update rebuilds the dialog
 * once per raised DialogUpdateFlag. DialogUpdateBase clones _noRaidPointBase and branches on
 * UnderBtnId. Raid uses the raid-point icon, owned raid points and the raid price; Special uses
 * the ticket item's icon, the ticket count and the special price. It then sets DialogCommon.Id to
 * match and opens the dialog. Both click handlers destroy the clone and hide the same warning.
 */
using UnityEngine;
using Pluto.Menu;
using Pluto.Gatsha;

namespace Pluto.Gatsha
{
/// <summary>
/// 警告ボタン　レイドポイントが足りない場合
/// </summary>
public class WarningBtnNoRaidPoint : MonoBehaviour
{
	[SerializeField]			GameObject		_dialogBase = null;		///< ダイアログ土台本体
	/// <summary>
	/// Prefab cloned on each rebuild; it needs RaidIcon1, RaidIcon2, HaveNum, NeedNum, Have and
	/// Need children.
	/// </summary>
	[SerializeField]			GameObject		_noRaidPointBase = null;///< レイドpt不足本体

	private GatshaData				_gatshaData;						///< ガチャデータ
	
	/// <summary>
	/// The live clone; it is destroyed before each rebuild and on both clicks.
	/// </summary>
	private GameObject				_objClone = null;					///< 複製したダイアログ
	/// <summary>
	/// Applied to Base/Message after opening, which is then re-enabled.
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
		// Cleared before rebuilding so each raise gives a single rebuild.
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
		// Removes the old clone at once before adding the new one.
		if(_objClone != null)
		{
			// 削除
			GameObject.DestroyImmediate(_objClone, true);
		}

		_objClone = null;
		GameObject parentObj = _dialogBase.transform.FindChild("Base").gameObject;		// 親オブジェクト
		GameObject childObj = NGUITools.AddChild(parentObj, _noRaidPointBase);			// 子を生成

		// 数値化
		UILabel		label;
		GameObject	icon;

		// 値段
		long price = 100;


		// The clone is tracked before the branch, so later clicks can still destroy it.
		_objClone = childObj;

		// レイドか特殊で分ける場合
		switch(_gatshaData.UnderBtnId)
		{
		// If UnderBtnId is neither Raid nor Special, price stays 100, the icons and HaveNum keep
		// the prefab's content, and common.Id is left unchanged.
		case GatshaData.UnderBtnIdType.Raid:
			// 値段

			if ( _gatshaData.PullTenFlag == true )
			{
				// レイドガチャ
				price = UniqueComponent<gv>.Instance.Config.RaidGachaPrice;

				// Raid uses the config RaidGachaPrice for both single and ten-pull, with no
				// times-ten factor. Server info overrides it, and a first-time price overrides
				// that.
				if (_gatshaData.GatshaInfoRaidTen != null)
				{
					price = _gatshaData.GatshaInfoRaidTen.Price;

					if ( _gatshaData.GatshaInfoRaidTen.IsFirstPrice == true )
					{
						price = _gatshaData.GatshaInfoRaidTen.FirstPrice;
					}
				}
				// Raid falls back only on a negative price; zero is shown as is.
				if(price < 0)
				{
					// 念の為
					price = UniqueComponent<gv>.Instance.Config.RaidGachaPrice;
				}
			}
			else
			{
				// レイドガチャ
				price = UniqueComponent<gv>.Instance.Config.RaidGachaPrice;

				if (_gatshaData.GatshaInfoRaidOne != null)
				{
					price = _gatshaData.GatshaInfoRaidOne.Price;

					if ( _gatshaData.GatshaInfoRaidOne.IsFirstPrice == true )
					{
						price = _gatshaData.GatshaInfoRaidOne.FirstPrice;
					}
				}
				if(price < 0)
				{
					// 念の為
					price = UniqueComponent<gv>.Instance.Config.RaidGachaPrice;
				}
			}
			

			// アイコン
			icon = childObj.transform.FindChild("RaidIcon1").gameObject;
			// Raid icons use a fixed sprite name rather than an item model.
			_gatshaData.SetItemAtlas(icon, "TMB_point_raid_1");
			icon = childObj.transform.FindChild("RaidIcon2").gameObject;
			_gatshaData.SetItemAtlas(icon, "TMB_point_raid_1");
			label = childObj.transform.FindChild("HaveNum").gameObject.GetComponent<UILabel>();
			label.text = UniqueComponent<gv>.Instance.My.RaidPoint.ToString();
			break;
		case GatshaData.UnderBtnIdType.Special:
			// 値段

			if ( _gatshaData.PullTenFlag == true )
			{
				// 10連
				price = UniqueComponent<gv>.Instance.Config.SpecialGachaPrice * 10;

				// Special starts at ten times SpecialGachaPrice for ten pulls; server info and a
				// first-time price override it as in Raid.
				if (_gatshaData.GatshaInfoSpTen != null)
				{
					price = _gatshaData.GatshaInfoSpTen.Price;

					if ( _gatshaData.GatshaInfoSpTen.IsFirstPrice == true )
					{
						price = _gatshaData.GatshaInfoSpTen.FirstPrice;
					}
				}
				// Special also falls back on zero. For example, a server price of 0 with a config
				// price of 50 shows 500 for ten pulls.
				if(price <= 0)
				{
					// 念の為
					price = UniqueComponent<gv>.Instance.Config.SpecialGachaPrice * 10;
				}
			}
			else
			{
				// 1回
				price = UniqueComponent<gv>.Instance.Config.SpecialGachaPrice;

				if (_gatshaData.GatshaInfoSpOne != null)
				{
					price = _gatshaData.GatshaInfoSpOne.Price;

					if ( _gatshaData.GatshaInfoSpOne.IsFirstPrice == true )
					{
						price = _gatshaData.GatshaInfoSpOne.FirstPrice;
					}
				}
				if(price <= 0)
				{
					// 念の為
					price = UniqueComponent<gv>.Instance.Config.SpecialGachaPrice;
				}
			}
			

			// アイコン
			icon = childObj.transform.FindChild("RaidIcon1").gameObject;
			// Both icons and the owned count come from SpGatshaTicketItem, so this branch needs it
			// to be set.
			_gatshaData.SetItemAtlas(icon, _gatshaData.SpGatshaTicketItem.ItemModel);
			icon = childObj.transform.FindChild("RaidIcon2").gameObject;
			_gatshaData.SetItemAtlas(icon, _gatshaData.SpGatshaTicketItem.ItemModel);
			label = childObj.transform.FindChild("HaveNum").gameObject.GetComponent<UILabel>();
			label.text = _gatshaData.SpGatshaTicketItem.Count.ToString();
			break;
		}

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
		// The Id is set before Open, so the dialog opens under the id matching the branch.
		switch(_gatshaData.UnderBtnId)
		{
		case GatshaData.UnderBtnIdType.Raid:
			common.Id = "GatshaNoRaidPoint";
			break;
		case GatshaData.UnderBtnIdType.Special:
			common.Id = "GatshaNoTicket";
			break;
		}
		common.Open();
		// レイアウト調整
		GameObject baseObj = _dialogBase.transform.FindChild("Base/Message").gameObject;
		baseObj.transform.localPosition = _textPos;
		baseObj.SetActive(true);	// レイドptだけ表示する
	}


/*******************************************************************************************
 * Click
 *******************************************************************************************/
	/*************************************************
	 * OnYesClick
	 *************************************************/
	public void OnYesClick()
	{
		// Yes and No behave the same: destroy the clone, then hide the warning.
		SceneGatsha		scena = GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();

		// ダイアログを削除する
		if(_objClone != null)
		{
			// 削除
			GameObject.DestroyImmediate(_objClone, true);
			_objClone = null;
		}

		scena.WarningDisp(false, "WarningGatshaNoRaidPoint");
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

		scena.WarningDisp(false, "WarningGatshaNoRaidPoint");
	}
}
}

/*
 * Builds and shows the confirmation dialog for drawing the limited gacha with tickets, and starts
 * the server draw once the player confirms. Start looks up the shared GatshaData. Each frame,
 * Update checks its DialogUpdateFlag, clears it and rebuilds the dialog, so each raised flag
 * causes exactly one rebuild. DialogUpdateBase clones _confirmBase under the dialog's Base child
 * and fills in the owned ticket count, the cost and the remainder. It shifts labels and icons to
 * fit long numbers, then opens the DialogCommon. Both click handlers hide the warning and destroy
 * the clone; only Yes requests the draw.
 */
using UnityEngine;
using Pluto.Menu;
using Pluto.Gatsha;

namespace Pluto.Gatsha
{
/// <summary>
/// 警告ボタン　限定ガチャ Confirm
/// </summary>
public class WarningBtnLimitGatshaConf : MonoBehaviour
{
	/// <summary>
	/// The dialog frame. Its Base child receives the clone, and its DialogCommon is opened after
	/// filling.
	/// </summary>
	[SerializeField]			GameObject		_dialogBase = null;	///< ダイアログ土台本体
	/// <summary>
	/// Prefab cloned on every rebuild. It must contain children named HaveNum, RestNum, UseNum,
	/// Have, Rest, first and GemIcon1 to GemIcon3.
	/// </summary>
	[SerializeField]			GameObject		_confirmBase = null;	///< Confirm本体

	/// <summary>
	/// Shared state found by object name in Start; stays null until Start has run, which Update
	/// guards against.
	/// </summary>
	private GatshaData		_gatshaData;						///< ガチャデータ

	/// <summary>
	/// The one live clone. Each rebuild or click destroys it first, so clones never stack under
	/// Base.
	/// </summary>
	private GameObject		_objClone = null;					///< 複製したダイアログ
	/// <summary>
	/// Shift per extra digit for RestNum and UseNum; RestNum negates it to move right.
	/// </summary>
	private const float     _gemIconOfsX = -12f;				///< 宝石アイコン座標オフセット_X(可変用)
	/// <summary>
	/// Shift per HaveNum digit beyond three, applied to HaveNum, GemIcon1 and Have.
	/// </summary>
	private const float     _gemIconOfsX2 = -16f;				///< 宝石アイコン座標オフセット_X2(可変用)
	/// <summary>
	/// Extra fixed shift added on top for GemIcon1 and Have so they clear the widened number.
	/// </summary>
	private const float     _gemIconOfsX3 = -24f;				///< 宝石アイコン座標オフセット_X3(可変用)

	/// <summary>
	/// Local position forced onto Base/Message after the dialog opens.
	/// </summary>
	private Vector3			_textPos = new Vector3(10.0f,6.0f,0.0f);		///< テキスト座標
	private string			_haveId = "GatshaHave";						///< 所持数ID
	private string			_restId = "GatshaRest";						///< 残数ID

/*******************************************************************************************
 * Monoberhviarー
 *******************************************************************************************/
	/*************************************************
	 * Start
	 *************************************************/
	void Start()
	{
		// Throws if no object named GatshaData exists; nothing else here retries the lookup.
		_gatshaData		= GameObject.Find("GatshaData").GetComponent<GatshaData>();
	}

	/*************************************************
	 * Update
	 *************************************************/
	void Update()
	{
		// The other warning classes in this folder read and clear the same flag, so if more than
		// one is active, only the first to update rebuilds.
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
		// DestroyImmediate removes the old clone at once, before the new one is added under the
		// same parent.
		if(_objClone != null)
		{
			// 削除
			GameObject.DestroyImmediate(_objClone, true);
		}

		_objClone = null;
		GameObject parentObj = _dialogBase.transform.FindChild("Base").gameObject;		// 親オブジェクト
		// NGUITools.AddChild instantiates the prefab under parentObj, so the clone takes Base's
		// layer and layout.
		GameObject childObj = NGUITools.AddChild(parentObj, _confirmBase);				// 子を生成
		_objClone = childObj;

		// 数値化
		float baseX = 0f;
		GameObject baseObj;
		GameObject labelObj;
		UILabel label;

		// 所持数
		labelObj = childObj.transform.FindChild("HaveNum").gameObject;
		label = childObj.transform.FindChild("HaveNum").gameObject.GetComponent<UILabel>();
		// Owned ticket count; its text length drives the shifts below.
		label.text = _gatshaData.LimitGatshaTicketItem.Count.ToString();

		// 桁数を調整
		if(label.text.Length > 3)
		{
			// 座標変更
			Vector3	pos = labelObj.transform.localPosition;
			// Example: a count of 1234 has 4 characters, so x = -16 * (4 - 3) = -16. HaveNum moves
			// 16 left, and GemIcon1 and Have move -16 + -24 = -40.
			float x = _gemIconOfsX2 * (label.text.Length - 3);
			pos.x += x;
			labelObj.transform.localPosition = pos;

			// 所持アイコン
			baseObj = childObj.transform.FindChild("GemIcon1").gameObject;
			pos = baseObj.transform.localPosition;
			pos.x += x + _gemIconOfsX3;
			baseObj.transform.localPosition = pos;

			// 所持テキスト
			baseObj = childObj.transform.FindChild("Have").gameObject;
			pos = baseObj.transform.localPosition;
			pos.x += x + _gemIconOfsX3;
			baseObj.transform.localPosition = pos;
		}

		// 所持アイコン
		baseObj = childObj.transform.FindChild("GemIcon1").gameObject;
		// All three gem icons show the limited ticket's item sprite.
		_gatshaData.SetItemAtlas(baseObj, _gatshaData.LimitGatshaTicketItem.ItemModel);
		// 数アイコン
		baseObj = childObj.transform.FindChild("GemIcon2").gameObject;
		_gatshaData.SetItemAtlas(baseObj, _gatshaData.LimitGatshaTicketItem.ItemModel);
		// 残数アイコン
		baseObj = childObj.transform.FindChild("GemIcon3").gameObject;
		_gatshaData.SetItemAtlas(baseObj, _gatshaData.LimitGatshaTicketItem.ItemModel);


		// 値段
		long price;
		// The ten-pull cost starts as ten times the config ticket price. Server info, when
		// present, overrides it, and a first-time price overrides that.
		if( _gatshaData.PullTenFlag == true )
		{
			// 限定ガチャ(10回)
			price = UniqueComponent<gv>.Instance.Config.PremiumLimitedGachaTicketPrice * 10;

			if(_gatshaData.GatshaInfoLimTicTen != null)
			{
				price = _gatshaData.GatshaInfoLimTicTen.Price;

				// A first-time price also turns on the clone's "first" marker; the marker is never
				// turned off here because each rebuild starts from a fresh clone.
				if(_gatshaData.GatshaInfoLimTicTen.IsFirstPrice == true)
				{
					price = _gatshaData.GatshaInfoLimTicTen.FirstPrice;
					baseObj = childObj.transform.FindChild("first").gameObject;
					baseObj.SetActive(true);
				}
			}
			// A negative server price falls back to the config price; zero is kept.
			if(price < 0)
			{
				// 念の為
				price = UniqueComponent<gv>.Instance.Config.PremiumLimitedGachaTicketPrice * 10;
			}
		}
		else
		{
			// 限定ガチャ(1回)
			price = UniqueComponent<gv>.Instance.Config.PremiumLimitedGachaTicketPrice;

			if(_gatshaData.GatshaInfoLimTicOne != null)
			{
				price = _gatshaData.GatshaInfoLimTicOne.Price;

				if(_gatshaData.GatshaInfoLimTicOne.IsFirstPrice == true)
				{
					price = _gatshaData.GatshaInfoLimTicOne.FirstPrice;
					baseObj = childObj.transform.FindChild("first").gameObject;
					baseObj.SetActive(true);
				}
			}
			if(price < 0)
			{
				// 念の為
				price = UniqueComponent<gv>.Instance.Config.PremiumLimitedGachaTicketPrice;
			}
		}

		// 残り数
		long rest = _gatshaData.LimitGatshaTicketItem.Count - price;
		// The remainder is owned count minus cost and can be negative; for example, 3 owned and a
		// cost of 5 shows -2.
		labelObj = childObj.transform.FindChild("RestNum").gameObject;
		label = childObj.transform.FindChild("RestNum").gameObject.GetComponent<UILabel>();
		label.text = rest.ToString();

		// 桁数を調整
		if(label.text.Length > 3)
		{
			// 座標変更
			Vector3	pos = labelObj.transform.localPosition;
			// The sign flip moves RestNum right. Example: 12345 has 5 characters, so x = -12 * 2 *
			// -1 = +24.
			float x = _gemIconOfsX * (label.text.Length - 3) * -1;
			pos.x += x;
			labelObj.transform.localPosition = pos;
		}

		// 数(消費数)
		label = childObj.transform.FindChild("UseNum").gameObject.GetComponent<UILabel>();
		label.text = price.ToString();

		// 桁数を調整
		{
			// 桁数
			float x = _gemIconOfsX * (label.text.Length - 1);		// -1はアイコンを含まない
			// ジェムアイコンだけ調整する
			GameObject gemIcon = childObj.transform.FindChild("GemIcon3").gameObject;
			// Only GemIcon3 moves: 1 digit gives 0; 50 gives -12; 500 gives -24.
			Vector3 pos = gemIcon.transform.localPosition;
			pos.x += x;
			gemIcon.transform.localPosition = pos;
		}


		// テキスト取得
		ResourceCache cache = Director.TextResource;
		// When the text cache is empty or has no DialogText list, the Have and Rest labels keep
		// the prefab's text.
		if(!cache.IsEmpty)
		{
			// 所持
			DialogDataList list = cache.GetResource("DialogText", typeof(DialogDataList)) as DialogDataList;
			if(list != null)
			{
				label = childObj.transform.FindChild("Have").gameObject.GetComponent<UILabel>();
				label.text = list.GetMessage(_haveId);
				// 残り
				label = childObj.transform.FindChild("Rest").gameObject.GetComponent<UILabel>();
				label.text = list.GetMessage(_restId);
			}
		}

		// Open runs after every label is filled; Message is repositioned only after opening.
		DialogCommon	common = _dialogBase.GetComponent<DialogCommon>();
		common.Open();

		// レイアウト調整
		baseObj = _dialogBase.transform.FindChild("Base/Message").gameObject;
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
		GatshaData		data = GameObject.Find("GatshaData").GetComponent<GatshaData>();

		// The direct root id is set before the draw request, so the scene knows which path started
		// it.
		scena.root_id = SceneGatsha.GATSHA_ROOT_ID.GATSHA_DIRECT;

		// Raised so GatshaData's own update refreshes the icons after the draw.
		_gatshaData.IconUpdateFlag = true;
		scena.WarningDisp(false, "WarningLimitGatshaConfirm");

		// ダイアログを削除する
		if(_objClone != null)
		{
			// 削除
			GameObject.DestroyImmediate(_objClone, true);
			_objClone = null;
		}

		// Called last, after the dialog is hidden and the clone destroyed.
		data.OnServerDrawLimitGatsha();
	}

	/*************************************************
	 * OnNoClick
	 *************************************************/
	public void OnNoClick()
	{
		SceneGatsha		scena = GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();
		// No only hides the warning and discards the clone; no flags change.
		scena.WarningDisp(false, "WarningLimitGatshaConfirm");

		// ダイアログを削除する
		if(_objClone != null)
		{
			// 削除
			GameObject.DestroyImmediate(_objClone, true);
			_objClone = null;
		}
	}
}
}

/*
 * Builds and answers the friend-point gacha confirmation. On GatshaData's dialog flag it destroys
 * any previous copy, adds the confirm prefab under the dialog's Base, and fills it with the friend
 * points held, the price of a one or ten pull and what would be left, shifting labels for long
 * numbers. Yes sets the direct-draw route, destroys the copy and requests the friend draw; no only
 * closes and destroys.
 */
using UnityEngine;
using Pluto.Model;

namespace Pluto.Gatsha
{
public class WarningBtnFriendGatshaConf : MonoBehaviour
{
	[SerializeField] private GameObject _dialogBase;	// ダイアログBaseの参照
	[SerializeField] private GameObject _confirmBase;	// ダイアログBaseの参照

	private GatshaData	_gatshaData;	// GatshaDataの参照
	/// <summary>
	/// Current confirm prefab copy under the dialog's Base, or null when none is shown.
	/// </summary>
	private GameObject	_objClone;
	private Vector3		_textPos = new Vector3(10, 6, 0);
	private float		_gemIconOfsX = -14;
	private float		_gemIconOfsX2 = -16;
	private float		_gemIconOfsX3 = -24;

	private string		_haveId = "GatshaHave";
	private string		_restId = "GatshaRest";

	/// <summary>
	/// 初期化イベント
	/// </summary>
	private void Start()
	{
		_gatshaData = GameObject.Find("GatshaData").GetComponent<GatshaData>();
	}

	private void Update()
	{
		if(_gatshaData != null && _gatshaData.DialogUpdateFlag)
		{
			_gatshaData.DialogUpdateFlag = false;
			// Runs only once per raise, since the flag is cleared first.
			DialogUpdateBase();
		}
	}

	private void DialogUpdateBase()
	{
		Vector3		pos;
		float		ofs;
		GameObject	parent;
		GameObject	tag;
		UILabel		numLabel;
		long		now_num,ten_num;
		// テキストアーカイブ情報
		ResourceCache	rc;
		DialogDataList	dl;
		
		// ダイアログObjectの動的再生成
		if(_objClone != null) {
			Object.DestroyImmediate(_objClone, true);
		}
		_objClone = null;
		GameObject	baseDialogObject = _dialogBase.transform.FindChild("Base").gameObject;
		GameObject	confirmBase = NGUITools.AddChild(baseDialogObject, _confirmBase);
		_objClone = confirmBase;

		// フレンドポイントの取得
		parent  = confirmBase.transform.FindChild("HaveNum").gameObject;
		numLabel = confirmBase.transform.FindChild("HaveNum").gameObject.GetComponent<UILabel>();
		numLabel.text = UniqueComponent<gv>.Instance.My.FriendPoint.ToString();
		
		// Held-points layout: for 5 digits, ofs = -16*2 = -32, so HaveNum moves 32 left and
		// FriendIcon1 and the Have label move 56 left.
		if(numLabel.text.Length > 3)
		{
			pos = parent.transform.localPosition;
			ofs = _gemIconOfsX2 * (numLabel.text.Length - 3);
			pos.x += ofs;
			parent.transform.localPosition = pos;

			tag = confirmBase.transform.FindChild("FriendIcon1").gameObject;
			pos = tag.transform.localPosition;
			pos.x += ofs + _gemIconOfsX3;
			tag.transform.localPosition = pos;

			parent = confirmBase.transform.FindChild("Have").gameObject;
			pos = parent.transform.localPosition;
			pos.x += ofs + _gemIconOfsX3;
			parent.transform.localPosition = pos;
		}

		// 1回or10回によってフレンドポイントを計算する
		ten_num = UniqueComponent<gv>.Instance.Config.FriendGachaPrice;
		if(_gatshaData.PullTenFlag)
		{
			if(_gatshaData.GatshaInfoFriTen != null) {
				ten_num = _gatshaData.GatshaInfoFriTen.Price;
				if(_gatshaData.GatshaInfoFriTen.IsFirstPrice) {
					ten_num = _gatshaData.GatshaInfoFriTen.FirstPrice;
					confirmBase.transform.FindChild("first").gameObject.SetActive(true);
				}
			}

			if(ten_num < 0) {
				ten_num = UniqueComponent<gv>.Instance.Config.FriendGachaPrice;
			}
		}
		else
		{
			if(_gatshaData.GatshaInfoFriOne != null) {
				ten_num = _gatshaData.GatshaInfoFriOne.Price;
				if(_gatshaData.GatshaInfoFriOne.IsFirstPrice) {
					ten_num = _gatshaData.GatshaInfoFriOne.FirstPrice;
					confirmBase.transform.FindChild("first").gameObject.SetActive(true);
				}
			}

			if(ten_num < 0) {
				ten_num = UniqueComponent<gv>.Instance.Config.FriendGachaPrice;
			}
		}
		// Clamped at zero: 150 points against a price of 200 shows 0 rather than -50.
		now_num = 0 > UniqueComponent<gv>.Instance.My.FriendPoint - ten_num ? 0 :UniqueComponent<gv>.Instance.My.FriendPoint - ten_num;

		parent = confirmBase.transform.FindChild("RestNum").gameObject;
		numLabel = confirmBase.transform.FindChild("RestNum").gameObject.GetComponent<UILabel>();
		numLabel.text = now_num.ToString();
		if(numLabel.text.Length > 3)
		{
			pos = parent.transform.localPosition;
			// A remainder of four or more characters moves right 14 per extra character.
			ofs = _gemIconOfsX * (numLabel.text.Length - 3) * -1;
			pos.x += ofs;
			parent.transform.localPosition = pos;
		}

		// 使用数の設定
		numLabel = confirmBase.transform.FindChild("UseNum").gameObject.GetComponent<UILabel>();
		numLabel.text = ten_num.ToString();

		// The price icon moves 14 left per digit past the first, plus a fixed 10: "200" gives
		// -28-10 = -38.
		ofs = _gemIconOfsX * (numLabel.text.Length - 1);
		tag = confirmBase.transform.FindChild("FriendIcon3").gameObject;
		pos = tag.transform.localPosition;
		pos.x += ofs - 10;
		tag.transform.localPosition = pos;
		
		// 有り/残りの文字設定
		rc = Director.TextResource;
		// Without the DialogText resource, the Have and Rest labels keep the prefab text.
		if(!rc.IsEmpty)
		{
			dl = rc.GetResource("DialogText", typeof(DialogDataList)) as DialogDataList;
			if(dl != null)
			{
				numLabel = confirmBase.transform.FindChild("Have").gameObject.GetComponent<UILabel>();
				numLabel.text = dl.GetMessage(_haveId);
	
				numLabel = confirmBase.transform.FindChild("Rest").gameObject.GetComponent<UILabel>();
				numLabel.text = dl.GetMessage(_restId);
			}
		}

		// ダイアログの表示
		DialogCommon	baseDialog = _dialogBase.GetComponent<DialogCommon>();
		baseDialog.Open();
		
		// Y/N文言を最前面に表示の設定
		GameObject obj = _dialogBase.transform.FindChild("Base/Message").gameObject;
		// NGUIの子になっているのでPositionだけの設定では表示が後ろ側になってしまい半透明になる為
		obj.transform.localPosition = _textPos;
		obj.SetActive(true);
	}
	
	/// <summary>
	/// はい.
	/// </summary>
	public void OnYesClick()
	{
		SceneGatsha		sceneGatsha = GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();
		GatshaData gatshaData = GameObject.Find("GatshaData").GetComponent<GatshaData>();
		// Sets the direct-draw route and the icon update flag, hides the warning and destroys the
		// copy before asking the server for the friend draw.
		sceneGatsha.root_id = SceneGatsha.GATSHA_ROOT_ID.GATSHA_DIRECT;
		_gatshaData.IconUpdateFlag  = true;
		sceneGatsha.WarningDisp(false, "WarningFriendGatshaConfirm");
		// ダイアログObjectの削除
		if(_objClone != null) {
			Object.DestroyImmediate(_objClone, true);
			_objClone = null;
		}

		// ガチャ結果取得へ
		gatshaData.OnServerDrawFriendGatsha_();
	}
	
	/// <summary>
	/// いいえ.
	/// </summary>
	public void OnNoClick()
	{
		// Closes without drawing. Destroying the copy makes the next open rebuild from the prefab.
		SceneGatsha		sceneGatsha = GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();
		sceneGatsha.WarningDisp(false, "WarningFriendGatshaConfirm");

		// ダイアログObjectの削除
		if(_objClone != null) {
			Object.DestroyImmediate(_objClone, true);
			_objClone = null;
		}
	}
}
}

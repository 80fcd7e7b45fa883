/*
 * Builds and answers the confirmation dialog for the raid or special gacha. When GatshaData raises
 * its dialog flag, a fresh copy of the raid or normal confirm prefab is placed under the dialog's
 * Base. The copy is filled with the balance held, the price of a one or ten pull and the balance
 * left; labels are shifted so longer numbers fit, and icons are swapped to raid points or the
 * special ticket. Yes or no hides the warning and destroys that copy, and yes also starts the
 * matching server draw.
 */
using UnityEngine;
using Pluto.Model;

namespace Pluto.Gatsha
{
public class WarningBtnEventGatshaConf : MonoBehaviour
{
	[SerializeField] private GameObject _dialogBase;	// ダイアログBaseの参照
	[SerializeField] private GameObject _confirmBase;	// ダイアログBaseの参照(通常ガチャ)
	[SerializeField] private GameObject _confirmRaidBase;	// ダイアログBaseの参照(レイドガチャ)

	private GatshaData	_gatshaData;	// GatshaDataの参照
	/// <summary>
	/// The confirm prefab copy now under the dialog. It is destroyed before each rebuild and on yes
	/// or no, so copies don't pile up.
	/// </summary>
	private GameObject	_objClone;
	private Vector3		_textPos = new Vector3(10, 6, 0);
	/// <summary>
	/// Per-character shifts for the number layout. -14 moves RestNum right and the price icon left;
	/// -16 per extra digit moves HaveNum left; -24 is added to that extra shift for the held icon
	/// and the Have label.
	/// </summary>
	private float		_gemIconOfsX = -14;
	private float		_gemIconOfsX2 = -16;
	private float		_gemIconOfsX3 = -24;

	/// <summary>
	/// Message ids looked up in the DialogText resource for the Have and Rest labels.
	/// </summary>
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
		// The flag is reset before rebuilding, so one raise gives one rebuild.
		if(_gatshaData != null && _gatshaData.DialogUpdateFlag)
		{
			_gatshaData.DialogUpdateFlag = false;
			DialogUpdateBase();
		}
	}

	private void DialogUpdateBase()
	{
		Vector3		pos;
		float		ofs;
		GameObject	parent;
		GameObject	tag = null;
		GameObject	one;
		GameObject	ten;
		UILabel		numLabel;
		long		now_num,ten_num;
		// テキストアーカイブ情報
		ResourceCache	rc;
		DialogDataList	dl;

		// クランチケットを選択し補助の情報を設定する
		string	g_tag		= "GemIcon3";
		string	g_tag_one	= "GemIcon1";
		string	g_tag_ten	= "GemIcon2";

		// ダイアログObjectの動的再生成
		if(_objClone != null) {
			Object.DestroyImmediate(_objClone, true);
		}
		_objClone = null;
		GameObject	baseDialogObject = _dialogBase.transform.FindChild("Base").gameObject;

		GameObject confirmBase;
		// Raid gets its own confirm prefab; every other button id uses the normal one.
		switch(_gatshaData.UnderBtnId) {
			case GatshaData.UnderBtnIdType.Raid:
				confirmBase = NGUITools.AddChild(baseDialogObject, _confirmRaidBase);
				break;
			default:
				confirmBase = NGUITools.AddChild(baseDialogObject, _confirmBase);
				break;
		}
		_objClone = confirmBase;

		parent  = confirmBase.transform.FindChild("HaveNum").gameObject;
		numLabel = confirmBase.transform.FindChild("HaveNum").gameObject.GetComponent<UILabel>();
		
		
		// ガチャ種類によってチケットの取得と補助覧の情報を作成する
		if(_gatshaData.PullTenFlag)
		{
			now_num = ten_num = 50;
			switch(_gatshaData.UnderBtnId) {
				case GatshaData.UnderBtnIdType.Raid:
					g_tag   = "RaidIcon3";
					g_tag_one = "RaidIcon1";
					g_tag_ten = "RaidIcon2";
					
					// Price resolution, the same in all four branches. Start from config, then
					// take the server's Price when gacha info exists, or its FirstPrice when
					// IsFirstPrice is set (which also shows the first badge). A negative result
					// falls back to config.
					ten_num = UniqueComponent<gv>.Instance.Config.RaidGachaPrice;
					
					if(_gatshaData.GatshaInfoRaidTen != null) {
						ten_num = _gatshaData.GatshaInfoRaidTen.Price;
						if(_gatshaData.GatshaInfoRaidTen.IsFirstPrice) {
							ten_num = _gatshaData.GatshaInfoRaidTen.FirstPrice;
							confirmBase.transform.FindChild("first").gameObject.SetActive(true);
						}
					}

					if(ten_num < 0) {
						ten_num = UniqueComponent<gv>.Instance.Config.RaidGachaPrice;
					}
					// Not clamped, so a shortfall shows as a negative remainder, while the held
					// label shows the raw raid point total.
					now_num = UniqueComponent<gv>.Instance.My.RaidPoint - ten_num;
					numLabel.text = UniqueComponent<gv>.Instance.My.RaidPoint.ToString();
					break;
				default:
					// Ten pulls default to ten times the single special price, e.g. 30 becomes
					// 300.
					ten_num = UniqueComponent<gv>.Instance.Config.SpecialGachaPrice * 10;
					
					if(_gatshaData.GatshaInfoSpTen != null) {
						ten_num = _gatshaData.GatshaInfoSpTen.Price;
						if(_gatshaData.GatshaInfoSpTen.IsFirstPrice) {
							ten_num = _gatshaData.GatshaInfoSpTen.FirstPrice;
							confirmBase.transform.FindChild("first").gameObject.SetActive(true);
						}
					}

					if(ten_num < 0) {
						ten_num = UniqueComponent<gv>.Instance.Config.SpecialGachaPrice * 10;
					}
					now_num = _gatshaData.SpGatshaTicketItem.Count - ten_num;
					numLabel.text = _gatshaData.SpGatshaTicketItem.Count.ToString();
					break;
			}
		}
		else
		{
			now_num = ten_num = 5;
			switch(_gatshaData.UnderBtnId) {
				case GatshaData.UnderBtnIdType.Raid:
					g_tag   = "RaidIcon3";
					g_tag_one = "RaidIcon1";
					g_tag_ten = "RaidIcon2";
	
					ten_num = UniqueComponent<gv>.Instance.Config.RaidGachaPrice;

					if(_gatshaData.GatshaInfoRaidOne != null) {
						ten_num = _gatshaData.GatshaInfoRaidOne.Price;
						if(_gatshaData.GatshaInfoRaidOne.IsFirstPrice) {
							ten_num = _gatshaData.GatshaInfoRaidOne.FirstPrice;
							confirmBase.transform.FindChild("first").gameObject.SetActive(true);
						}
					}

					if(ten_num < 0) {
						ten_num = UniqueComponent<gv>.Instance.Config.RaidGachaPrice;
					}
					now_num = UniqueComponent<gv>.Instance.My.RaidPoint - ten_num;
					numLabel.text = UniqueComponent<gv>.Instance.My.RaidPoint.ToString();
					break;
				default:
					ten_num = UniqueComponent<gv>.Instance.Config.SpecialGachaPrice;
					
					if(_gatshaData.GatshaInfoSpOne != null) {
						ten_num = _gatshaData.GatshaInfoSpOne.Price;
						if(_gatshaData.GatshaInfoSpOne.IsFirstPrice) {
							ten_num = _gatshaData.GatshaInfoSpOne.FirstPrice;
							confirmBase.transform.FindChild("first").gameObject.SetActive(true);
						}
					}

					if(ten_num < 0) {
						ten_num = UniqueComponent<gv>.Instance.Config.SpecialGachaPrice;
					}
					now_num = _gatshaData.SpGatshaTicketItem.Count - ten_num;
					numLabel.text = _gatshaData.SpGatshaTicketItem.Count.ToString();
					break;
			}
		}
		// Numbers longer than three characters push the held block left. For "12345", ofs = -16*2
		// = -32, so HaveNum moves 32 left and the held icon and Have label move 32+24 = 56 left.
		if(numLabel.text.Length > 3)
		{
			pos = parent.transform.localPosition;
			ofs = _gemIconOfsX2 * (numLabel.text.Length - 3);
			pos.x += ofs;
			parent.transform.localPosition = pos;

			tag = confirmBase.transform.FindChild(g_tag_one).gameObject;
			pos = tag.transform.localPosition;
			pos.x += ofs + _gemIconOfsX3;
			tag.transform.localPosition = pos;

			parent = confirmBase.transform.FindChild("Have").gameObject;
			pos = parent.transform.localPosition;
			pos.x += ofs + _gemIconOfsX3;
			parent.transform.localPosition = pos;
		}

		parent  = confirmBase.transform.FindChild("RestNum").gameObject;
		numLabel = confirmBase.transform.FindChild("RestNum").gameObject.GetComponent<UILabel>();
		numLabel.text = now_num.ToString();
		if(numLabel.text.Length > 3)
		{
			pos = parent.transform.localPosition;
			// The remainder label moves right instead, 14 per character beyond three; e.g. "1000"
			// shifts it 14.
			ofs = _gemIconOfsX * (numLabel.text.Length - 3) * -1;
			pos.x += ofs;
			parent.transform.localPosition = pos;
		}

		numLabel = confirmBase.transform.FindChild("UseNum").gameObject.GetComponent<UILabel>();
		numLabel.text = ten_num.ToString();

		// The price icon moves 14 left per digit past the first: "5" leaves it in place, "300"
		// moves it 28.
		ofs = _gemIconOfsX * (numLabel.text.Length - 1);
		tag = confirmBase.transform.FindChild(g_tag).gameObject;
		pos = tag.transform.localPosition;
		pos.x += ofs;
		tag.transform.localPosition = pos;

		// アイコンをレイドに差し替える
		one = confirmBase.transform.FindChild(g_tag_one).gameObject;
		ten = confirmBase.transform.FindChild(g_tag_ten).gameObject;

		// Any other button id keeps the prefab's own icons.
		switch(_gatshaData.UnderBtnId) {
			case GatshaData.UnderBtnIdType.Raid:
				// アイコンをポイントに差し替える
				_gatshaData.SetItemAtlas(tag,"TMB_point_raid_1");
				_gatshaData.SetItemAtlas(one,"TMB_point_raid_1");
				_gatshaData.SetItemAtlas(ten,"TMB_point_raid_1");
				break;
			case GatshaData.UnderBtnIdType.Special:
				//　チケットの切り替え
				_gatshaData.SetItemAtlas(tag,_gatshaData.SpGatshaTicketItem.ItemModel);
				_gatshaData.SetItemAtlas(one,_gatshaData.SpGatshaTicketItem.ItemModel);
				_gatshaData.SetItemAtlas(ten,_gatshaData.SpGatshaTicketItem.ItemModel);
				break;
		}
		
		// 有り/残りの文字設定
		rc = Director.TextResource;
		// Have and Rest keep the prefab text when the text resource is empty or has no DialogText
		// list.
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
		DialogCommon	confirmDialog = _dialogBase.GetComponent<DialogCommon>();
		confirmDialog.Open();
		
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
		// Sets the direct-draw route and the icon update flag before the warning closes and the
		// request goes out.
		sceneGatsha.root_id = SceneGatsha.GATSHA_ROOT_ID.GATSHA_DIRECT;
		_gatshaData.IconUpdateFlag  = true;
		sceneGatsha.WarningDisp(false, "WarningEventGatshaConfirm");

		// ダイアログObjectの削除
		if(_objClone != null) {
			Object.DestroyImmediate(_objClone, true);
			_objClone = null;
		}

		// Only raid and special start a server draw; other ids just close the dialog.
		switch(_gatshaData.UnderBtnId) {
			case GatshaData.UnderBtnIdType.Raid:	// レイドガチャ
				gatshaData.OnServerDrawRaidGatsha();
				break;
			case GatshaData.UnderBtnIdType.Special:	// 特別ガチャ
				gatshaData.OnServerDrawSpGatsha();
				break;
		}
	}
	
	/// <summary>
	/// いいえ.
	/// </summary>
	public void OnNoClick()
	{
		// Closes without drawing. Destroying the copy makes the next open rebuild from the prefab.
		SceneGatsha		sceneGatsha = GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();
		sceneGatsha.WarningDisp(false, "WarningEventGatshaConfirm");

		// ダイアログObjectの削除
		if(_objClone != null) {
			Object.DestroyImmediate(_objClone, true);
			_objClone = null;
		}
	}
}
}

/*
 * Tells the player they lack enough limited draw tickets. On DialogUpdateFlag it rebuilds a clone
 * under the dialog's Base and shows the held ticket count next to the cost. It sets both icons
 * from the limited ticket item's model and opens the DialogCommon. Yes and No behave the same:
 * remove the clone and hide the warning.
 */
using UnityEngine;
using Pluto.Gatsha;
using Dalledex;
using MiniJSON;

namespace Dalledex
{
	namespace Gatsha
	{
		public class WarningBtnGatshaNoTicket : MonoBehaviour
		{
			[SerializeField] private GameObject		_dialogBase;
			[SerializeField] private GameObject		_noRaidPointBase;

			private GatshaData						_gatshaData				= null;
			private GameObject						_objClone				= null;
			/// <summary>
			/// Differs from the confirm dialogs' position; applied to Base/Message after opening.
			/// </summary>
			private Vector3							_textPos				= new Vector3(0.0f, -16.0f, 0.0f);
			private string							_haveId					= "GatshaHave";
			private string							_needId					= "GatshaNeed";
			
			void Start()
			{
				_gatshaData = GameObject.Find ("GatshaData").GetComponent<GatshaData>();
			}
			
			void Update()
			{
				// The shared flag is cleared here so the rebuild runs once per request.
				if(_gatshaData != null && _gatshaData.DialogUpdateFlag == true){
					_gatshaData.DialogUpdateFlag = false;
					DialogUpdateBase();
				}
			}
			
			void DialogUpdateBase()
			{
				if(_objClone != null){
					// Removed at once so the old and new clone never sit under Base together.
					GameObject.DestroyImmediate(_objClone, true);
				}
				_objClone = null;

				GameObject baseObj = _dialogBase.transform.FindChild("Base").gameObject;
				
				GameObject obj = NGUITools.AddChild (baseObj, _noRaidPointBase);
				_objClone = obj;

				UILabel label;
				long use_num;
				// A ten-pull needs ten times the configured ticket price, for example 3 per draw
				// gives 30. A single draw uses the server info's Price or FirstPrice, falling back
				// to the configured price when that is negative.
				if( _gatshaData.PullTenFlag == true ){
					use_num = (long)UniqueComponent<gv>.Instance.Config.PremiumGachaTicketPrice * 10;
				}else{
					use_num = (long)UniqueComponent<gv>.Instance.Config.PremiumGachaTicketPrice;
					if(_gatshaData.GatshaInfoPreTicOne != null){
						use_num = _gatshaData.GatshaInfoPreTicOne.Price;
						if(_gatshaData.GatshaInfoPreTicOne.IsFirstPrice == true){
							use_num = _gatshaData.GatshaInfoPreTicOne.FirstPrice;
						}
					}
					if(use_num < 0){
						use_num = (long)UniqueComponent<gv>.Instance.Config.PremiumGachaTicketPrice;
					}
				}
				// Both icons show the limited ticket item's own model rather than a fixed icon.
				_gatshaData.SetItemAtlas(obj.transform.FindChild("RaidIcon1").gameObject, _gatshaData.LimitGatshaTicketItem.ItemModel);
				_gatshaData.SetItemAtlas(obj.transform.FindChild("RaidIcon2").gameObject, _gatshaData.LimitGatshaTicketItem.ItemModel);
				label = obj.transform.FindChild ("HaveNum").gameObject.GetComponent<UILabel>();	
				// The held count is shown as is; no remainder is computed here.
				label.text = _gatshaData.LimitGatshaTicketItem.Count.ToString();
				label = obj.transform.FindChild ("NeedNum").gameObject.GetComponent<UILabel>();	
				label.text = use_num.ToString();
				
				ResourceCache cache = Director.TextResource;
				// Without an entry for these ids, the Have and Need labels keep the prefab's text.
				if (false == cache.IsEmpty) {
					DialogDataList dialogList = cache.GetResource ("DialogText", typeof(DialogDataList)) as DialogDataList;
					if (dialogList != null) {
						label = obj.transform.FindChild ("Have").gameObject.GetComponent<UILabel>();	
						label.text = dialogList.GetMessage(_haveId);
						label = obj.transform.FindChild ("Need").gameObject.GetComponent<UILabel>();	
						label.text = dialogList.GetMessage(_needId);
					}
				}
				
				DialogCommon dialog = _dialogBase.GetComponent<DialogCommon>();
				dialog.Open();

				// ダイアログ本文表示
				GameObject  go = _dialogBase.transform.FindChild ("Base/Message").gameObject;
				go.transform.localPosition = _textPos;
				go.SetActive (true );
			}

			/// <summary>
			/// Yes removes the clone before hiding the warning, the reverse of the confirm dialogs,
			/// and requests nothing.
			/// </summary>
			public void OnYesClick()
			{
				SceneGatsha gatsha = GameObject.Find ("GatshaMain").GetComponent<SceneGatsha>();
				if(_objClone != null){
					GameObject.DestroyImmediate(_objClone, true);
					_objClone = null;
				}
				gatsha.WarningDisp(false, "WarningGatshaNoTicket");
			}
			
			/// <summary>
			/// Same steps as Yes.
			/// </summary>
			public void OnNoClick()
			{
				SceneGatsha gatsha = GameObject.Find ("GatshaMain").GetComponent<SceneGatsha>();
				if(_objClone != null){
					GameObject.DestroyImmediate(_objClone, true);
					_objClone = null;
				}
				gatsha.WarningDisp(false, "WarningGatshaNoTicket");
			}
		}
	}
}

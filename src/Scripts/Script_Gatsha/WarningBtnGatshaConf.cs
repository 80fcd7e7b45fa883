/*
 * Shows the premium draw confirmation and, on Yes, starts the draw. When GatshaData raises
 * DialogUpdateFlag, Update rebuilds a clone of the confirm layout under the dialog's Base. The
 * rebuild works in one of two currencies: tickets when this is not a ten-pull and a ticket item
 * with a positive count exists, otherwise gems. It picks the cost, swaps the icons to the ticket
 * atlas in ticket mode, shows held, cost and remaining amounts with digit-based shifts, and opens
 * the DialogCommon. Yes sets the direct-draw root, marks icons for refresh, closes the warning,
 * removes the clone and calls the premium draw. No only closes.
 */
using UnityEngine;
using Pluto.Gatsha;

namespace Dalledex
{
	namespace Gatsha
	{
		public class WarningBtnGatshaConf : MonoBehaviour
		{
			[SerializeField] private GameObject		_dialogBase;
			[SerializeField] private GameObject		_confirmBase;

			private GatshaData						_gatshaData				= null;
			private GameObject						_objClone				= null;
			private Vector3							_textPos				= new Vector3(10.0f, 6.0f, 0.0f);
			private float							_gemIconOfsX			= -12.0f;
			private float							_gemIconOfsX2			= -16.0f;
			private float							_gemIconOfsX3			= -24.0f;
			private string							_haveId					= "GatshaHave";
			private string							_restId					= "GatshaRest";

			void Start()
			{
				_gatshaData = GameObject.Find ("GatshaData").GetComponent<GatshaData>();
			}

			void Update()
			{
				// The same flag on the shared GatshaData drives the other warning components, and
				// the first Update to see it consumes it.
				if(_gatshaData != null && _gatshaData.DialogUpdateFlag == true){
					_gatshaData.DialogUpdateFlag = false;
					DialogUpdateBase();
				}
			}

			void DialogUpdateBase()
			{
				if(_objClone != null){
					GameObject.DestroyImmediate(_objClone, true);
				}
				_objClone = null;

				// In the tutorial draw the No button's collider is turned off, so it takes no
				// clicks; otherwise it is turned back on, since the dialog object is reused.
				if(_gatshaData.TutorialGatshaFlag == true){
					Transform t1 = _dialogBase.transform.FindChild("Base/No");
					t1.GetComponent<BoxCollider>().enabled = false;
				}else{
					Transform t1 = _dialogBase.transform.FindChild("Base/No");
					t1.GetComponent<BoxCollider>().enabled = true;
				}

				GameObject baseObj = _dialogBase.transform.FindChild("Base").gameObject;

				GameObject obj = NGUITools.AddChild (baseObj, _confirmBase);
				_objClone = obj;

				GameObject go;
				GameObject temp = obj.transform.FindChild ("HaveNum").gameObject;
				UILabel label = temp.GetComponent< UILabel >();
				// This is the ticket-mode test, repeated below for the icons and the remaining
				// count; here it picks the held amount.
				if(_gatshaData.PullTenFlag == false &&
				   _gatshaData.GatshaTicketItem != null &&
				   _gatshaData.GatshaTicketItem.Count > 0){
					label.text = _gatshaData.GatshaTicketItem.Count.ToString ();
				}else{
					label.text = UniqueComponent<gv>.Instance.My.Gem.ToString ();
				}
				
				// Threshold is three characters here: 12345 gives ofs = -16 * 2 = -32 for HaveNum
				// and -56 for GemIcon1 and Have.
				if( label.text.Length > 3 ){
					Vector3 pos = temp.transform.localPosition;
					float ofs = _gemIconOfsX2 * (label.text.Length - 3);
					pos.x += ofs;
					temp.transform.localPosition = pos;
					
					go = obj.transform.FindChild ("GemIcon1").gameObject;
					pos = go.transform.localPosition;
					pos.x += ofs + _gemIconOfsX3;
					go.transform.localPosition = pos;
					
					go = obj.transform.FindChild ("Have").gameObject;
					pos = go.transform.localPosition;
					pos.x += ofs + _gemIconOfsX3;
					go.transform.localPosition = pos;
				}

				// Each branch starts from the configured price, replaces it with the server info's
				// Price, and uses FirstPrice when IsFirstPrice is set. A negative result falls
				// back to the configured price. The ten-pull branch and the one-pull branch also
				// show the "first" marker when the first price applies.
				long use_num;
				if(_gatshaData.PullTenFlag == true){
					use_num = (long)UniqueComponent<gv>.Instance.Config.PremiumGachaGemPrice;
					if(_gatshaData.GatshaInfoPreTen != null){
						use_num = _gatshaData.GatshaInfoPreTen.Price;
						if(_gatshaData.GatshaInfoPreTen.IsFirstPrice == true){
							use_num = _gatshaData.GatshaInfoPreTen.FirstPrice;
							GameObject temp3 = obj.transform.FindChild("first").gameObject;
							temp3.SetActive(true);
						}
					}
					// Guards the case where the info object carries a negative price.
					if(use_num < 0){
						use_num = (long)UniqueComponent<gv>.Instance.Config.PremiumGachaGemPrice;
					}

				}else if( _gatshaData.GatshaTicketItem != null && _gatshaData.GatshaTicketItem.Count > 0 ){
					use_num = (long)UniqueComponent<gv>.Instance.Config.PremiumGachaTicketPrice;
					if(_gatshaData.GatshaInfoPreTicOne != null){
						use_num = _gatshaData.GatshaInfoPreTicOne.Price;
						if(_gatshaData.GatshaInfoPreTicOne.IsFirstPrice == true){
							use_num = _gatshaData.GatshaInfoPreTicOne.FirstPrice;
							GameObject temp3 = obj.transform.FindChild("first").gameObject;
							temp3.SetActive(false);
						}
					}
					if(use_num < 0){
						use_num = (long)UniqueComponent<gv>.Instance.Config.PremiumGachaTicketPrice;
					}

				}else if(_gatshaData.GatshaInfoPreOne != null){
					use_num = _gatshaData.GatshaInfoPreOne.Price;
					if(_gatshaData.GatshaInfoPreOne.IsFirstPrice == true){
						use_num = _gatshaData.GatshaInfoPreOne.FirstPrice;
						GameObject temp3 = obj.transform.FindChild("first").gameObject;
						temp3.SetActive(true);
					}
					if(use_num < 0){
						use_num = (long)UniqueComponent<gv>.Instance.Config.PremiumGachaGemPrice;
					}
				}else{
					use_num = (long)UniqueComponent<gv>.Instance.Config.PremiumGachaGemPrice;
				}
				// Ticket mode shows all three currency icons with the ticket atlas instead of
				// gems.
				if(_gatshaData.PullTenFlag == false && 
				   _gatshaData.GatshaTicketItem != null && 
				   _gatshaData.GatshaTicketItem.Count > 0){
					go = obj.transform.FindChild ("GemIcon1").gameObject;
					_gatshaData.SetGatshaTicketAtlas(go);
					go = obj.transform.FindChild("GemIcon2").gameObject;
					_gatshaData.SetGatshaTicketAtlas(go);
					go = obj.transform.FindChild("GemIcon3").gameObject;
					_gatshaData.SetGatshaTicketAtlas(go);
				}

				long rest_num;
				if(_gatshaData.PullTenFlag == false && 
				   _gatshaData.GatshaTicketItem != null && 
				   _gatshaData.GatshaTicketItem.Count > 0){
					// In ticket mode the remainder is in tickets, for example 3 tickets at a cost
					// of 1 leaves 2.
					rest_num = _gatshaData.GatshaTicketItem.Count - use_num;
				}else{
					rest_num = UniqueComponent<gv>.Instance.My.Gem - use_num;
				}
				temp = obj.transform.FindChild ("RestNum").gameObject;
				label = temp.GetComponent< UILabel >();
				label.text = rest_num.ToString();
				// Moves RestNum right by 12 per character beyond three; a negative remainder's
				// minus sign is counted.
				if( label.text.Length > 3 ){
					//桁数に合わせて、ずらす
					Vector3 pos = temp.transform.localPosition;
					float ofs = _gemIconOfsX * (label.text.Length - 3) * (-1);
					pos.x += ofs;
					temp.transform.localPosition = pos;
				}

				temp = obj.transform.FindChild ("UseNum").gameObject;
				label = temp.GetComponent< UILabel >();
				label.text = use_num.ToString();
				// GemIcon3 moves left by 12 per digit beyond the first, for example a cost of 300
				// shifts it by -24.
				float ofs1 = _gemIconOfsX * (label.text.Length - 1);

				go = obj.transform.FindChild ("GemIcon3").gameObject;
				Vector3 new_pos = go.transform.localPosition;
				new_pos.x += ofs1;
				go.transform.localPosition = new_pos;


				ResourceCache cache = Director.TextResource;
				// With an empty cache or no DialogText list, the Have and Rest labels keep the
				// prefab's text.
				if (false == cache.IsEmpty) {
					DialogDataList dialogList = cache.GetResource ("DialogText", typeof(DialogDataList)) as DialogDataList;
					if (dialogList != null) {
						label = obj.transform.FindChild ("Have").gameObject.GetComponent<UILabel>();	
						label.text = dialogList.GetMessage(_haveId);
						label = obj.transform.FindChild ("Rest").gameObject.GetComponent<UILabel>();	
						label.text = dialogList.GetMessage(_restId);
					}
				}

				DialogCommon dialog = _dialogBase.GetComponent<DialogCommon>();
				// Opened only after the clone is filled in, and the message is placed and shown
				// after that.
				dialog.Open();

				// ダイアログ本文表示
				go = _dialogBase.transform.FindChild ("Base/Message").gameObject;
				go.transform.localPosition = _textPos;
				go.SetActive (true );

			}

			public void OnYesClick()
			{
				SceneGatsha gatsha = GameObject.Find ("GatshaMain").GetComponent<SceneGatsha>();
				GatshaData data = GameObject.Find ("GatshaData").GetComponent<GatshaData>();
				// Set before the draw request so the scene knows this draw came straight from the
				// confirmation.
				gatsha.root_id = SceneGatsha.GATSHA_ROOT_ID.GATSHA_DIRECT;
				_gatshaData.IconUpdateFlag = true;
				gatsha.WarningDisp(false, "WarningGatshaConfirm");
				if(_objClone != null){
					GameObject.DestroyImmediate(_objClone, true);
					_objClone = null;
				}

				// Called last, after the warning is hidden and the clone removed.
				data.OnServerDrawPremiumGatsha_();
			}

			public void OnNoClick()
			{
				SceneGatsha gatsha = GameObject.Find ("GatshaMain").GetComponent<SceneGatsha>();
				// Cancelling changes no GatshaData state; it only hides the warning and drops the
				// clone.
				gatsha.WarningDisp(false, "WarningGatshaConfirm");
				if(_objClone != null){
					GameObject.DestroyImmediate(_objClone, true);
					_objClone = null;
				}
			}
		}
	}
}

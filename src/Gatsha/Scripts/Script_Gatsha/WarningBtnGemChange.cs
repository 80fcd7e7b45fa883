/*
 * Shows the gem-change confirmation: when GatshaData raises DialogUpdateFlag, Update rebuilds a
 * clone of the confirm layout under the dialog's Base, fills in the player's gem count and the
 * gems left after paying GemChangeData.Price, then opens the shared DialogCommon with the price
 * and localized name as message arguments. Yes marks icons for refresh, closes the warning,
 * removes the clone and asks GatshaData to run the server gem change. No clears GemChangeData and
 * closes. The clone reference is the only state kept between a rebuild and a button press.
 */
using UnityEngine;
using Pluto.Gatsha;

namespace Dalledex
{
	namespace Gatsha
	{
		public class WarningBtnGemChange : MonoBehaviour
		{
			[SerializeField] private GameObject		_dialogBase;
			[SerializeField] private GameObject		_confirmBase;

			/// <summary>
			/// Looked up by name in Start; until then it is null and Update does nothing.
			/// </summary>
			private GatshaData						_gatshaData				= null;
			private GameObject						_objClone				= null;
			/// <summary>
			/// Local position given to Base/Message after the dialog opens.
			/// </summary>
			private Vector3							_textPos				= new Vector3(10.0f, 6.0f, 0.0f);
			/// <summary>
			/// Per-character shifts used when a number label grows past four characters.
			/// </summary>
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
				// The flag lives on the shared GatshaData, so whichever of these warning
				// components runs Update first after it is set clears it and does the rebuild.
				if(_gatshaData != null && _gatshaData.DialogUpdateFlag == true){
					_gatshaData.DialogUpdateFlag = false;
					DialogUpdateBase();
				}
			}
			
			void DialogUpdateBase()
			{
				if(_objClone != null){
					// Destroy would wait until the end of the frame, leaving two clones under Base
					// while the new one is built.
					GameObject.DestroyImmediate(_objClone, true);
				}
				_objClone = null;

				GameObject baseObj = _dialogBase.transform.FindChild("Base").gameObject;
				
				// The clone is kept in _objClone so the next rebuild or either button can remove
				// it.
				GameObject obj = NGUITools.AddChild (baseObj, _confirmBase);
				_objClone = obj;

				GameObject go;
				GameObject temp = obj.transform.FindChild ("HaveNum").gameObject;
				UILabel label = temp.GetComponent< UILabel >();
				label.text = UniqueComponent<gv>.Instance.My.Gem.ToString ();
				// Example: 123456 gems is six characters, so ofs is -16 * 2 = -32; HaveNum moves
				// by -32, and GemIcon1 and Have move by -32 + -24 = -56.
				if( label.text.Length > 4 ){
					Vector3 pos = temp.transform.localPosition;
					float ofs = _gemIconOfsX2 * (label.text.Length - 4);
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

				long use_num = (long)_gatshaData.GemChangeData.Price;

				// This can go below zero, and a minus sign counts toward the label's length check
				// below.
				long rest_num = UniqueComponent<gv>.Instance.My.Gem - use_num;
				temp = obj.transform.FindChild ("RestNum").gameObject;
				label = temp.GetComponent< UILabel >();
				label.text = rest_num.ToString();
				if( label.text.Length > 4 ){
					//桁数に合わせて、ずらす
					Vector3 pos = temp.transform.localPosition;
					// The sign flip moves RestNum right, for example 12345 gives -12 * 1 * -1 =
					// +12.
					float ofs = _gemIconOfsX * (label.text.Length - 4) * (-1);
					pos.x += ofs;
					temp.transform.localPosition = pos;
				}

				// Only have and rest amounts are shown here; the price reaches the player as the
				// first message argument instead.
				temp = obj.transform.FindChild ("UseNum").gameObject;
				temp.SetActive(false);
				temp = obj.transform.FindChild ("GemIcon3").gameObject;
				temp.SetActive(false);

				ResourceCache cache = Director.TextResource;
				// If the text cache is empty or has no DialogText list, the Have and Rest labels
				// keep the prefab's text.
				if (false == cache.IsEmpty) {
					DialogDataList dialogList = cache.GetResource ("DialogText", typeof(DialogDataList)) as DialogDataList;
					if (dialogList != null) {
						label = obj.transform.FindChild ("Have").gameObject.GetComponent<UILabel>();	
						label.text = dialogList.GetMessage(_haveId);
						label = obj.transform.FindChild ("Rest").gameObject.GetComponent<UILabel>();	
						label.text = dialogList.GetMessage(_restId);
					}
				}

				// この場合は表示
				temp = baseObj.transform.FindChild ("Message").gameObject;
				temp.SetActive(true);


				DialogCommon dialog = _dialogBase.GetComponent<DialogCommon>();
				// Cleared first so arguments from an earlier opening don't pile up.
				dialog.MessageArgs.Clear();
				dialog.MessageArgs.Add(_gatshaData.GemChangeData.Price.ToString());
				dialog.MessageArgs.Add(Localized.Text(_gatshaData.GemChangeData.Name));
				dialog.Open();

				// ダイアログ本文表示
				go = _dialogBase.transform.FindChild ("Base/Message").gameObject;
				// Set after Open, so this position is the one the message ends up with.
				go.transform.localPosition = _textPos;

			}

			public void OnYesClick()
			{
				SceneGatsha gatsha = GameObject.Find ("GatshaMain").GetComponent<SceneGatsha>();
				GatshaData data = GameObject.Find ("GatshaData").GetComponent<GatshaData>();
				// Done before closing the warning and before the server request.
				_gatshaData.IconUpdateFlag = true;
				gatsha.WarningDisp(false, "WarningGemChangeConfirm");
				if(_objClone != null){
					GameObject.DestroyImmediate(_objClone, true);
					_objClone = null;
				}

				// Runs after the clone has been removed and the warning hidden.
				data.OnServerGemChange();

			}

			public void OnNoClick()
			{
				SceneGatsha gatsha = GameObject.Find ("GatshaMain").GetComponent<SceneGatsha>();
				// Dropping the selection here means a cancelled change isn't left in GatshaData;
				// Yes leaves it set.
				_gatshaData.GemChangeData = null;
				gatsha.WarningDisp(false, "WarningGemChangeConfirm");
				if(_objClone != null){
					GameObject.DestroyImmediate(_objClone, true);
					_objClone = null;
				}
			}
		}
	}
}

/*
 * Shows the not-enough-gems dialog on the gacha screen. Start finds the scene's GatshaData and
 * hides the dialog message. Each time GatshaData raises DialogUpdateFlag, Update clears it, and
 * DialogUpdateBase rebuilds the content from a fresh copy of _noGemBase, fills in the owned and
 * needed gem counts and opens the dialog. The Yes and No buttons destroy that copy and close the
 * warning, and Yes also opens the gem shop.
 */
using UnityEngine;

namespace Pluto.Gatsha
{
	public class WarningBtnNoGem : MonoBehaviour
	{
		[SerializeField] private GameObject	_dialogBase;
		[SerializeField] private GameObject _noGemBase;

		private GatshaData		_gatshaData;
		private GameObject		_objClone;

		// Element Info Position
		private Vector3 _textPos = new Vector3( 0.0f , -16.0f , 0.0f );

		private string	_haveId = "GatshaHave";
		private string	_needId = "GatshaNeed";
		
		void Start()
		{		
			// The warning relies on an object named GatshaData being in the scene when Start runs.
			_gatshaData = GameObject.Find("GatshaData").GetComponent<GatshaData>();	

			GameObject	obj = _dialogBase.transform.FindChild("Base/Message").gameObject;
			obj.SetActive( false );
		}
		// Update is called once per frame
		void Update()
		{
			if ( _gatshaData != null && _gatshaData.DialogUpdateFlag == true ) {
				_gatshaData.DialogUpdateFlag = false;
				DialogUpdateBase();
			}		
		}

		void DialogUpdateBase()
		{
			// Any previous copy is removed first, so Base holds only one copy at a time.
			if ( _objClone != null ) {
				DestroyImmediate ( _objClone , true );
			}
			_objClone = null;

			GameObject	objBase = _dialogBase.transform.FindChild("Base").gameObject;

			GameObject	clone = NGUITools.AddChild( objBase , _noGemBase );
			_objClone = clone;
			
			// Set Gem
			UILabel	label;
			long	price;
			// The needed price comes from the current ten-pull or single-pull gacha info, using
			// FirstPrice when IsFirstPrice is set. Missing info or a negative price falls back to
			// the configured premium price, times 10 for ten pulls; a configured 50 gives 500.
			if ( _gatshaData.ChangeGemNoFlag == false ) {
				if ( _gatshaData.PullTenFlag ) {
					if ( _gatshaData.GatshaInfoPreTen != null ) {
						price = _gatshaData.GatshaInfoPreTen.Price;
						if ( _gatshaData.GatshaInfoPreTen.IsFirstPrice == true ) {
							price = _gatshaData.GatshaInfoPreTen.FirstPrice;
						}
						if ( price < 0 )
							price = UniqueComponent<gv>.Instance.Config.PremiumGachaGemPrice*10;
					} else {
						price = UniqueComponent<gv>.Instance.Config.PremiumGachaGemPrice * 10;
					}
				} else {
					if ( _gatshaData.GatshaInfoPreOne != null ) {
						price = _gatshaData.GatshaInfoPreOne.Price;
						if ( _gatshaData.GatshaInfoPreOne.IsFirstPrice == true ) {
							price = _gatshaData.GatshaInfoPreOne.FirstPrice;
						}
						if ( price < 0 )
							price = UniqueComponent<gv>.Instance.Config.PremiumGachaGemPrice;
					} else {
						price = UniqueComponent<gv>.Instance.Config.PremiumGachaGemPrice;
					}
				}
			} else {
				// ChangeGemNoFlag is one-shot: it is cleared here, and the gem change price is
				// used instead.
				_gatshaData.ChangeGemNoFlag = false;
				price = (long)_gatshaData.GemChangeData.Price;
			}

			label = clone.transform.FindChild("HaveNum").gameObject.GetComponent<UILabel>();
			label.text = (UniqueComponent<gv>.Instance.My.Gem).ToString();

			label = clone.transform.FindChild("NeedNum").gameObject.GetComponent<UILabel>();
			label.text = price.ToString();

			ResourceCache cache = Director.TextResource;

			// The Have and Need captions are set only when the text cache is loaded and holds
			// DialogText; otherwise the copy keeps its prefab text.
			if ( cache.IsEmpty == false )
			{
				DialogDataList dialog_text = cache.GetResource("DialogText", typeof(DialogDataList)) as DialogDataList;

				if ( dialog_text != null )
				{
					// Set Have
					label = clone.transform.FindChild("Have").gameObject.GetComponent<UILabel>();
					label.text = dialog_text.GetMessage(_haveId);

					// Set Need
					label = clone.transform.FindChild("Need").gameObject.GetComponent<UILabel>();
					label.text = dialog_text.GetMessage(_needId);
				}
			}
			
			DialogCommon common = _dialogBase.GetComponent<DialogCommon>();
			common.Open();

			// The message is moved to _textPos and shown only after the dialog opens.
			GameObject	obj = _dialogBase.transform.FindChild("Base/Message").gameObject;
			obj.transform.localPosition = _textPos;
			obj.SetActive( true );
		}

		public void	OnYesClick()
		{
			SceneGatsha scene = GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();

			if ( _objClone != null ) {
				DestroyImmediate ( _objClone , true );
				_objClone = null;
			}

			// Yes closes this warning and then opens the gem shop warning.
			scene.WarningDisp( false, "WarningGatshaNoGem" );
			scene.WarningDisp( true , "GemShopDisp" );
		}

		public void OnNoClick()
		{
			SceneGatsha scene = GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();

			if ( _objClone != null ) {
				DestroyImmediate ( _objClone , true );
				_objClone = null;
			}

			scene.WarningDisp( false, "WarningGatshaNoGem" );
		}

	}
}

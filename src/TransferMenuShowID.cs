/*
 * Each frame copies TakeOverID and TakeOverPass from TransferMenuData into the two child labels
 * found in Start, so the labels follow later changes to those values.
 */
using UnityEngine;

/* TransferMenu_ConfirmID */
public class TransferMenuShowID : MonoBehaviour
{
		// Use this for initialization
		void Start ()
		{
				obj = gameObject; 
				pw1 = obj.transform.Find ("TransConfirmIDFont").GetComponent<UILabel>();
				pw2 = obj.transform.Find ("TransConfirmPWFont").GetComponent<UILabel>();
				_transfermenuData = GameObject.Find ("TransferMenuData").GetComponent<TransferMenuData>();
		}
	
		// Update is called once per frame
		void Update ()
		{
				ShowID ();
		}

		void ShowID ()
		{
		pw1.text = _transfermenuData.TakeOverID;
		pw2.text = _transfermenuData.TakeOverPass;
		}

		GameObject obj;
		UILabel pw1;
		UILabel pw2;

		private TransferMenuData _transfermenuData;

}

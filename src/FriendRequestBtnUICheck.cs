/*
 * Keeps the reject and sort buttons of the received-request list in step with the shared
 * FriendMenuData. Both buttons start hidden, and every LateUpdate they are shown only when loading
 * has finished and FriendRequestList holds at least one entry.
 */
using UnityEngine;

public class FriendRequestBtnUICheck : MonoBehaviour 
{
	private FriendMenuData _friendmenuData;
	long member_num;
	GameObject RejectButton;
	GameObject SortButton;
	GameObject RejectBtn;
	GameObject SortBtn;

	void Awake(){
		_friendmenuData = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
		GameObject obj = gameObject;
		RejectButton = obj.transform.Find("MainCancelBtn").gameObject;
		SortButton = obj.transform.Find("MainDispSortBtn").gameObject;
		// Only these inner buttons are toggled; the MainCancelBtn and MainDispSortBtn containers
		// keep their own active state.
		RejectBtn =RejectButton.transform.Find("RejectButton").gameObject;
		SortBtn =SortButton.transform.Find("SortButton").gameObject;
	}
	// Use this for initialization
	void Start () {
		RejectBtn.SetActive(false);
		SortBtn.SetActive(false);
	}
	
	void LateUpdate () {
		if(_friendmenuData.FriendRequestLoading==true){
			RejectBtn.SetActive(false);
			SortBtn.SetActive(false);
		}else{
			member_num = _friendmenuData.FriendRequestList.Count;
			if(member_num==0){
				RejectBtn.SetActive(false);
				SortBtn.SetActive(false);
			}else{
				RejectBtn.SetActive(true);
				SortBtn.SetActive(true);
			}
		}
	}
}

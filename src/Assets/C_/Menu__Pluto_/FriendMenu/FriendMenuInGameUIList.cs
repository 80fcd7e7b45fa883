/*
 * Displays the friend count as current and max labels, and shifts the current-count label left as
 * the max label gets longer. It redraws only in LateUpdate when the shared FriendMenuData raises
 * FriendCountMaxViewFlag, and it clears the flag so that one request gives one redraw.
 */
using UnityEngine;


public class FriendMenuInGameUIList : MonoBehaviour {

	// ローカライズ
	private UILabel
		InGameFriendListNowFont;
	private UILabel
		InGameFriendListMaxFont;

	private FriendMenuData _friendmenuData;
	private long friend_num; //几位好友?
	private GameObject
		InGameFriendListNowObj;

	private Vector3 tmpPos;
	private Vector3 NewPos;

	private GameObject obj;

	private void Awake()
	{
		_friendmenuData = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();

		obj = this.gameObject;
		//ローカライズ用
		InGameFriendListNowFont = obj.transform.FindChild("InGameFriendListNowListFont").GetComponent<UILabel>();
		InGameFriendListMaxFont = obj.transform.FindChild("InGameFriendListMaxListFont").GetComponent<UILabel>();
		
		InGameFriendListNowObj = obj.transform.FindChild("InGameFriendListNowListFont").gameObject;
		// The base position is stored once, so each redraw offsets from it instead of piling a new
		// shift onto the previous one.
		tmpPos = InGameFriendListNowFont.transform.localPosition;;
	}
	// Use this for initialization
	void Start () {
	
	}
	
	private void NumUpdate()
	{
		//フレンドリストの総数を代入
		friend_num = _friendmenuData.SortFriendList.Count;
		GameHelper.Log("friend_num : " + friend_num);
		//総数を描写
		InGameFriendListNowFont.text = friend_num.ToString();
		InGameFriendListMaxFont.text = "/" + gv.Instance.My.MaxFriendCount.ToString();

		NewPos = tmpPos;
		//桁数が変わるとズレるので補正
		if(InGameFriendListMaxFont.text.Length == 2)
		{//フレンド数の桁数が 2
			InGameFriendListNowObj.transform.localPosition = new Vector3(NewPos.x, NewPos.y, NewPos.z);
		}
		else if(InGameFriendListMaxFont.text.Length == 3)
		{//フレンド数の桁数が 3
			InGameFriendListNowObj.transform.localPosition = new Vector3(NewPos.x - 20, NewPos.y, NewPos.z);
		}
		else if(InGameFriendListMaxFont.text.Length == 4)
		{//フレンド数の桁数が 4
			InGameFriendListNowObj.transform.localPosition = new Vector3(NewPos.x - 40, NewPos.y, NewPos.z);
		}
		else
		{//それ以外
			InGameFriendListNowObj.transform.localPosition = new Vector3(NewPos.x - 60, NewPos.y, NewPos.z);
		}
	}

	// Update is called once per frame
	void LateUpdate () {
		if (_friendmenuData.FriendCountMaxViewFlag)
		{
			_friendmenuData.FriendCountMaxViewFlag = false;
			NumUpdate();
			GameHelper.Log("<color=green>最大フレンド数更新表示</color>");
		}
	}
}

/*
 * Shows the received-request count next to the configured maximum, as two labels such as "3" and
 * "/50". Update polls RequestFriendCountMaxViewFlag on the shared FriendMenuData and runs
 * NumUpdate once per raise. NumUpdate shifts the count label left as the maximum's text gets
 * longer.
 */
using UnityEngine;

public class FriendRequestListUI : MonoBehaviour 
{
	UILabel FriendRequestMaxFont;
	UILabel FriendRequestNowFont;
	
	private FriendMenuData _friendmenuData;
	long friendreques_num;
	Vector3 tmpPos;//退避
	Vector3 NewPos;
	GameObject obj;
	GameObject FriendRequestNowObj;

	void Awake(){
		_friendmenuData = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
		obj = gameObject;
		tmpPos = transform.localPosition;
		FriendRequestNowFont = obj.transform.FindChild("FriendRequestListNowFont").GetComponent<UILabel>();
		FriendRequestMaxFont = obj.transform.FindChild("FriendRequestListMaxFont").GetComponent<UILabel>();
		FriendRequestNowObj = obj.transform.FindChild("FriendRequestListNowFont").gameObject;
		// NumUpdate always offsets from this saved position rather than the current one, so
		// repeated updates don't add up.
		tmpPos = FriendRequestNowObj.transform.localPosition;
	}
	void Start () 
	{
	}
	public void NumUpdate(){
		if(UniqueComponent<gv>.Instance.My != null){
			friendreques_num = _friendmenuData.SortFriendRequestList.Count;
			FriendRequestNowFont.text = friendreques_num.ToString();
			FriendRequestMaxFont.text = "/"+UniqueComponent<gv>.Instance.Config.MaxRequestFriendCount;

			NewPos = tmpPos;
			// The length includes the slash. "/9" (2) keeps the base x, "/50" (3) moves 20 left,
			// "/100" (4) moves 40, and any other length moves 60.
			if(FriendRequestMaxFont.text.Length==2){
				FriendRequestNowObj.transform.localPosition = new Vector3(NewPos.x,NewPos.y,NewPos.z);
			}else if(FriendRequestMaxFont.text.Length==3){
				FriendRequestNowObj.transform.localPosition = new Vector3(NewPos.x-20,NewPos.y,NewPos.z);
			}else if(FriendRequestMaxFont.text.Length==4){
				FriendRequestNowObj.transform.localPosition = new Vector3(NewPos.x-40,NewPos.y,NewPos.z);
			}else{
				FriendRequestNowObj.transform.localPosition = new Vector3(NewPos.x-60,NewPos.y,NewPos.z);
			}
		}
	}
	void Update () 
	{
		if(_friendmenuData.RequestFriendCountMaxViewFlag == true){
			// The flag is cleared before the refresh, so one raise gives one refresh. It is also
			// cleared when NumUpdate skips because My is null.
			_friendmenuData.RequestFriendCountMaxViewFlag = false;
			NumUpdate();
			GameHelper.Log("最大数更新表示");
		}
	}
}

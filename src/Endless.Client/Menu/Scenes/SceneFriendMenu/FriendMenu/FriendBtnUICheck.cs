/*
 * Hides the list's sort button whenever the friend list is empty and shows it otherwise, checking
 * the FriendList count again every frame.
 */
using UnityEngine;

public class FriendBtnUICheck : MonoBehaviour
{
	FriendMenuData _friendmenuData = null;
	long member_num = 0;
	GameObject SortButton = null;
	GameObject SortBtn = null;

	private void Awake()
	{
		//フリーモンスター情報のデータ
		_friendmenuData = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
	}

	void Start()
	{
		GameObject gameObject = base.gameObject;
		//一覧時の絞り込みボタン
		this.SortButton = gameObject.transform.Find("MainDispSortBtn").gameObject;
		// The sort button is found under MainDispSortBtn once, in Start. Update relies on both
		// lookups having succeeded.
		this.SortBtn = SortButton.transform.Find("SortButton").gameObject;
	}

	void Update()
	{
		//フレンド数を取得
		this.member_num = _friendmenuData.FriendList.Count;

		//フレンド数が0なら絞り込みボタンを非表示

		if (this.member_num == 0)
		{
			this.SortBtn.SetActive(false);
		}
		else
		{
			this.SortBtn.SetActive(true);
		}
	}
}

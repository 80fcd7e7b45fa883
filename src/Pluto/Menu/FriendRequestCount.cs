/*
 * Shows the number of received friend requests as a badge. The plate is hidden when
 * SortFriendRequestList is empty and otherwise shows the list's count.
 */
using UnityEngine;

namespace Pluto.Menu
{
	/// <summary>
	/// リクエストを受け取った数
	/// </summary>
	public class FriendRequestCount : MonoBehaviour 
	{
		/// <summary>
		/// フレンド共通データ
		/// </summary>
		private FriendMenuData _friendmenuData;

		[SerializeField]
		public GameObject InfoPlate;//リクエスト数のビュー
		[SerializeField]
		public GameObject RequestCount;//受け取ったリクエスト数

		void Awake(){
			_friendmenuData = GameObject.Find("FriendMenuData").GetComponent<FriendMenuData>();
			RequestCountUpdate();
		}

		/// <summary>
		/// リクエスト数の更新
		/// </summary>
		private void RequestCountUpdate(){
			if(_friendmenuData.SortFriendRequestList.Count == 0){
				InfoPlate.SetActive(false);
			}else{
				InfoPlate.SetActive(true);
				UILabel label = RequestCount.GetComponent<UILabel>();
				label.text = _friendmenuData.SortFriendRequestList.Count.ToString();
			}
		}

		void Start () 
		{

		}
		void LateUpdate () 
		{
			// The count is refreshed once in Awake and then every LateUpdate except while
			// FriendRequestLoading is true, when the last shown value is kept.
			if(_friendmenuData.FriendRequestLoading==false){
				RequestCountUpdate();
			}
		}
	}
}

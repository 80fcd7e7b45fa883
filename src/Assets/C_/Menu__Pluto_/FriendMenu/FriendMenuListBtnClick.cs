/*
 * Handles a tap on one row of the in-game friend list. After the shared click tween finishes, it
 * copies that friend's entry from FriendMenuData.SortFriendList into the Info fields and sets
 * flags that other friend-menu components poll. DetailUpdateFlag makes the result UI redraw,
 * FriendCountMaxViewFlag refreshes the count label, and root_id 2 on SceneFriendMenu selects the
 * detail screen. The whole copy runs in one call, so any reader of the flags finds every field
 * already filled.
 */
using UnityEngine;

namespace Pluto.Menu
{
	public class FriendMenuListBtnClick : MonoBehaviour
	{
		private GameObject obj;
		// フレンドメニューデータクラス
		private FriendMenuData _friendmenuData;
		[SerializeField]
		private string
			_seName;
		
		
		private void Awake()
		{
			obj = gameObject;
			// フレンドメニューデータクラス
			_friendmenuData = GameObject.Find ("FriendMenuData").GetComponent<FriendMenuData>();
		}
		
		public void FriendListInGameDetailBtnClickAnim()
		{
			TweenScale ts = _friendmenuData.SetBtnClickAnime(this.gameObject);
			// The detail handler runs from the tween's onFinished, so the data copy waits until
			// the press animation ends.
			EventDelegate.Add(ts.onFinished,new EventDelegate.Callback(this.FriendListInGameDetailBtnClick));
		}

		public void FriendListInGameDetailBtnClick()
		{
			//跳转 表示の切り替えフラグをTRUEにする
			_friendmenuData.DetailUpdateFlag = true;
			_friendmenuData.SetMaskDisp(false);
			//決定音
			_friendmenuData.SePlay(_seName);

			//최대 친구 수의 표시를 갱신
			_friendmenuData.FriendCountMaxViewFlag = true;
			//名前 割り当てたIDを消す 10文字削る
			string charID = obj.name.Substring(10,obj.name.Length - 10);
			// The object's name must be ten prefix characters followed by decimal digits; for
			// example, a ten-character prefix plus "3" gives index 3. Non-digits make int.Parse
			// throw, and an index outside SortFriendList throws from the indexer.
			int strtoint_friendNum = int.Parse(charID);
			//フレンドリストから渡されたフレンドIDよりも情報を つねに下から順のフレンド番号がセットされているので変換を行う。
			_friendmenuData.InfoFriendCode = _friendmenuData.SortFriendList[strtoint_friendNum].FriendCode;
			_friendmenuData.InfoFriendUserID = _friendmenuData.SortFriendList[strtoint_friendNum].UserId;
			_friendmenuData.InfoFriendName = _friendmenuData.SortFriendList[strtoint_friendNum].Name;
			_friendmenuData.InfoFriendMessage = _friendmenuData.SortFriendList[strtoint_friendNum].Message;
			_friendmenuData.InfoFriendLevel = _friendmenuData.SortFriendList[strtoint_friendNum].Level;
			_friendmenuData.InfoFriendRank = _friendmenuData.SortFriendList[strtoint_friendNum].PartyRank;
			_friendmenuData.InfoFriendIsFriend = _friendmenuData.SortFriendList[strtoint_friendNum].IsFriend;
			_friendmenuData.InfoLeaderMonsterModelId = _friendmenuData.SortFriendList[strtoint_friendNum].LeaderMonsterModelId;
			_friendmenuData.InfoLeaderName = _friendmenuData.SortFriendList[strtoint_friendNum].LeaderName;
			_friendmenuData.InfoLeaderLevel = _friendmenuData.SortFriendList[strtoint_friendNum].LeaderLevel;
			_friendmenuData.InfoLeaderRarity = _friendmenuData.SortFriendList[strtoint_friendNum].LeaderRarity;
			_friendmenuData.InfoLeaderMaxLevel = _friendmenuData.SortFriendList[strtoint_friendNum].LeaderMaxLevel;
			// LeaderType is cast to long to fit the Info field, and the result UI later casts it
			// back to gv.MonsterType.
			_friendmenuData.InfoLeaderType = (long)_friendmenuData.SortFriendList[strtoint_friendNum].LeaderType;
			_friendmenuData.InfoLeaderHp = _friendmenuData.SortFriendList[strtoint_friendNum].LeaderHp;
			_friendmenuData.InfoLeaderAtk = _friendmenuData.SortFriendList[strtoint_friendNum].LeaderAttack;
			_friendmenuData.InfoLeaderCost = _friendmenuData.SortFriendList[strtoint_friendNum].LeaderCost;
			_friendmenuData.InfoLeaderAttackSkillId = _friendmenuData.SortFriendList[strtoint_friendNum].LeaderSkillName;
			_friendmenuData.InfoLeaderAttackDescription = _friendmenuData.SortFriendList[strtoint_friendNum].LeaderSkillDescription;
			_friendmenuData.Infoleader_tapskill_id = _friendmenuData.SortFriendList[strtoint_friendNum].TapSkillId;
			_friendmenuData.Infoleader_LeaderSkillEffectValue = _friendmenuData.SortFriendList[strtoint_friendNum].LeaderSkillEffectValue;
			//詳細表示シーンへ
			//シーン遷移クラス
			SceneFriendMenu sceneFriendMenuClass = GameObject.Find("FriendMenu").GetComponent<SceneFriendMenu>();
			sceneFriendMenuClass.root_id = 2;
		}
	}
}

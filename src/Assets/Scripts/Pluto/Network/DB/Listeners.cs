/*
 * Declares the callback interfaces through which RequestHelper lookups hand local data back to a
 * caller. Each method receives either one model or a list of them.
 */
using System.Collections.Generic;
using Pluto.Model;

namespace Pluto.Network.DB
{
	/* 端末のデータ (データベース、GameData、UserData) を RequestHelper から受け取る */

	public interface IGetMonsterListener
	{
		void onGetMonster(Monster result);
	}

	public interface IGetMonsterListListener
	{
		void onGetMonsterList(List<Monster> result);
	}

	/// <summary>
	/// Several interfaces combine single and list callbacks, so an implementer must provide both
	/// even if it ignores one of them.
	/// </summary>
	public interface IGetQuickMonsterListener
	{
		void onGetQuickMonster(QuickMonster result);
		void onGetQuickMonsterList(List<QuickMonster> result);
	}

	public interface IGetPartyListener
	{
		void onGetParty(List<Party> result);
	}

	public interface IGetItemListener
	{
		void onGetItem(Item result);
	}

	public interface IGetItemListListener
	{
		void onGetItemList(List<Item> result);
	}

	public interface IGetStageProgressListListener
	{
		void onGetStageProgressList(List<StageProgress> result);
	}

	public interface IGetRequestFriendListListener
	{
		void onGetRequestFriendList(List<RequestFriend> result);
	}

	public interface IGetFriendListListener
	{
		void onGetFriendList(List<Friend> result);
	}

	public interface IGetGiftListListener
	{
		void onGetGiftList(List<Gift> result);
	}

	public interface IGetMessageBoxListListener
	{
		void onGetMessageBoxList(List<MessageBox> result);
	}

	public interface IResetMessageBoxFlag
	{
		/// <summary>
		/// Receives the message box list in the same way as the getters.
		/// </summary>
		void onResetMessageBoxFlag(List<MessageBox> result);
	}

	public interface IGetEventInfoListener
	{
		void onGetEventInfo(EventInfo result);
		void onGetEventInfoList(List<EventInfo> result);
	}

	public interface IGetGachaListListener
	{
		void onGetGachaList(List<GachaInfo> result);
	}

	public interface IGetGachaMonsterListListener
	{
		/// <summary>
		/// Gacha monsters are delivered as Monster, while the committer stores GachaMonster rows.
		/// </summary>
		void onGetGachaMonsterList(List<Monster> result);
	}

	public interface IGetShopLineupListListener
	{
		void onGetShopLineupList(List<ShopLineup> result);
	}

	public interface IGetMyRankingListener
	{
		void onGetMyRanking(MyRanking result);
		void onGetMyRankingList(List<MyRanking> result);
	}

	public interface IGetBattleRankingListener
	{
		void onGetBattleRankingList(List<RankingInfo> result);
	}

	public interface IGetBingoListener
	{
		void onGetBingoList(List<Bingo> result);
	}

	/// <summary>
	/// Mixes boss and attacker callbacks. RaidMenuData uses only the two list forms and leaves the
	/// single ones empty.
	/// </summary>
	public interface IGetRaidInfoListener
	{
		void onGetRaidInfo(RaidInfo result);
		void onGetRaidInfoList(List<RaidInfo> result);
		void onGetRaidAttackerInfo(RaidAttackerInfo result);
		void onGetRaidAttackerInfoList(List<RaidAttackerInfo> result);
	}
}

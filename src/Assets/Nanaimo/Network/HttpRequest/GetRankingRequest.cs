using SylaVo.Network;

namespace Pluto.Network
{
	/// <summary>
	/// ランキング取得リクエスト.
	/// </summary>
	public class GetRankingRequest : ContainerHttpRequest
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public GetRankingRequest(gv.RankingType type, long rankingIdx, long index, long count, gv.RankingSearchType searchType, gv.RankingRangeType rangeType) : base("/get_ranking")
		{
			Data["type"] = (long)type;
			Data["ranking_idx"] = rankingIdx;
			Data["index"] = index;
			Data["count"] = count;
			Data["search_type"] = (long)searchType;
			Data["range_type"] = (long)rangeType;
		}

		/// <summary>
		/// 送信.
		/// </summary>
		/// <param name="target">コールバック先.</param>
		/// <param name="type">ランキング種別.</param>
		/// <param name="rankingIdx">ランキング番号.</param>
		/// <param name="index">インデックス番号.</param>
		/// <param name="count">取得数.</param>
		/// <param name="searchType">検索種別.</param>
		/// <param name="rangeType">範囲種別.</param>
		public static void send(IEventListener target, gv.RankingType type, long rankingIdx, long index, long count, gv.RankingSearchType searchType, gv.RankingRangeType rangeType)
		{
			send(new GetRankingRequest(type, rankingIdx, index, count, searchType, rangeType), target);
		}
	}
}

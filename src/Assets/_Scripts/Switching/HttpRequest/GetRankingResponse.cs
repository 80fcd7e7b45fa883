/*
 * Parses one page of a ranking reply and then notifies the listener. It reads start_index,
 * my_index and ranking_count as longs, the ranking list as RankingInfo entries, gift_url as a
 * string, and is_event as an optional flag. Every key except is_event is required and throws if
 * missing.
 */
using System.Collections.Generic;
using Pluto.Model;

namespace Pluto.Network
{
	public class GetRankingResponse
	{
		public GetRankingResponse(GetRankingListener.IEventListener listener, Dictionary<string, object> response)
		{
			StartIndex = long.Parse(response["start_index"].ToString());
			MyIndex = long.Parse(response["my_index"].ToString());
			RankingCount = long.Parse(response["ranking_count"].ToString());
			var ranking_node = response["ranking"] as List<object>;
			Ranking = new RankingInfo[ranking_node.Count];

			for(int i=0;i<ranking_node.Count;i++)
			{
				Ranking[i] = createRankingInfo(ranking_node[i] as Dictionary<string,object>);
			}
			GiftURL = response["gift_url"].ToString();
			// bool.Parse reads the ToString form, so a JSON true or false, printed as True or
			// False, is accepted. An absent key means false.
			IsEvent = (response.ContainsKey("is_event")) ? bool.Parse(response["is_event"].ToString()) : false;
			listener.onGetRanking(this);
		}
		public long StartIndex {get; set;}
		public long MyIndex {get; set;}
		public long RankingCount {get; set;}
		public RankingInfo[] Ranking {get; set;}
		public string GiftURL {get; set;}
		public bool IsEvent { get; set; }

		public RankingInfo createRankingInfo(Dictionary<string,object> node)
		{
			var rankingInfo = new RankingInfo();
			rankingInfo.parse(node);
			return rankingInfo;
		}
	}
}

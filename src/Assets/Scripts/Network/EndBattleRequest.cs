/*
 * Base for the end-of-battle requests: the constructor only passes an endpoint path to
 * ContainerHttpRequest, and the nested Result, Wave, Item and KillEnemy classes are plain property
 * holders that EndMissionRequest and EndRaidRequest read and copy, field by field, into the
 * request's Data dictionaries.
 */
using SylaVo.Network;
using SylaVo;

namespace Pluto.Network
{
	public class EndBattleRequest : ContainerHttpRequest
	{
		public EndBattleRequest (string url)
				: base(url)
		{
		}

		public class Result
		{
			public Result ()
			{
	
			}

			public string AreaId { get; set; }

			public string StageId { get; set; }

			public string FriendId { get; set; }

			public long Turn { get; set; }

			public long Coin { get; set; }

			public long BigCoin { get; set; }

			public long MaxCombo { get; set; }

			public long ComboCount { get; set; }

			public long ChainCount { get; set; }

			public long Difficulty { get; set; }

			public long Continue { get; set; }

			/// <summary>
			/// Sent as "is_perfect_clear" by EndMissionRequest only; EndRaidRequest leaves it out.
			/// </summary>
			public long IsParfectClear { get; set; }
		}

		public class Wave
		{
			public Wave ()
			{
	
			}

			public string WaveGroupId { get; set; }

			public long Index{ get; set; }

			public long ClearChallenge{ get; set; }
		}

		public class Item
		{
			public Item ()
			{
	
			}

			public long ItemId { get; set; }
		}

		public class KillEnemy
		{
			public KillEnemy ()
			{
	
			}

			public string EnemyId { get; set; }

			public string WaveGroupId { get; set; }

			public long WaveIndex { get; set; }

			public long PopIndex { get; set; }

			/// <summary>
			/// The enum-typed properties in this class are cast to long by both subclasses before
			/// they go into the request body.
			/// </summary>
			public gv.EnemyType EnemyType { get; set; }

			public gv.DropType DropType { get; set; }

			public long Damage { get; set; }

			public long KillNum { get; set; }

			public gv.KillEnemy Kill { get; set; }

			public gv.KillEnemy KillSkill { get; set; }

			public gv.KillEnemy KillWeak { get; set; }

			public gv.KillEnemy KillAssistant { get; set; }

			public gv.KillEnemy KillBigMonster { get; set; }
		}
	}
}

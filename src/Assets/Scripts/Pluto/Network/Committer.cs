/*
 * Routes each table sent by the server to a committer that writes it into client data.
 * CommitterFactory.create chooses the committer by table name. Model tables go row by row into the
 * local database, keyed tables replace an in-memory Table of GameData or UserData, and user,
 * status and raid build one gv object from the first row. Unknown names are logged and return
 * null, so callers must check the result before calling commit.
 */
using System.Collections.Generic;
using UnityLibs;
using Pluto.Model;

namespace Pluto.Network
{
	/* サーバーから届いたテーブル (tables) を端末のデータに反映する */
	public interface ICommitter
	{
		void commit(List<object> data);
	}

	public static class CommitterFactory
	{
		/* テーブル名に対応する反映先 (知らないテーブルは null) */
		public static ICommitter create(string name)
		{
			switch (name) {
				case "user": return new UserCommitter();
				case "status": return new StatusCommitter();
				case "raid": return new RaidCommitter();

				case "update_time": return new ModelCommitter<UpdateTime>();
				case "user_monster": return new ModelCommitter<Monster>();
				case "quick_monster": return new ModelCommitter<QuickMonster>();
				case "party": return new ModelCommitter<Party>();
				case "my_ranking": return new ModelCommitter<MyRanking>();
				case "stage_progress": return new ModelCommitter<StageProgress>();
				case "message_box": return new ModelCommitter<MessageBox>();
				case "gacha_monster": return new ModelCommitter<GachaMonster>();
				case "shop_lineup": return new ModelCommitter<ShopLineup>();
				case "raid_info": return new ModelCommitter<RaidInfo>();
				case "raid_attacker_info": return new ModelCommitter<RaidAttackerInfo>();

				// Each TableCommitter captures the table reference that is current when create
				// runs.
				case "party_rank": return new TableCommitter<long, PartyRank>(Director.GameData.PartyRankTable);
				case "event_info": return new TableCommitter<string, EventInfo>(Director.GameData.EventTable);
				case "gacha": return new TableCommitter<string, GachaInfo>(Director.GameData.GachaTable);
				case "ranking_info": return new TableCommitter<string, RankingInfo>(Director.GameData.RankingTable);

				case "item": return new TableCommitter<string, Item>(Director.UserData.ItemTable);
				case "gift": return new TableCommitter<string, Gift>(Director.UserData.GiftTable);
				case "friend": return new TableCommitter<string, Friend>(Director.UserData.FriendTable);
				case "user_request_friend": return new TableCommitter<string, RequestFriend>(Director.UserData.RequestFriendTable);
				case "bingo": return new TableCommitter<string, Bingo>(Director.UserData.BingoTable);

				default:
					Logger.info("No committer for table: " + name);
					return null;
			}
		}
	}

	/* 端末のデータベースのテーブルへ (行ごとに置き換え) */
	public class ModelCommitter<T> : ICommitter where T : ModelBase, new()
	{
		public void commit(List<object> data)
		{
			// A new model is made for each row, and the database table is created from that
			// model's schema if it does not exist yet.
			foreach (object row in data) {
				T model = new T();
				// A row that is not a Dictionary reaches parse as null.
				model.parse(row as Dictionary<string, object>);
				if (!Database.Instance.exists(model.TableName)) {
					Database.Instance.create(model.TableName, model.Schemas.ToArray());
				}
				// One replace call per row; the row is written in whatever form the model's
				// serialize produces.
				Database.Instance.replace(model.TableName, model.serialize().ToArray());
			}
		}
	}

	/* GameData, UserData のテーブルへ */
	public class TableCommitter<TKey, TValue> : ICommitter where TValue : ModelWithKey<TKey>, new()
	{
		private Table<TKey, TValue> _table;

		public TableCommitter(Table<TKey, TValue> table)
		{
			_table = table;
		}

		public void commit(List<object> data)
		{
			// The whole row list is handed to Table.Replace in a single call.
			_table.Replace(data);
		}
	}

	/* ユーザー情報 (gv.My) */
	public class UserCommitter : ICommitter
	{
		public void commit(List<object> data)
		{
			// Only data[0] is used. An empty list throws ArgumentOutOfRangeException, and any
			// extra rows are ignored.
			UniqueComponent<gv>.Instance.My = new gv.User(data[0] as Dictionary<string, object>);
		}
	}

	/* 状態 (gv.Status) */
	public class StatusCommitter : ICommitter
	{
		public void commit(List<object> data)
		{
			// Same single-row rule as UserCommitter.
			UniqueComponent<gv>.Instance.Status = new gv.StatusData(data[0] as Dictionary<string, object>);
		}
	}

	/* 討伐の状態 (gv.Raid) */
	public class RaidCommitter : ICommitter
	{
		public void commit(List<object> data)
		{
			// Same single-row rule as UserCommitter.
			UniqueComponent<gv>.Instance.Raid = new gv.RaidData(data[0] as Dictionary<string, object>);
		}
	}

	/* システムコンフィグ (gv.Config) */
	public class ConfigCommitter : ICommitter
	{
		public void commit(List<object> data)
		{
			// Same single-row rule as UserCommitter.
			UniqueComponent<gv>.Instance.Config = new gv.ConfigData(data[0] as Dictionary<string, object>);
		}
	}
}

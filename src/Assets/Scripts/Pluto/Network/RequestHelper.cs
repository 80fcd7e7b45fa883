/*
 * Connects game screens to two data sources: the local database behind Database.Instance and the
 * server requests under Pluto.Network. Server calls wrap the caller's IEventListener in the
 * listener class for that request and pass it to the request's static send; several first read the
 * stored server-time row of UpdateTime and send its Time, or an empty string when no row exists.
 * Local lookups build Column conditions, mostly filtered on delete_flag equal to 0, and hand the
 * rows to the listener through a callback, sometimes after sorting, trimming or writing changed
 * flags back with replace. Other lookups read the in-memory tables on Director.UserData and
 * Director.GameData and call the listener directly. resetTable and createDefaultTable manage the
 * set of tables, and updateTables passes server-sent rows to a committer for each table.
 */
using UnityLibs;
using MiniJSON;

namespace Pluto.Network {
	using System.Collections.Generic;
	using Model;
	using DB;

	/// <summary>
	/// Every member is static, and the nested Table class is used only by updateTables.
	/// </summary>
	public class RequestHelper {
		// ==================================================================
		// 内部クラス
		// ==================================================================

		private class Table {
			/// <summary>
			/// Splits one entry of the server's table dictionary into its name and its row list.
			/// Data ends up null when the value is not a List&lt;object&gt;, and updateTables
			/// treats that the same as an empty table.
			/// </summary>
			public Table(KeyValuePair<string, object> entry) {
				Name = entry.Key;
				Data = entry.Value as List<object>;
			}

			public string Name {
				get;
				set;
			}

			public List<object> Data {
				get;
				set;
			}
		}



		// ==================================================================
		// 基本処理
		// ==================================================================

		/* データベースのテーブルのリセット */
		public static void resetTable(List<IModel> exclusionModel = null) {
			// Drops one model's table unless a model in exclusionModel has the same TableName.
			// Matching is by table name only, so any Monster instance in the list keeps the
			// Monster table. A table that does not exist is skipped rather than dropped.
			System.Action<IModel> dropTable = delegate (IModel model) {

				if (exclusionModel != null)
				{
					IModel ex = exclusionModel.Find(delegate(IModel item)
					{
						return item.TableName == model.TableName;
					});

					if (ex != null)
					{
						return;
					}
				}

				if (Database.Instance.exists(model.TableName)) {
					Database.Instance.drop (model.TableName);
				}
			};

			// The same eleven models are listed in createDefaultTable. A model added to only one
			// of the two lists is not rebuilt by a reset followed by a create.
			dropTable(new UpdateTime());
			dropTable (new Monster());
			dropTable (new QuickMonster());
			dropTable (new Party());
			dropTable (new MyRanking());
		    dropTable (new StageProgress());
		    dropTable (new MessageBox());
		    dropTable (new GachaMonster());
            dropTable(new ShopLineup());
			dropTable(new RaidInfo());
			dropTable(new RaidAttackerInfo());
			Logger.info("<color=green>resetTable.</color>");
		}

		/* テーブルのデフォルトデータを作成 */
		public static void createDefaultTable() {
			// Creates a table from the model's Schemas only when it is missing, so existing tables
			// and their rows stay as they are. Calling this after resetTable recreates the dropped
			// tables, and they start empty.
			System.Action<IModel> createtable = delegate (IModel model) {
				if (!Database.Instance.exists(model.TableName)) {
					Database.Instance.create(model.TableName, model.Schemas.ToArray());
				}
			};

			createtable(new UpdateTime());
			createtable (new Monster());
			createtable (new QuickMonster());
			createtable (new Party());
			createtable (new MyRanking());
            createtable (new StageProgress());
            createtable (new MessageBox());
            createtable (new GachaMonster());
            createtable(new ShopLineup());
			createtable(new RaidInfo());
			createtable(new RaidAttackerInfo());
			Logger.info("<color=green>createDefaultTable.</color>");
		}

		/// <summary>
		/// Commits each server-sent table through the committer that CommitterFactory returns for
		/// its name. An entry whose value is null, is not a List&lt;object&gt;, or is an empty list
		/// is logged and skipped. A name with no committer (null) is skipped without a log line.
		/// </summary>
		public static void updateTables(Dictionary<string, object> tables) {
			foreach(KeyValuePair<string, object> entry in tables) {
					if (entry.Value == null) {
						Logger.info(entry.Key + " is null");
						continue;
					}

					Logger.info(entry.Key + " Types : " + entry.Value.GetType().ToString());
					Table tmp = new Table (entry);
					if (tmp.Data == null || tmp.Data.Count == 0) {
						Logger.info(entry.Key + " data.Count = 0");
						continue;
					}

					Logger.info(entry.Key + " data.Count = " + tmp.Data.Count);
					// Any exception from creating the committer or from committing is logged and
					// rethrown as a RequestException with Error_Commit_Table_Failed and the table
					// name, with the original exception kept as the inner one. The loop stops
					// there, so dictionary entries after the failing one are not processed.
					try {
						ICommitter committer = CommitterFactory.create(tmp.Name);
						if (committer != null) {
							committer.commit (tmp.Data);
						}
					} catch(System.Exception e) {
						UnityEngine.Debug.LogError("Commit table failed: " + tmp.Name);
						throw new RequestException (ErrorCode.Error_Commit_Table_Failed, "Commit table failed: " + tmp.Name, e);
					}
			}
		}

		// ==================================================================
		// API
		// ==================================================================

		/* 【ユーザー】ログイン */
		public static void login(LoginListener.IEventListener listener) {
			// The UpdateTime table is created first if it is missing, so the server_time lookup
			// below queries an existing table. keepAlive and the checkInfo methods query the table
			// without creating it.
			UpdateTime updatetime = new UpdateTime();
			if (!Database.Instance.exists(updatetime.TableName)) {
				Database.Instance.create(updatetime.TableName, updatetime.Schemas.ToArray());
			}

			Database.Instance.get<UpdateTime>(delegate(UpdateTime result) {
				// When there is no server_time row, the login request is sent with an empty string
				// in place of a stored time.
				LoginRequest.send(new LoginListener(listener), result == null ? string.Empty : result.Time);
			},
			new Column("name", "server_time", Column.ConditionType.Equal, Column.ConjuctionType.None)
			);
		}

		/* 【ユーザー】ログインボーナス */
		public static void getLoginBonus(GetLoginBonusListener.IEventListener listener) {
			// This wrapper and most of the server calls below follow one pattern. The caller's
			// listener is wrapped in the request's own listener class, and the arguments are
			// passed unchanged to that request's send.
			Network.GetLoginBonusRequest.send(new GetLoginBonusListener(listener));
		}

		/* 【ユーザー】起動 */
		public static void launch(LaunchListener.IEventListener listener) {
			Network.LaunchRequest.send(new LaunchListener(listener));
		}

		/* 【ユーザー】生存確認 */
		public static void keepAlive(KeepAliveListener.IEventListener listener) {
			// Reads the same server_time row as login and sends its Time, or an empty string when
			// the row is absent. The table is not created here, so it has to exist already, from
			// login or createDefaultTable.
			Database.Instance.get<UpdateTime>(delegate(UpdateTime result) {
				KeepAliveRequest.send(new KeepAliveListener(listener), result == null ? string.Empty : result.Time);
			},
			new Column("name", "server_time", Column.ConditionType.Equal, Column.ConjuctionType.None)
			);
		}

		/* 【ユーザー】友達申請・承諾 */
		public static void acceptRequestFriend(AcceptRequestFriendListener.IEventListener listener, long userId) {
			Network.AcceptRequestFriendRequest.send(new AcceptRequestFriendListener(listener), userId);
		}

		/* 【ユーザー】交換所 (装備) */
		public static void exchangeGear(ExchangeGearListener.IEventListener listener, string masterId) {
			Network.ExchangeGearRequest.send(new ExchangeGearListener(listener), masterId);
		}

		/* 【ユーザー】交換所 (ジェム) */
		public static void exchangeGem(ExchangeGemListener.IEventListener listener, string masterId) {
			Network.ExchangeGemRequest.send(new ExchangeGemListener(listener), masterId);
		}

		/* 【ユーザー】ジェム購入 */
		public static void buyGem(BuyGemListener.IEventListener listener, string masterId, string purchase_info, string signature) {
			// masterId, purchase_info and signature are all passed unchanged to BuyGemRequest.
			Network.BuyGemRequest.send(new BuyGemListener(listener), masterId, purchase_info, signature);
		}

		/* 【ユーザー】友達申請取消 */
		public static void cancelRequestFriend(CancelRequestFriendListener.IEventListener listener, List<string> userId) {
			Network.CancelRequestFriendRequest.send(new CancelRequestFriendListener(listener), userId);
		}

		/* 【ユーザー】ひとことコメント変更 */
		public static void changeComment(ChangeCommentListener.IEventListener listener, string message) {
			Network.ChangeCommentRequest.send(new ChangeCommentListener(listener), message);
		}

		/* 【ユーザー】名前変更 */
		public static void changeName(ChangeNameListener.IEventListener listener, string name) {
			Network.ChangeNameRequest.send(new ChangeNameListener(listener), name);
		}

		/* 【ユーザー】ミッションのコンティニュー */
		public static void continueMission(ContinueMissionListener.IEventListener listener) {
			Network.ContinueMissionRequest.send(new ContinueMissionListener(listener));
		}

		/* 【ユーザー】引き継ぎ入力 */
		public static void inputTakeover(InputTakeoverListener.IEventListener listener, string takeoverId, string password) {
			Network.InputTakeoverRequest.send(new InputTakeoverListener(listener), takeoverId, password);
		}

		/* 【ユーザー】友達お断り */
		public static void deniedRequestFriend(DeniedRequestFriendListener.IEventListener listener, List<string> userId) {
			Network.DeniedRequestFriendRequest.send(new DeniedRequestFriendListener(listener), userId);
		}

		/* 【チュートリアル】ガチャの確定 */
		public static void decisionTutorialGacha(DecisionTutorialGachaListener.IEventListener listener, long monsterId, long rank, long level, long skillUpCount) {
			Network.DecisionTutorialGachaRequest.send(new DecisionTutorialGachaListener(listener), monsterId, rank, level, skillUpCount);
		}

        /* 【ガチャ】ガチャを引く */
		public static void drawGacha(DrawGachaListener.IEventListener listener,  gv.GachaType type) {
			Network.DrawGachaRequest.send(new DrawGachaListener(listener), type);
		}

		/* 【シェイク】開始リクエスト */
		public static void startShake(StartShakeListener.IEventListener listener, gv.ShakeType type, float latitude, float longitude, string userMonsterId) {
			Network.StartShakeRequest.send(new StartShakeListener(listener), type, latitude, longitude, userMonsterId);
		}

		/* 【シェイク】キャンセル */
		public static void cancelShake(CancelShakeListener.IEventListener listener) {
			Network.CancelShakeRequest.send(new CancelShakeListener(listener));
		}

		/* 【シェイク】バトルの相手を探す */
		public static void searchShake(SearchShakeListener.IEventListener listener) {
			Network.SearchShakeRequest.send(new SearchShakeListener(listener));
		}

		/* 【シェイク】相手を選択 */
		public static void selectShake(SelectShakeListener.IEventListener listener, string targetUserId) {
			Network.SelectShakeRequest.send(new SelectShakeListener(listener), targetUserId);
		}

		/* 【シェイク】確認 */
		public static void checkRequestShake(SelectShakeListener.IEventListener listener) {
			// Reuses SelectShakeRequest with the fixed target string "0" in place of a user id.
			// The response therefore goes through SelectShakeListener, the same as for
			// selectShake.
			Network.SelectShakeRequest.send(new SelectShakeListener(listener), "0");
		}

		/* 【シェイク】バトルを受ける */
		public static void acceptShake(AcceptShakeListener.IEventListener listener, string targetUserId) {
			Network.AcceptShakeRequest.send(new AcceptShakeListener(listener), targetUserId);
		}

		/* 【シェイク】バトル申込みの確認 */
		public static void checkAcceptShake(CheckAcceptShakeListener.IEventListener listener) {
			Network.CheckAcceptShakeRequest.send(new CheckAcceptShakeListener(listener));
		}

		/* 【シェイク】交換申込みの確認 */
		public static void checkAcceptShakeTrade(CheckAcceptShakeTradeListener.IEventListener listener) {
			Network.CheckAcceptShakeTradeRequest.send(new CheckAcceptShakeTradeListener(listener));
		}

		/* 【シェイク】モンスター交換申込み */
		public static void startTrade(StartTradeListener.IEventListener listener, string userMonsterId) {
			Network.StartTradeRequest.send(new StartTradeListener(listener), userMonsterId);
		}

        /* 【シェイク】モンスター交換終了 */
        public static void endTrade(EndTradeListener.IEventListener listener)
        {
            Network.EndTradeRequest.send(new EndTradeListener(listener));
        }

		/* 【シェイク】シェイクガチャ開始 */
		public static void startShakeGacha(StartShakeGachaListener.IEventListener listener) {
			Network.StartShakeGachaRequest.send(new StartShakeGachaListener(listener));
		}

		/* 【シェイク】シェイクガチャを引く */
		public static void drawShakeGacha(DrawShakeGachaListener.IEventListener listener) {
			Network.DrawShakeGachaRequest.send(new DrawShakeGachaListener(listener));
		}

		/* 【シェイク】フレンドシェイクリクエスト */
		public static void startShakeFriend(StartShakeFriendListener.IEventListener listener) {
			Network.StartShakeFriendRequest.send(new StartShakeFriendListener(listener));
		}

		/* 【シェイク】フレンドシェイク */
		public static void shakeFriend(ShakeFriendListener.IEventListener listener) {
			Network.ShakeFriendRequest.send(new ShakeFriendListener(listener));
		}

		/* 【みっしょん】バトル終了 */
		public static void endMission(EndMissionListener.IEventListener listener, EndBattleRequest.Result result, List<EndBattleRequest.Wave> wave, List<EndBattleRequest.Item> item, List<EndBattleRequest.KillEnemy> killEnemy) {
			// The battle result, waves, items and killed enemies use the nested types of
			// EndBattleRequest, which endRaid also uses.
			EndMissionRequest.send(new EndMissionListener(listener), result, wave, item, killEnemy);
		}

		/* 【みっしょん】協力者のリストを返します */
		public static void getAssistant(GetAssistantListener.IEventListener listener) {
			Network.GetAssistantRequest.send(new GetAssistantListener(listener));
		}

		/* 【ショップ】開発者ペイロード取得 */
		public static void getDeveloperPayload(GetDeveloperPayloadListener.IEventListener listener, string productId) {
			Network.GetDeveloperPayloadRequest.send(new GetDeveloperPayloadListener(listener), productId);
		}

		/* 【もんすたーず】モンスター図鑑取得 */
		public static void getMonsterLibrary(GetMonsterLibraryListener.IEventListener listener, long index, long count) {
			Network.GetMonsterLibraryRequest.send(new GetMonsterLibraryListener(listener), index, count);
		}

		/* 【プレゼント】受け取る */
		public static void receiveGift(ReceiveGiftListener.IEventListener listener, List<long> ids) {
			Network.ReceiveGiftRequest.send(new ReceiveGiftListener(listener), ids);
		}

		/* 【フレンド】お断り */
		public static void rejectFriend(RejectFriendListener.IEventListener listener, long userId) {
			Network.RejectFriendRequest.send(new RejectFriendListener(listener), userId);
		}

		/* 【フレンド】申請を出す */
		public static void requestFriend(RequestFriendListener.IEventListener listener, long userId) {
			Network.RequestFriendRequest.send(new RequestFriendListener(listener), userId);
		}

        /* 【ユーザー引き継ぎ】 */
        public static void takeover(TakeoverListener.IEventListener listener, string password1 = "", string password2 = "")
        {
            // Both passwords default to empty strings, so a call with only the listener sends two
            // empty passwords.
            Network.TakeoverRequest.send(new TakeoverListener(listener), password1, password2);
        }

		/* 【ユーザー】クエスト情報確認 */
		public static void checkInfoQuest(CheckInfoQuestListener.IEventListener listener) {
			Database.Instance.get<UpdateTime>(delegate(UpdateTime result) {
				// Uses the same server_time lookup as keepAlive, and checkInfoEvent below does the
				// same for its own request.
				Network.CheckInfoQuestRequest.send(new CheckInfoQuestListener(listener), result == null ? string.Empty : result.Time);
			},
			new Column("name", "server_time", Column.ConditionType.Equal, Column.ConjuctionType.None)
			);
		}

		/* 【ユーザー】イベント情報確認 */
		public static void checkInfoEvent(CheckInfoEventListener.IEventListener listener) {
			Database.Instance.get<UpdateTime>(delegate(UpdateTime result) {
				Network.CheckInfoEventRequest.send(new CheckInfoEventListener(listener), result == null ? string.Empty : result.Time);
			},
			new Column("name", "server_time", Column.ConditionType.Equal, Column.ConjuctionType.None)
			);
		}

		/* 【フレンド】確認 */
		public static void checkFriend(CheckFriendListener.IEventListener listener) {
			Network.CheckFriendRequest.send(new CheckFriendListener(listener));
		}

		/* 【フレンド】申請を出している人がいないか確認 */
		public static void checkRequestFriend(CheckRequestFriendListener.IEventListener listener) {
			Network.CheckRequestFriendRequest.send(new CheckRequestFriendListener(listener));
		}

		/* 【フレンド】探す */
		public static void searchFriend(SearchFriendListener.IEventListener listener, string friendId) {
			Network.SearchFriendRequest.send(new SearchFriendListener(listener), friendId);
		}

		/* 【みっしょん】開始 */
		public static void startMission(StartMissionListener.IEventListener listener, string areaId, string stageId, long Difficulty, long partyNo, string FriendId) {
			Network.StartMissionRequest.send(new StartMissionListener(listener), areaId, stageId, Difficulty, partyNo, FriendId);
		}

		/* 【スキル】強化する */
		public static void strengthenSkill(StrengthenSkillListener.IEventListener listener, Monster baseMonster, List<Monster> materialMonsters) {
			Network.StrengthenSkillRequest.send(new StrengthenSkillListener(listener), baseMonster, materialMonsters);
		}

		/* 【チュートリアル】進行フラグ */
		public static void tutorial(TutorialListener.IEventListener listener, long flagNo) {
			Network.TutorialRequest.send(new TutorialListener(listener), flagNo);
		}

		/* 【チュートリアル】キャラクター設定 */
		public static void createCharacter(CreateCharacterListener.IEventListener listener, string name) {
			CreateCharacterRequest.send(new CreateCharacterListener(listener), name);
		}

        /* 【モンスター】フラグ変更 */
        public static void changeMonsterFlag(ChangeMonsterFlagListener.IEventListener listener, List<Monster> monsters, gv.MonsterFlag flag)
        {
            ChangeMonsterFlagRequest.send(new ChangeMonsterFlagListener(listener), monsters, flag);
        }

        // ================== 世界ボス ================== //

        /* 【世界ボス】召喚する */
        public static void summonRaid(SummonRaidListener.IEventListener listener)
        {
            Network.SummonRaidRequest.send(new SummonRaidListener(listener));
        }

        /* 【世界ボス】開始する */
        public static void startRaid(StartRaidListener.IEventListener listener, string bossId, gv.RaidAttackType attackType, long partyNo, string friendId)
        {
            Network.StartRaidRequest.send(new StartRaidListener(listener), bossId, attackType, partyNo, friendId);
        }

        /* 【世界ボス】終了する */
        public static void endRaid(EndRaidListener.IEventListener listener, string bossId, long damage, EndBattleRequest.Result result, List<EndBattleRequest.Wave> wave, List<EndBattleRequest.Item> item, List<EndBattleRequest.KillEnemy> killEnemy)
        {
            Network.EndRaidRequest.send(new EndRaidListener(listener), bossId, damage, result, wave, item, killEnemy);
        }



        /* 【ランキング】自分 */
        public static void getMyRanking(IGetMyRankingListener listener, gv.RankingType type, string rankingId)
        {
            // Looks up one MyRanking row by type, ranking_id and delete_flag 0, then passes the
            // result on unchanged. The type condition is the enum cast to long and written as a
            // decimal string.
            Database.Instance.get<MyRanking>(delegate (MyRanking result)
            {
                listener.onGetMyRanking(result);
			},
			new Column("type", ((long)type).ToString(), Column.ConditionType.Equal, Column.ConjuctionType.None),
                new Column("ranking_id", rankingId, Column.ConditionType.Equal, Column.ConjuctionType.And),
                new Column("delete_flag", 0, Column.ConditionType.Equal, Column.ConjuctionType.And)
			);
        }

        /* 【ランキング】自分リスト */
        public static void getMyRankingList(IGetMyRankingListener listener)
        {
            Database.Instance.getList<MyRanking>(delegate (List<MyRanking> result)
            {
                listener.onGetMyRankingList(result);
			},
			new Column("delete_flag", 0, Column.ConditionType.Equal, Column.ConjuctionType.None)
			);
        }

        /* 【ランキング】戦闘力ランキング用 */
        public static void getBattleRankingList(IGetBattleRankingListener listener)
        {
            // Served from the in-memory GameData ranking table, so the listener is called before
            // this method returns.
            listener.onGetBattleRankingList(Director.GameData.RankingTable.ToList());
        }

        /* 【ランキング】他人を検索する */
        public static void getRanking(GetRankingListener.IEventListener listener, gv.RankingType type, int index, int count, gv.RankingSearchType searchType, gv.RankingRangeType rangeType)
        {
            // A fixed 0 is inserted as the second request argument, between type and index. index,
            // count, searchType and rangeType are passed unchanged.
            Network.GetRankingRequest.send(new GetRankingListener(listener), type, 0, index, count, searchType, rangeType);
        }
        /* 【救助】救助者検索 */
        public static void getRescuer(GetRescuerListener.IEventListener listener)
        {
            GetRescuerRequest.send(new GetRescuerListener(listener));
        }
        /* 【救助】救助リクエスト */
        public static void requestRescue(RequestRescueListener.IEventListener listener, List<OtherUser> rescuers)
        {
            RequestRescueRequest.send(new RequestRescueListener(listener), rescuers);
        }

        /* 【ワールドボス】おしらせ */
        public static void checkInfoRaid(CheckInfoRaidListener.IEventListener listener)
        {
            Database.Instance.get<UpdateTime>(delegate (UpdateTime result) {
                // Unlike the other checkInfo calls, this one sends the time stored under the
                // raid_server_time row, or an empty string when that row is absent.
                Network.CheckInfoRaidRequest.send(new CheckInfoRaidListener(listener), result == null ? string.Empty : result.Time);
            },
            new Column("name", "raid_server_time", Column.ConditionType.Equal, Column.ConjuctionType.None)
            );
        }

        /* 【ワールドボス】ぶらぼう */
        public static void pushBravo(PushBravoListener.IEventListener listener)
        {
            PushBravoRequest.send(new PushBravoListener(listener));
        }

        
		/* 【もんすたー】 */
		public static void getMonster(IGetMonsterListener listener, string userMonsterId) {
			// Queries by user monster id together with delete_flag 0, so a monster marked deleted
			// is not returned.
			Database.Instance.get<Monster>(
				delegate(Monster result) {
					listener.onGetMonster(result);
				},
				new Column("id", userMonsterId, Column.ConditionType.Equal, Column.ConjuctionType.None),
				new Column("delete_flag", 0, Column.ConditionType.Equal, Column.ConjuctionType.And)
			);
		}

        /* 【もんすたーず】すべて(new立てを落とす) */
        public static void getMonsterListAndResetNewFlag(IGetMonsterListListener listener, List<string> userMonsterIds) {
			getMonsterList(listener, userMonsterIds, true);
        }

		/* 【もんすたーず】 */
		public static void getMonsterList(IGetMonsterListListener listener, List<string> userMonsterIds, bool resetNewFlag = false) {
			// Builds delete_flag = 0 followed by one id condition per requested id, with the first
			// joined by And and the rest by Or. For ids [a, b, c] that gives delete_flag=0, And
			// id=a, Or id=b, Or id=c. With an empty list, only the delete_flag condition is sent.
			int count = userMonsterIds.Count;
			Column[] columns = new Column[count + 1];
			columns[0] = new Column("delete_flag", 0, Column.ConditionType.Equal, Column.ConjuctionType.None);
			for (int i = 0, m = count; i < m; i++) {
				columns[i + 1] = new Column("id", userMonsterIds[i], Column.ConditionType.Equal, i == 0 ? Column.ConjuctionType.And : Column.ConjuctionType.Or);
			}

			Database.Instance.getList<Monster>(
				delegate(List<Monster> result) {
					// Each new monster is written back with IsNew false and then set back to true
					// in memory. The database loses the new marker, while the listener still sees
					// which monsters were new on this call.
					if(resetNewFlag) {
						foreach (Monster monster in result) {
							if(monster.IsNew) {
								monster.IsNew = false;
								Database.Instance.replace(monster.TableName, monster.serialize().ToArray());
								monster.IsNew = true;
							}
						}
					}

					listener.onGetMonsterList(result);
				},
				columns
			);
		}

		/* 【もんすたーず】すべて(new立てを落とす) */
		public static void getMonsterListAndResetNewFlag(IGetMonsterListListener listener) {
			// The call getMonsterList(listener, true) binds to the overload that takes a listener
			// and bools. It clears IsNew on every non-deleted monster.
			getMonsterList(listener, true);
		}

		/* 【もんすたーず】すべて(初回取得フラグを落とす) */
		public static void getMonsterListAndResetFirstFlag(IGetMonsterListListener listener) {
			// Passes false, true so that only IsFirst is cleared.
			getMonsterList(listener, false, true);
		}

		/* 【もんすたーず】すべて */
        public static void getMonsterList(IGetMonsterListListener listener, bool resetNewFlag = false, bool resetFirstFlag = false) {
            // Unlike the id-list overload, this one clears the flags both in memory and in the
            // database. Every monster is rewritten whether or not its flag was set, and with both
            // flags true each row is written twice.
            Database.Instance.getList<Monster>(
				(r) => {
					if(resetNewFlag) {
						foreach(Monster m in r) {
							m.IsNew = false;
							Database.Instance.replace(m.TableName, m.serialize().ToArray());
						}
					}

					if(resetFirstFlag) {
						foreach(Monster m in r) {
							m.IsFirst = false;
                            Database.Instance.replace(m.TableName, m.serialize().ToArray());
						}
					}

					listener.onGetMonsterList(r);
				},
				new Column("delete_flag", 0, Column.ConditionType.Equal, Column.ConjuctionType.None)
			);
		}

		/* 【もんすたーず】交換可能なものだけ */
		public static void getTradeMonsterList(IGetMonsterListListener listener) {
			// Tradeable here means rarity at least "3", locked equal to "False" (the text that
			// false.ToString() produces), and not deleted.
			Database.Instance.getList<Monster>(delegate (List<Monster> result) {
				listener.onGetMonsterList(result);
			},
			new Column("rarity", "3", Column.ConditionType.GreaterThanEqual, Column.ConjuctionType.None),
			new Column("locked", false.ToString(), Column.ConditionType.Equal, Column.ConjuctionType.And),
			new Column("delete_flag", 0, Column.ConditionType.Equal, Column.ConjuctionType.And)
			);
		}

		/* 【もんすたーず】 */
		public static void getMonsterList(IGetMonsterListListener listener, List<Party> party) {
			// Uses the same condition layout as the id-list overload, taking each party slot's
			// UserMonsterId. No flags are touched here.
			int count = party.Count;
			Column[] columns = new Column[count + 1];
			columns [0] = new Column ("delete_flag", 0, Column.ConditionType.Equal, Column.ConjuctionType.None);
			for (int i = 0, m = count; i < m; i++) {
				columns [i + 1] = new Column ("id", party [i].UserMonsterId, Column.ConditionType.Equal, i == 0 ? Column.ConjuctionType.And : Column.ConjuctionType.Or);
			}

			Database.Instance.getList<Monster> (
				delegate (List<Monster> result) {
					listener.onGetMonsterList (result);
				},
				columns
			);
		}

        /* 【もんすたーず】図鑑単体 */
        public static void getQuickMonster(IGetQuickMonsterListener listener, string libraryIdx) {
			Database.Instance.get<QuickMonster>(
				delegate(QuickMonster result) {
					listener.onGetQuickMonster(result);
				},
				new Column("library_index", libraryIdx, Column.ConditionType.Equal, Column.ConjuctionType.None),
                new Column("delete_flag", 0, Column.ConditionType.Equal, Column.ConjuctionType.And)
            );
        }

        /* 【もんすたーず】図鑑すべて */
        public static void getQuickMonsterList(IGetQuickMonsterListener listener) {
			Database.Instance.getList<QuickMonster>(
				delegate(List<QuickMonster> result) {
					// Rows are ordered by LibraryIndex, ascending, before they are handed on,
					// whatever order they were stored in.
					result.Sort(delegate(QuickMonster a, QuickMonster b) {
						return a.LibraryIndex.CompareTo(b.LibraryIndex);
					});

					listener.onGetQuickMonsterList(result);
				},
				new Column("delete_flag", 0, Column.ConditionType.Equal, Column.ConjuctionType.None)
			);
        }
        /* 【もんすたー】成長の取得 */
        public static void getMonsterGrowth(GetMonsterGrowthListener.IEventListener listener, Monster monster)
        {
            // Convenience overload that sends the monster's Id as the user monster id.
            Network.RequestHelper.getMonsterGrowth(listener, monster.Id);
        }
        public static void getMonsterGrowth(GetMonsterGrowthListener.IEventListener listener, string userMonsterId)
        {
            Network.GetMonsterGrowthRequest.send(new GetMonsterGrowthListener(listener), userMonsterId);
        }

        /* 【もんすたー】成長・合成 */
        public static void strengthenMonster(StrengthenMonsterListener.IEventListener listener, Monster baseMonster, List<Monster> materialMonsters) {
			StrengthenMonsterRequest.send(new StrengthenMonsterListener(listener), baseMonster, materialMonsters);
		}

		/* 【もんすたー】進化 */
		public static void evolveMonster(EvolveMonsterListener.IEventListener listener, Monster baseMonster) {
			EvolveMonsterRequest.send(new EvolveMonsterListener(listener), baseMonster);
		}

		/* 【もんすたー】売る */
		public static void sellMonster(SellMonsterListener.IEventListener listener, List<Monster> sellMonsters) {
			SellMonsterRequest.send(new SellMonsterListener(listener), sellMonsters);
		}

		/* 【でっき】デッキ参照 */
		public static void getParty(IGetPartyListener listener, long partyNumber) {
			// Returns all non-deleted Party rows whose party_no equals the number written as a
			// decimal string.
			Database.Instance.getList<Party>(
				delegate(List<Party> result) {
					listener.onGetParty(result);
				},
				new Column("party_no", partyNumber.ToString(), Column.ConditionType.Equal, Column.ConjuctionType.None),
				new Column("delete_flag", 0, Column.ConditionType.Equal, Column.ConjuctionType.And)
			);
		}

		/* 【でっき】デッキ参照(全デッキ) */
		public static void getPartyAll(IGetPartyListener listener) {
			// Same as getParty without the party_no filter, so the rows of all parties arrive
			// together in one list.
			Database.Instance.getList<Party>(
				delegate(List<Party> result) {
					listener.onGetParty(result);
				},
				new Column("delete_flag", 0, Column.ConditionType.Equal, Column.ConjuctionType.None)
			);
		}

		/* 【でっき】デッキ保存 */
		public static void changeParty(ChangePartyListener.IEventListener listener, long partyNumber, List<Party> parties) {
			Network.ChangePartyRequest.send(new ChangePartyListener(listener), partyNumber, parties);
		}

		/* test */
		public static void getTestMonster(GetTestMonsterListener.IEventListener listener, string modelId, long level) {
			Network.GetTestMonsterRequest.send(new GetTestMonsterListener(listener), modelId, level);
		}

		/* 【あいてむ・そうび】 */
		public static void getItem(IGetItemListener listener, string itemId) {
			// Read from the in-memory user item table and delivered before the method returns,
			// with no database query.
			listener.onGetItem (Director.UserData.ItemTable.Find (itemId));
		}

		/* 【あいてむ・そうび】 */
		public static void getItemList(IGetItemListListener listener, gv.ItemType type) {
			// Only items with a Count above zero are listed, with or without a type filter.
			// getAllItemList below also includes items whose count is zero.
			if (type == gv.ItemType.All) {
				listener.onGetItemList (Director.UserData.ItemTable.FindAll (x => x.Count > 0));
			} else {
				listener.onGetItemList (Director.UserData.ItemTable.FindAll (x => x.Count > 0 && x.Type == type));
			}
		}

		/* 【あいてむ・そうび】 */
		public static void getItemBoxItemList(IGetItemListListener listener) {
			// ItemIds are parsed as long for ordering, so "9" sorts before "10", whereas plain
			// string order would put it after. An ItemId that is not a number makes long.Parse
			// throw.
			List<Item> itemList = Director.UserData.ItemTable.FindAll(x => x.IsItemBox && x.Count > 0);
			itemList.Sort(delegate (Item x, Item y) {
				return long.Parse(x.ItemId).CompareTo(long.Parse(y.ItemId));
			});

			listener.onGetItemList(itemList);
		}

		/* 【あいてむ・そうび】 */
		public static void getAllItemList(IGetItemListListener listener, gv.ItemType type) {
			if (type == gv.ItemType.All) {
				listener.onGetItemList (Director.UserData.ItemTable.ToList ());
			} else {
				listener.onGetItemList (Director.UserData.ItemTable.FindAll (x => x.Type == type));
			}
		}

        /* 【あいてむ】アイテム使用 */
        public static void useItem(UseItemListener.IEventListener listener, string itemId) {
			Network.UseItemRequest.send(new UseItemListener(listener), itemId);
		}

        public static void useGem(UseGemListener.IEventListener listener, string itemId)
        {
            Network.UseGemRequest.send(new UseGemListener(listener), itemId);
        }

		/* 【たからさがし】最初に引く */
		public static void getFirstTreasure(GetTreasureListener.IEventListener listener) {
			// The two flags pick the treasure action: getFirstTreasure sends true, false;
			// useGemTreasure sends false, true; and cancelTreasure sends false, false.
			Network.GetTreasureRequest.send (new GetTreasureListener(listener), true, false);
		}

		/* 【たからさがし】ジェムを使う場合 */
		public static void useGemTreasure(GetTreasureListener.IEventListener listener) {
			Network.GetTreasureRequest.send (new GetTreasureListener(listener), false, true);
		}

		/* 【たからさがし】やめる */
		public static void cancelTreasure(GetTreasureListener.IEventListener listener) {
			Network.GetTreasureRequest.send (new GetTreasureListener(listener), false, false);
		}

		/* 【すてーじぷろぐれす】 */
        public static void getStageProgressList(IGetStageProgressListListener listener, bool resetOpenFlag = false) {
			Logger.info("<color=green>getStageProgressList</color>");
			Database.Instance.getList<StageProgress>(
				delegate(List<StageProgress> result) {
					// With resetOpenFlag set, the highest value of each challenge rate (total,
					// easy, normal, hard) is first collected per AreaId across all stages of that
					// area. For example, stages 1-1 and 1-2 with total rates 40 and 70 both end up
					// with 70.
					if(resetOpenFlag) {
						Dictionary<string, long> ChallengeTotalRateTable = new Dictionary<string, long>();
                        Dictionary<string, long> ChallengeEasyRateTable = new Dictionary<string, long>();
                        Dictionary<string, long> ChallengeNormalRateTable = new Dictionary<string, long>();
                        Dictionary<string, long> ChallengeHardRateTable = new Dictionary<string, long>();

						foreach(StageProgress progress in result) {
                            if (!ChallengeTotalRateTable.ContainsKey(progress.AreaId))
                            {
                                ChallengeTotalRateTable.Add(progress.AreaId, progress.ChallengeTotalRate);
                                ChallengeEasyRateTable.Add(progress.AreaId, progress.ChallengeEasyRate);
                                ChallengeNormalRateTable.Add(progress.AreaId, progress.ChallengeNormalRate);
                                ChallengeHardRateTable.Add(progress.AreaId, progress.ChallengeHardRate);
                            } else {
                                if (ChallengeTotalRateTable[progress.AreaId] < progress.ChallengeTotalRate) ChallengeTotalRateTable[progress.AreaId] = progress.ChallengeTotalRate;
                                if (ChallengeEasyRateTable[progress.AreaId] < progress.ChallengeEasyRate) ChallengeEasyRateTable[progress.AreaId] = progress.ChallengeEasyRate;
                                if (ChallengeNormalRateTable[progress.AreaId] < progress.ChallengeNormalRate) ChallengeNormalRateTable[progress.AreaId] = progress.ChallengeNormalRate;
                                if (ChallengeHardRateTable[progress.AreaId] < progress.ChallengeHardRate) ChallengeHardRateTable[progress.AreaId] = progress.ChallengeHardRate;
                            }
						}

						// Each stage then takes its area's maximum rates and is written back. An
						// open stage is saved with IsOpen false and then set back to true in
						// memory, so the listener still sees which stages were open while the
						// stored flag is cleared. Without resetOpenFlag, nothing is changed or
						// saved.
						foreach(StageProgress progress in result) {
							Logger.info(string.Format("{0}-{1}:{2}", progress.AreaId, progress.StageId, progress.IsOpen));
                            progress.ChallengeTotalRate = ChallengeTotalRateTable[progress.AreaId];
                            progress.ChallengeEasyRate = ChallengeEasyRateTable[progress.AreaId];
                            progress.ChallengeNormalRate = ChallengeNormalRateTable[progress.AreaId];
                            progress.ChallengeHardRate = ChallengeHardRateTable[progress.AreaId];
                            if (progress.IsOpen) {
								progress.IsOpen = false;
								Database.Instance.replace(progress.TableName, progress.serialize().ToArray());
								progress.IsOpen = true;
							}else {
								Database.Instance.replace(progress.TableName, progress.serialize().ToArray());
							}
						}
					}

					listener.onGetStageProgressList(result);
				},
				new Column("delete_flag", 0, Column.ConditionType.Equal, Column.ConjuctionType.None)
			);
		}

		/* 【ふれんど】 */
		public static void getRequestFriendList(IGetRequestFriendListListener listener) {
			// The request, friend and gift lists come straight from Director.UserData tables and
			// reach the listener before the method returns.
			listener.onGetRequestFriendList (Director.UserData.RequestFriendTable.ToList ());
		}

		/* 【ふれんど】 */
		public static void getFriendList(IGetFriendListListener listener) {
			listener.onGetFriendList (Director.UserData.FriendTable.ToList ());
		}

		/* 【ぷれぜんと】 */
		public static void getGiftList(IGetGiftListListener listener) {
			listener.onGetGiftList (Director.UserData.GiftTable.ToList ());
		}

		/* 【おしらせ】 */									
		public static void getMessageBoxList(IGetMessageBoxListListener listener) {
			Database.Instance.getList<MessageBox>(
				delegate(List<MessageBox> result) {
					// Messages are sorted newest first by Date, so the trimming below removes the
					// oldest ones.
					result.Sort(delegate(MessageBox a, MessageBox b) {
						return b.Date.CompareTo(a.Date);
					});

                    // When there are more messages than the configured MaxMessageBoxCount, entries
                    // are processed from the end of the list down to index 50. Each one is flagged
                    // deleted, written back, and removed from the list before the list goes to the
                    // listener.
                    if (result.Count > UniqueComponent<gv>.Instance.Config.MaxMessageBoxCount)
                    {
                        for (int i = result.Count - 1; i >= 50; i--)
                        {
                            result[i].DeleteFlag = true;
                            Database.Instance.replace(result[i].TableName, result[i].serialize().ToArray());
                            result.Remove(result[i]);
                        }
                    }

					listener.onGetMessageBoxList(result);
				},
				new Column("delete_flag", 0, Column.ConditionType.Equal, Column.ConjuctionType.None)
			);
		}

		/* 【おしらせ】 */
		public static void resetMessageBoxList(IResetMessageBoxFlag listener, string messageId) {
			Database.Instance.getList<MessageBox>(
				delegate(List<MessageBox> result) {
					// Every unopened message with this message_id is marked open and not new, and
					// saved locally, before any request is made.
					bool hasReceive = false;
					for (int i = 0; i < result.Count; i ++) {
                        if (!result[i].IsOpen) {
                            hasReceive = true;
                            result[i].IsOpen = true;
                            result[i].IsNew = false;
                            Database.Instance.replace(result[i].TableName, result[i].serialize().ToArray());
                        }
					}

					// The server is told through ReadMessageRequest only when a message was
					// actually changed, with the updated list given to ReadMessageListener along
					// with the caller's listener. Otherwise the listener gets the list at once.
					if (hasReceive) {
						Network.ReadMessageRequest.send(new ReadMessageListener(listener, result), messageId);
					}else {
						listener.onResetMessageBoxFlag(result);
					}
				},
                new Column("message_id", messageId, Column.ConditionType.Equal, Column.ConjuctionType.None),
                new Column("delete_flag", 0, Column.ConditionType.Equal, Column.ConjuctionType.And)
            );
		}

		/* 【いべんと】 */
		public static void getEventInfo(IGetEventInfoListener listener, gv.EventType type) {
			// Of all the events of this type, the one with the earliest LastTime is returned. When
			// there are none, the listener receives null.
			List<EventInfo> resultList = Director.GameData.EventTable.FindAll (x => x.Type == type);
			
			if (resultList.Count == 0) {
				listener.onGetEventInfo (null);
				return;
			}

			resultList.Sort (delegate (EventInfo x, EventInfo y) {
				return x.LastTime.CompareTo (y.LastTime);
			});

			listener.onGetEventInfo (resultList[0]);
		}

		/* 【いべんと】 */
		public static void getEventInfoList(IGetEventInfoListener listener) {
			// Returns the whole event table with no filter or sort, unlike getEventInfo.
			listener.onGetEventInfoList(Director.GameData.EventTable.ToList());
		}

		/* 【がちゃ】 */
		public static void getGachaList(IGetGachaListListener listener) {
			// The table's list is copied into a new List before sorting, so the sort works on a
			// list owned by this call.
			List<GachaInfo> result = new List<GachaInfo> (Director.GameData.GachaTable.ToList ());
			sortGacha (result);
			listener.onGetGachaList(result);
		}

		/* 【がちゃ】 */
		public static void getGachaList(IGetGachaListListener listener, gv.GachaType type) {
			// Applies the same ordering as the unfiltered overload, limited to the gachas of one
			// type.
			List<GachaInfo> result = Director.GameData.GachaTable.FindAll(x => x.Type == type);
			sortGacha(result);
			listener.onGetGachaList(result);
		}

		/// <summary>
		/// Orders by Priority descending, then EndDate ascending, then Id ascending. For example,
		/// two gachas with equal priority ending on the 1st and the 5th of a month put the one
		/// ending on the 1st first. EndDate is parsed with DateTime.Parse, which throws on text it
		/// cannot read.
		/// </summary>
		private static void sortGacha(List<GachaInfo> result) {
			result.Sort(delegate (GachaInfo a, GachaInfo b) {
				int comp = b.Priority.CompareTo(a.Priority);
				if (comp != 0) return comp;

				System.DateTime aDate = System.DateTime.Parse(a.EndDate);
				System.DateTime bDate = System.DateTime.Parse(b.EndDate);
				// The date comparison is reduced to -1, 0 or 1 from the sign of the span in
				// seconds.
				System.TimeSpan span = aDate - bDate;
				if (span.TotalSeconds < 0) comp = -1;
				else if (span.TotalSeconds == 0) comp = 0;
				else comp = 1;

				if (comp != 0) return comp;

				comp = a.Id.CompareTo(b.Id);
				return comp;
			});
		}

		/* 【がちゃもんすたー】獲得できるモンスター一覧 */
        public static void getGachaMonsterList(IGetGachaMonsterListListener listener, string gachaId) {
			// Rows for this gacha are turned into Monster objects before the listener sees them.
			Database.Instance.getList<GachaMonster>(
				delegate(List<GachaMonster> result) {
					List<Monster> list = new List<Monster>();
					convertGachaMonster(result, list);
					listener.onGetGachaMonsterList(list);
				},
				new Column("gacha_id", gachaId, Column.ConditionType.Equal, Column.ConjuctionType.None),
				new Column("delete_flag", 0, Column.ConditionType.Equal, Column.ConjuctionType.And)
			);
        }

		/// <summary>
		/// Builds a fresh Monster for each GachaMonster, lets toMonster fill it, and keeps the
		/// source order.
		/// </summary>
		private static void convertGachaMonster(List<GachaMonster> srcList, List<Monster> dstList) {
			foreach (GachaMonster gacha in srcList) {
				Monster monster = new Monster ();
				gacha.toMonster (monster);
				dstList.Add (monster);
			}
		}

		/* 【しょっぷらいんなっぷ】 */
		public static void getShopLineupList(IGetShopLineupListListener listener, gv.ShopType type) {
			Database.Instance.getList<ShopLineup>(
				delegate(List<ShopLineup> result) {
					// Both orderings put lineups that carry any extra gift first: slots 1 and 2
					// are checked against 0, and slot 3 against GiftType.None. Ties then go by
					// LastTime ascending and Id ascending, and the BuyGem ordering inserts GemForm
					// descending before LastTime. An empty result skips sorting and is passed on
					// as is.
					if (result.Count > 0) {
						if (type == gv.ShopType.BuyGem) {
							result.Sort(delegate(ShopLineup a , ShopLineup b) {
								int comp = 0;

								//ギフトがあるかで並び変え
								bool aHasGift = a.AddGiftType1 != 0 || a.AddGiftType2 != 0 || a.AddGiftType3 != gv.GiftType.None;
								bool bHasGift = b.AddGiftType1 != 0 || b.AddGiftType2 != 0 || b.AddGiftType3 != gv.GiftType.None;

								if (aHasGift && !bHasGift) {
									comp = -1;
								}
								if (!aHasGift && bHasGift) {
									comp = 1;
								}

								if (comp != 0) return comp;

								//ジェムフォームの大きさで並び変え
								comp = b.GemForm.CompareTo(a.GemForm);
								if (comp != 0) return comp;

								comp = a.LastTime.CompareTo(b.LastTime);
								if (comp != 0) return comp;

								//商品ID昇順にする
								comp = a.Id.CompareTo(b.Id);
								return comp;
							});

						}else {
							result.Sort(delegate(ShopLineup a , ShopLineup b) {
								int comp = 0;

								//ギフトがあるかで並び変え
								bool aHasGift = a.AddGiftType1 != 0 || a.AddGiftType2 != 0 || a.AddGiftType3 != gv.GiftType.None;
								bool bHasGift = b.AddGiftType1 != 0 || b.AddGiftType2 != 0 || b.AddGiftType3 != gv.GiftType.None;

								if (aHasGift && !bHasGift) {
									comp = -1;
								}
								if (!aHasGift && bHasGift) {
									comp = 1;
								}

								if (comp != 0) return comp;

                                comp = a.LastTime.CompareTo(b.LastTime);
								if (comp != 0) return comp;

								//商品ID昇順にする
                                comp = a.Id.CompareTo(b.Id);
								return comp;
							});
						}

					}

					listener.onGetShopLineupList(result);
				},
				new Column("type", ((long)type).ToString(), Column.ConditionType.Equal, Column.ConjuctionType.None),
				new Column("delete_flag", 0, Column.ConditionType.Equal, Column.ConjuctionType.And)
			);
		}

        /* 【ビンゴ】 */
        public static void getBingoList(IGetBingoListener listener)
        {
            // The bingo list is copied from UserData, sorted by Type, Index and then Id (all
            // ascending), and passed to the listener before the method returns.
            List<Bingo> result = Director.UserData.BingoTable.ToList();
            sortBingo(result);
            listener.onGetBingoList(result);
        }

        private static void sortBingo(List<Bingo> result)
        {
            result.Sort(delegate (Bingo a, Bingo b)
            {
                int comp = a.Type.CompareTo(b.Type);
                if (comp != 0) return comp;

                comp = a.Index.CompareTo(b.Index);
                if (comp != 0) return comp;

                comp = a.Id.CompareTo(b.Id);
                return comp;
            });
        }

        /* 【ビンゴ】フラグ変更 */
        public static void changeBingoFlag(ChangeBingoFlagListener.IEventListener listener, string bingoId)
        {
            ChangeBingoFlagRequest.send(new ChangeBingoFlagListener(listener), bingoId);
        }

        /* 【ビンゴ】選択 */
        public static void selectBingo(SelectBingoListener.IEventListener listener, gv.BingoType type)
        {
            SelectBingoRequest.send(new SelectBingoListener(listener), type);
        }

        /* 【ビンゴ達成確認】 */
        public static void checkBingo(CheckBingoListener.IEventListener listener, long BingoId)
        {
            CheckBingoRequest.send(new CheckBingoListener(listener), BingoId);
        }

        /* 【世界ボス】*/
        public static void getRaidInfo(IGetRaidInfoListener listener, string id)
        {
            Database.Instance.get<RaidInfo>(
                delegate (RaidInfo result) {
                    listener.onGetRaidInfo(result);
                },
                new Column("id", id, Column.ConditionType.Equal, Column.ConjuctionType.None),
                new Column("delete_flag", 0, Column.ConditionType.Equal, Column.ConjuctionType.And)
            );
        }

        /* 【世界ボス】一覧 */
        public static void getRaidInfoList(IGetRaidInfoListener listener)
        {
            Database.Instance.getList<RaidInfo>(
                delegate (List<RaidInfo> result) {
                    // Sorted by Id descending first, so that the ten-entry cap below keeps the
                    // dead or escaped bosses with the highest Ids.
                    result.Sort(delegate (RaidInfo a, RaidInfo b) {
                        return b.Id.CompareTo(a.Id);
                    });

                    List<RaidInfo> returnList = new List<RaidInfo>();
                    int count = 0;
                    // Bosses whose status is Dead or Escape are limited to ten, and every boss in
                    // any other state is kept. For example, 15 defeated bosses and 3 active ones
                    // give 13 entries.
                    foreach (RaidInfo info in result)
                    {
                        if (info.AliveStatus == gv.RaidAliveStatus.Dead || info.AliveStatus == gv.RaidAliveStatus.Escape)
                        {
                            if (count < 10)
                            {
                                returnList.Add(info);
                                count++;
                            }
                        }
                        else
                        {
                            returnList.Add(info);
                        }
                    }

                    // The filtered list is then re-sorted by sortRaidInfo. The Id-descending order
                    // above only decides which entries survive the cap.
                    sortRaidInfo(returnList);

                    listener.onGetRaidInfoList(returnList);
                },
                new Column("delete_flag", 0, Column.ConditionType.Equal, Column.ConjuctionType.None)
            );
        }

        /// <summary>
        /// Orders by AliveStatus ascending, then by summon status with NeedRescue ranked as if its
        /// value were 2, then by Id descending.
        /// </summary>
        private static void sortRaidInfo(List<RaidInfo> result)
        {
            result.Sort(delegate (RaidInfo a, RaidInfo b) {

                int aSummonStatus = (int)a.SummonStatus;
                int bSummonStatus = (int)b.SummonStatus;

                //救助が必要な場合は値を2として並べる
                if (a.SummonStatus == gv.RaidSummonStatus.NeedRescue)
                {
                    aSummonStatus = 2;
                }
                if (b.SummonStatus == gv.RaidSummonStatus.NeedRescue)
                {
                    bSummonStatus = 2;
                }

                int comp = a.AliveStatus.CompareTo(b.AliveStatus);
                if (comp != 0) return comp;

                comp = aSummonStatus.CompareTo(bSummonStatus);
                if (comp != 0) return comp;

                comp = b.Id.CompareTo(a.Id);
                return comp;
            });
        }

        /* 【世界ボス】攻撃者 */
        public static void getRaidAttackerInfo(IGetRaidInfoListener listener, string id)
        {
            Database.Instance.get<RaidAttackerInfo>(
                delegate (RaidAttackerInfo result) {
                    listener.onGetRaidAttackerInfo(result);
                },
                new Column("id", id, Column.ConditionType.Equal, Column.ConjuctionType.None),
                new Column("delete_flag", 0, Column.ConditionType.Equal, Column.ConjuctionType.And)
            );
        }

        public static void getRaidAttackerInfoList(IGetRaidInfoListener listener, string bossId = "")
        {
            List<Column> list = new List<Column>();
            list.Add(new Column("delete_flag", 0, Column.ConditionType.Equal, Column.ConjuctionType.None));
            // An empty bossId, the default, adds no boss filter, so every non-deleted attacker row
            // is returned. The results are ordered by Damage, descending.
            if (bossId != string.Empty) list.Add(new Column("boss_id", bossId, Column.ConditionType.Equal, Column.ConjuctionType.And));
            Column[] columns = list.ToArray();
            Database.Instance.getList<RaidAttackerInfo>(
                delegate (List<RaidAttackerInfo> result) {
                    result.Sort(delegate (RaidAttackerInfo a, RaidAttackerInfo b) {
                        return b.Damage.CompareTo(a.Damage);
                    });

                    listener.onGetRaidAttackerInfoList(result);
                },
                columns
            );
        }

        /// <summary>
        /// Clears IsNew on the passed object itself and saves the whole row with replace, so the
        /// caller's instance stays changed.
        /// </summary>
        public static void resetMonsterNewFlag(Monster monster)
        {
            monster.IsNew = false;
            Database.Instance.replace(monster.TableName, monster.serialize().ToArray());
        }

        /// <summary>
        /// Does the same in-place update and replace as resetMonsterNewFlag, but sets IsOpen. IsNew
        /// is left as it is, unlike in resetMessageBoxList.
        /// </summary>
        public static void openMessage(MessageBox message)
        {
            message.IsOpen = true;
            Database.Instance.replace(message.TableName, message.serialize().ToArray());
        }

        public static void inputCampaignCode(InputCampaignCodeListener.IEventListener listener, string code)
        {
            // The campaign code is sent unchanged through the same wrap-and-send pattern as the
            // other server calls.
            InputCampaignCodeRequest.send(new InputCampaignCodeListener(listener), code);
        }

        public static void actionLog(ActionLogListener.IEventListener listener, long actionId)
        {
            ActionLogRequest.send(new ActionLogListener(listener), actionId);
        }
	}
}

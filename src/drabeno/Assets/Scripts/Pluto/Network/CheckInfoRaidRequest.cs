/*
 * Sends a server time string to check_info_raid and turns the reply into raid status. The response
 * parses the bravo log and the scalar fields, then merges the tables. It then reads the local
 * RaidInfo rows whose delete_flag is 0 and matches them against the boss ids held in the shared gv
 * Raid state. The listener is called inside that query callback, and the shared raid state is
 * reset afterward.
 */
using System;
using Pluto.Model;
using UnityLibs;
using System.Collections.Generic;

namespace Pluto.Network
{
		public class CheckInfoRaidRequest : ContainerHttpRequest
		{
				public CheckInfoRaidRequest (string serverTime) : base ("/check_info_raid")
				{
						this.Body["server_time"] = serverTime;
						// The server time is also written to the log in white rich-text color.
						Logger.info("<color=white>CheckInfoRaidRequest:"+serverTime+"</color>");
				}
		
				public static void send (DefaultHttpRequest.IEventListener target, string serverTime)
				{
						send (new CheckInfoRaidRequest(serverTime), target);
				}
		}

		public class CheckInfoRaidResponse
		{
				public CheckInfoRaidResponse (CheckInfoRaidListener.IEventListener listener, Dictionary<string, object> response)
				{
						List<object> bravologList = response ["bravo_log"] as List<object>;
						// Each bravo_log entry becomes one BravoLog in server order; the key must
						// be present.
						this.BravoLog = new BravoLog[bravologList.Count];
						for (int i=0; i < bravologList.Count; i++) {
								this.BravoLog [i] = this.createBravoLog (bravologList [i] as Dictionary<string, object>);
						}
						// can_bravo is optional and defaults to false when it is absent.
						this.CanBravo = response.ContainsKey("can_bravo") ? bool.Parse(response["can_bravo"].ToString()) : false;
						this.RetryBossId= response.ContainsKey("retry_boss_id") ? response["retry_boss_id"].ToString() : string.Empty;
						// ticket_num, rank, event_info_url and campaign_last_time are required; a
						// missing key or an unparsable value throws before the listener is
						// reached.
						this.TicketNum = long.Parse (response ["ticket_num"].ToString ());
						this.Rank = long.Parse (response ["rank"].ToString ());
						this.EventInfoURL = response["event_info_url"].ToString();
						// DateTime.Parse follows the current culture, so the time string must be
						// in a format that culture accepts.
						this.CampaignLastTime = DateTime.Parse (response ["campaign_last_time"].ToString());

						// Table情報の更新
						RequestHelper.updateTables (response ["tables"] as Dictionary<string, object>);

						// EndStatus is copied here because the query callback later resets the
						// shared value to None.
						this.EndStatus = UniqueComponent<gv>.Instance.Raid.EndStatus;
						// These defaults hold unless a local RaidInfo row matches a stored boss
						// id.
						this.Result = null;
						this.IsRequestRescue = false;
						this.RetryBossId = string.Empty;

						// リザルト情報の取得処理
						// 通信情報からOJ・Bossの結果・リトライ対象のBossの情報を取ってくる
						Database.Instance.getList<RaidInfo> (
								(result) => {
										foreach (var res in result) {
												// "0" means no boss. When ResultBossId matches a row
												// id, only Result is set.
												if (UniqueComponent<gv>.Instance.Raid.ResultBossId != "0" 
														&& UniqueComponent<gv>.Instance.Raid.ResultBossId == res.Id) {
														this.Result = res; ////Resultに結果が入る
												}
												
												// A retry match also takes the id and the rescue
												// flag. Both checks run on every row in list order,
												// so Result ends up as the last matching row.
												if (UniqueComponent<gv>.Instance.Raid.RetryBossId != "0" 
														&& UniqueComponent<gv>.Instance.Raid.RetryBossId == res.Id) {
														this.Result = res;
														this.RetryBossId = res.Id;
														this.IsRequestRescue = UniqueComponent<gv>.Instance.Raid.IsRequestRescue;
												}
										}
										// The listener is called before the reset below, so it can
										// still read the shared gv Raid values.
										listener.onCheckInfoRaid (this);

										// Clearing the ids after the callback stops a later check
										// from matching the same boss again.
										UniqueComponent<gv>.Instance.Raid.ResultBossId = "0";
										UniqueComponent<gv>.Instance.Raid.RetryBossId = "0";
										UniqueComponent<gv>.Instance.Raid.IsRequestRescue = false;
										UniqueComponent<gv>.Instance.Raid.EndStatus = gv.RaidEndStatus.None;
								},
								new Column ("delete_flag", 0, Column.ConditionType.Equal)
						);
				}
		
				public RaidInfo Result { set; get;}
				
				public BravoLog [] BravoLog{ get; set;}
				
				public bool CanBravo{ get; set;}
				
				public bool IsRequestRescue { get; set; }
				
				public gv.RaidEndStatus EndStatus{ get; set; }
				
				public string RetryBossId{ get; set; }
				
				public long TicketNum { get; set; }
				
				public long Rank{get;set;}

				public string EventInfoURL{ get; set; }
				
				public DateTime CampaignLastTime{ get; set; }
				
				public RaidInfo createRaidInfo(Dictionary<string, object> node)
				{
						RaidInfo infos = new RaidInfo ();
						infos.parse (node);
						return infos;
				}
				/// <summary>
				/// Creates a new BravoLog and fills it by parsing one bravo_log entry.
				/// </summary>
				public BravoLog createBravoLog(Dictionary<string, object> node){
						BravoLog bravo = new BravoLog ();
						bravo.parse (node);
						return bravo;
				}
		}
}

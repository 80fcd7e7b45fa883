/*
 * Saves the member layout of one party on the server and applies the reply. The request sends the
 * party number and one entry per member. A successful reply merges its tables before calling
 * onChangeParty, while an error passes the JSON body's code to onChangePartyFailed.
 */
using System.Collections.Generic;
using Pluto.Model;

namespace Pluto {
	namespace Network {
		public class ChangePartyListener : DefaultRequestListener
		{
			private ChangePartyListener.IEventListener EventListener { get; set; }

			public ChangePartyListener(ChangePartyListener.IEventListener listener) {
				EventListener = listener;
			}

			public override void onSuccess(DefaultHttpRequest.DefaultField field, Dictionary<string, object> result) {
				new ChangePartyResponse(EventListener, result);
			}

			public override void onError(SylaVo.Network.HttpResponse response) {
				Dictionary<string, object> res = MiniJSON.Json.Deserialize(response.Body) as Dictionary<string, object>;
				DefaultHttpRequest.DefaultField field = new DefaultHttpRequest.DefaultField (res);
				EventListener.onChangePartyFailed(field.Code);
			}

			public interface IEventListener {
				void onChangeParty(ChangePartyResponse response);
				void onChangePartyFailed(int errorCode);
			}
		}

		public class ChangePartyRequest : ContainerHttpRequest
		{
			public ChangePartyRequest(long partyNumber, List<Party> parties) : base("/change_party") {
				this.Data["party_no"] = partyNumber;
				int count = parties.Count;
				// Each Party becomes a small map of party_no, user_monster_id and slot_no, e.g. a
				// member with party 2, some monster id and slot 1 gives {party_no: 2,
				// user_monster_id: that id, slot_no: 1}; each member carries its own party_no,
				// which is not compared with partyNumber.
				Dictionary<string,object>[] partyMember = new Dictionary<string, object>[count];
				for (int i = 0; i < count; i++)
				{
					partyMember[i] = new Dictionary<string, object>(){{"party_no", parties[i].PartyNo}, {"user_monster_id", parties[i].UserMonsterId}, {"slot_no", parties[i].SlotNo}};
				}
				this.Data["party_member"] = partyMember;
			}

			public static void send(DefaultHttpRequest.IEventListener target, long partyNumber, List<Party> parties) {
				ChangePartyRequest req = new ChangePartyRequest(partyNumber, parties);
				Pluto.Network.DefaultHttpRequest.send(req, target);
			}
		}

		public class ChangePartyResponse
		{
			public ChangePartyResponse(ChangePartyListener.IEventListener listener, Dictionary<string, object> response) {
				RequestHelper.updateTables(response["tables"] as Dictionary<string, object>);
				listener.onChangeParty(this);
			}
		}
	}
}

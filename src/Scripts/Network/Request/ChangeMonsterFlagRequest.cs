/*
 * Marks a set of monsters with a flag on the server and applies the result. The request class sits
 * outside the Pluto.Network namespace but builds its data the same way: the monster ids are copied
 * into a string array, and the flag is added as a long. The listener turns a successful reply into
 * a response that merges the returned tables and then calls onChangeMonsterFlag, and turns an
 * error into onChangeMonsterFlagFailed with the body's code.
 */
using System.Collections.Generic;
using Pluto.Model;

public class ChangeMonsterFlagRequest : Pluto.Network.ContainerHttpRequest {
	public ChangeMonsterFlagRequest(List<Monster> monsters, gv.MonsterFlag flag) : base("/change_monster_flag") {
		string[] sendMonsterIds = new string[monsters.Count];
		for(int i = 0; i < monsters.Count; ++i) {
			sendMonsterIds[i] = monsters[i].Id;
		}
		this.Data["monster_ids"] = sendMonsterIds;
		// The enum value is cast to long, so the flag is sent as its numeric value rather than its
		// name.
		this.Data["flag"] = (long)flag;
	}

	public static void send(Pluto.Network.DefaultHttpRequest.IEventListener target, List<Monster> monsters, gv.MonsterFlag flag) {
		ChangeMonsterFlagRequest req = new ChangeMonsterFlagRequest(monsters, flag);
		Pluto.Network.DefaultHttpRequest.send(req, target);
	}

}
namespace Pluto {
	namespace Network {
		public class ChangeMonsterFlagListener : DefaultRequestListener
		{
			private ChangeMonsterFlagListener.IEventListener EventListener { get; set; }

			public ChangeMonsterFlagListener(ChangeMonsterFlagListener.IEventListener listener) {
				EventListener = listener;
			}

			public override void onSuccess(DefaultHttpRequest.DefaultField field, Dictionary<string, object> result) {
				new ChangeMonsterFlagResponse(EventListener, result);
			}

			public override void onError(SylaVo.Network.HttpResponse response) {
				Dictionary<string, object> res = MiniJSON.Json.Deserialize(response.Body) as Dictionary<string, object>;
				DefaultHttpRequest.DefaultField field = new DefaultHttpRequest.DefaultField (res);
				EventListener.onChangeMonsterFlagFailed(field.Code);
			}

			public interface IEventListener {
				void onChangeMonsterFlag(ChangeMonsterFlagResponse response);
				void onChangeMonsterFlagFailed(int errorCode);
			}
		}

		public class ChangeMonsterFlagResponse
		{
			public ChangeMonsterFlagResponse(ChangeMonsterFlagListener.IEventListener listener, Dictionary<string, object> response) {
				RequestHelper.updateTables(response["tables"] as Dictionary<string, object>);
				listener.onChangeMonsterFlag(this);
			}
		}
	}
}

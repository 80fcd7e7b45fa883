/*
 * Base for the game's API calls: prefixes the path with the API server URL, adds session_id and,
 * when a player is loaded, a User-Id header, and holds endpoint parameters in Data.
 */
using System.Collections;

namespace Pluto.Network
{
	public class ContainerHttpRequest : SylaVo.Network.HttpRequest
	{
		public ContainerHttpRequest(string url)
			: base(NetworkConfig.ApiServerUrl + url)
		{
			this.Body["session_id"] = UniqueComponent<gv>.Instance.SessionId;
			this.Data = new Hashtable();

			if(UniqueComponent<gv>.Instance.My != null) {
				this.Headers["User-Id"] = UniqueComponent<gv>.Instance.My.UserId;
			}
		}

		protected enum SessionIdUsage
		{
			None,
		}

		/// <summary>
		/// Skips session_id and User-Id; only Data is set up.
		/// </summary>
		protected ContainerHttpRequest(string url, SessionIdUsage none)
			: base(NetworkConfig.ApiServerUrl + url)
		{
			this.Data = new Hashtable();
		}

		public Hashtable Data { get; set; }

		public interface IEventListener : DefaultHttpRequest.IEventListener
		{
		}

		protected static void send(ContainerHttpRequest request, DefaultHttpRequest.IEventListener target)
		{
			DefaultHttpRequest.send(request, target);
		}

		/// <summary>
		/// Called by the DefaultHttpRequest constructor, so subclasses fill Data in their own
		/// constructors first.
		/// </summary>
		public virtual void build()
		{
			this.Body["data"] = this.Data;
		}
	}
}

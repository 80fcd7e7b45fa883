/*
 * No-op base for request listeners; onClientError defaults to onError, so subclasses that override
 * onError handle client-side failures too.
 */
using System.Collections.Generic;

namespace Pluto.Network {
	public class DefaultRequestListener : ContainerHttpRequest.IEventListener {
		public virtual void onSuccess(DefaultHttpRequest.DefaultField field, Dictionary<string, object> result) { }
		public virtual void onError(SylaVo.Network.HttpResponse response) { }
		public virtual void onClientError(SylaVo.Network.HttpResponse response, ErrorCode errorCode) {
			onError(response);
		}
	}
}

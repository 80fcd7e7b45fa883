/*
 * Wraps a ContainerHttpRequest for HttpClient and turns the HTTP outcome into calls on a request
 * listener. The constructor sets the form content type and app_version and calls build, then send
 * passes the request to HttpClient with this object as its callback. A parsed reply first resets
 * the global server clock; a nonzero result_code then goes to onError and a zero one to onSuccess
 * with the result object, and exceptions thrown by that onSuccess become onClientError. Transport
 * failures go straight to onError.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using MiniJSON;

namespace Pluto.Network {
	public class DefaultHttpRequest : SylaVo.Network.HttpClient.IEventListener {

		public interface IEventListener {
			void onSuccess(DefaultField field, Dictionary<string, object> result);
			void onError(SylaVo.Network.HttpResponse response);
			void onClientError(SylaVo.Network.HttpResponse response, ErrorCode errorCode);
		}

		public DefaultHttpRequest(ContainerHttpRequest request, IEventListener target) {
			this.Request = request;
			this.Target = target;

			this.Request.Headers["Content-Type"] = "application/x-www-form-urlencoded";
			this.Request.Body["app_version"] = AppInfo.bundleVersion;
			this.Request.build();
		}

		public ContainerHttpRequest Request { get; private set; }
		public IEventListener Target { get; private set; }

		public void onSuccess(SylaVo.Network.HttpResponse response) {
			Logger.info("Body : " + response.Body);
			// If the body does not yield a JSON object, json is null and DefaultField throws; this
			// happens before the try, so no listener method runs.
			var json = Json.Deserialize(response.Body) as Dictionary<string, object>;
			var field = new DefaultField(json);

			// The clock is updated before the error check, so replies with a nonzero result_code
			// still set it.
			UniqueComponent<gv>.Instance.Now = new gv.TimeNow(field.Time);

			Logger.info("Version: " + field.Version + ", Code: " + field.Code + ", Server Time: " + field.Time);
			if(isError(field)) {
				Target.onError(response);
			} else {
				try {
					Target.onSuccess(field, json["result"] as Dictionary<string, object>);
				} catch(Exception e) {
					StringBuilder sb = new StringBuilder();
					sb.AppendLine(e.Message);
					sb.AppendLine(e.StackTrace);
					for(Exception internalException = e.InnerException; internalException != null; internalException = internalException.InnerException) {
						sb.AppendLine(internalException.Message);
						sb.AppendLine(internalException.StackTrace);
					}
					GameHelper.Log(sb.ToString());

					// A RequestException carries its own ErrorCode; any other exception maps to
					// Error_Unknown_Client_Exception.
					if(e is RequestException) {
						RequestException requestException = e as RequestException;
						Target.onClientError(response, requestException.ErrorCode);
					} else {
						Target.onClientError(response, ErrorCode.Error_Unknown_Client_Exception);
					}
				}
			}
		}

		public void onError(SylaVo.Network.HttpResponse response) {
			Logger.info("Error : " + response.Error);
			Logger.info("Body : " + response.Body);
			Target.onError(response);
		}

		public virtual void send() {
			SylaVo.Network.HttpClient.send(Request, this);
		}

		public static void send(ContainerHttpRequest request, IEventListener target) {
			var http = new DefaultHttpRequest(request, target);
			http.send();
		}

		private bool isError(DefaultField data) {
			return !(data.Code == 0);
		}

		public class DefaultField {
			public DefaultField(Dictionary<string, object> response) {
				Version = (string)response["app_version"];
				// Unboxed as long first: an unbox must match the boxed type exactly, so a direct
				// int cast would throw for a boxed long.
				Code = (int)(long)response["result_code"];
				Time = (string)response["server_time"];
			}

			public string Version { get; private set; }
			public int Code { get; private set; }
			public string Time { get; private set; }
		}
	}
}

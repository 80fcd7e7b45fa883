/*
 * Sends a /tutorial call carrying a tutorial step number and reports the outcome to a
 * TutorialListener.IEventListener. TutorialRequest.send hands the request to DefaultHttpRequest;
 * TutorialListener.onSuccess builds a TutorialResponse, which calls onTutorial itself, while
 * onError passes the body's result_code to onTutorialFailed.
 */
using System.Collections.Generic;
using MiniJSON;
using Pluto.Network;
using UnityEngine;

namespace Pluto.Network {
	public class TutorialListener : DefaultRequestListener {
		public interface IEventListener {
			void onTutorial(TutorialResponse response);
			void onTutorialFailed(int errorCode);
		}

		private IEventListener EventListener { get; set; }

		public TutorialListener(IEventListener listener) {
			this.EventListener = listener;
		}

		override public void onSuccess(DefaultHttpRequest.DefaultField field, Dictionary<string, object> result) {
			var response = new TutorialResponse(EventListener, result);
		}

		override public void onError(SylaVo.Network.HttpResponse response) {
			var json = Json.Deserialize(response.Body) as Dictionary<string, object>;
			var field = new DefaultHttpRequest.DefaultField(json);
			this.EventListener.onTutorialFailed(field.Code);
		}
	}

	public class TutorialRequest : ContainerHttpRequest
	{
		public TutorialRequest(long flagNo) : base("/tutorial") {
			// The step goes out as a long under tutorial_step inside Data.
			this.Data["tutorial_step"] = flagNo;
		}
		
		public static void send(DefaultHttpRequest.IEventListener target, long flagNo) {
			DefaultHttpRequest.send(new TutorialRequest(flagNo), target);
		}
	}
}

/*
 * Exception carrying an ErrorCode; DefaultHttpRequest passes that code to onClientError when a
 * listener's onSuccess throws it.
 */
using System;

namespace Pluto.Network {
	public class RequestException : Exception {
		public RequestException(ErrorCode errorCode, string message, Exception internalException)
			: base(message, internalException) {
			ErrorCode = errorCode;
		}

		public ErrorCode ErrorCode { get; private set; }
	}
}

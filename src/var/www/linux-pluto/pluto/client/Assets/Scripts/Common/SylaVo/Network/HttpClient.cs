/*
 * Sends an HttpRequest as an encrypted form post and reports the outcome to a listener. send turns
 * the body into JSON, encrypts it and posts it as the single field "param" with the request's
 * headers. It then runs RequestCoroutine on the Perpetual object. On success the coroutine
 * decrypts the raw response bytes. Transport errors and decryption failures both become a
 * synthetic JSON reply with a result code.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using SimpleJSON;
using SylaVo.Core;
using SylaVo.Network;
using MiniJSON;
using UnityLibs.Cryptography;

namespace SylaVo.Network
{
    public class HttpClient
    {

        public interface IEventListener
        {
            void onError(HttpResponse response);
            void onSuccess(HttpResponse response);
        }

        public static void send(HttpRequest request, IEventListener target)
        {
            string param = Json.Serialize(request.Body);
            AesCryptObject crypt = new AesCryptObject("REPLACE_ME_16_CH", "REPLACE_ME_16_CH");
            WWWForm form = new WWWForm();
			form.AddField("param", crypt.encrypt(param));
            WWW www = new WWW(request.Url, form.data, request.Headers);
            Perpetual.StartCoroutine(RequestCoroutine(www, target));
        }

        public static IEnumerator RequestCoroutine(WWW www, IEventListener target)
        {
            // Suspends the coroutine until the WWW request has finished, whether or not it
            // succeeded.
            yield return www;

            if (string.IsNullOrEmpty(www.error)) {
                try {
                    AesCryptObject crypt = new AesCryptObject("REPLACE_ME_16_CH", "REPLACE_ME_16_CH");
                    // The response is decrypted with an object built the same way as in send. A
                    // CryptographicException here, or one thrown from onSuccess, goes to onError.
                    // Other exception types are not caught.
                    string text = crypt.decrypt(www.bytes);
                    target.onSuccess(new HttpResponse(text));
                } catch (CryptographicException e) {
                    StringBuilder msg = new StringBuilder();
                    msg.AppendLine("Decrypt response failed: " + e.Message);
                    msg.AppendLine("(Maybe API Server has an PHP syntax error. Please check Nginx error log.)");
                    msg.AppendLine("www.text:");
                    msg.AppendLine(www.text);
                    Debug.LogError(msg);
                    HttpResponse response = MakeErrorResponse(www, Pluto.Network.ErrorCode.Error_Internal_Server_Error);
                    target.onError(response);
                }

            } else {
                Debug.LogError("WWW error: " + www.error);
                // Only error text starting with "500", such as "500 Internal Server Error", counts
                // as a server error. Anything else, such as a failed host lookup, is reported as
                // No_Contact.
                var errorCode = www.error.StartsWith("500") ? Pluto.Network.ErrorCode.Error_Internal_Server_Error : Pluto.Network.ErrorCode.No_Contact;
                HttpResponse response = MakeErrorResponse(www, errorCode);
                target.onError(response);
            }
        }

        private static HttpResponse MakeErrorResponse(WWW www, Pluto.Network.ErrorCode errorCode)
        {
            var json = new Dictionary<string, object> {
                { "app_version", "0.0.0" },
                { "result_code", (int)errorCode },
                { "server_time", string.Empty }
            };
            string text = Json.Serialize(json);
            return new HttpResponse(text, www.error);
        }
    }
}

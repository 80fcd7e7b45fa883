/*
 * Holds a fixed URL plus body and header dictionaries. Callers fill Body and Headers in place
 * through the getters before passing the request to HttpClient.send.
 */
using System.Collections.Generic;

namespace SylaVo.Network
{
    public class HttpRequest
    {
        private string _url;
        private Dictionary<string, object> _body = new Dictionary<string, object>();
        private Dictionary<string, string> _headers = new Dictionary<string, string>();

        public HttpRequest(string url)
        {
            _url = url;
        }

        public Dictionary<string, object> Body
        {
            get { return _body; }
        }

        public Dictionary<string, string> Headers
        {
            get { return _headers; }
        }

        public string Url
        {
            get { return _url; }
        }
    }
}

/*
 * Carries a response body and error text. The one-argument constructor sets Error to an empty
 * string, which marks success.
 */
namespace SylaVo.Network
{
	public class HttpResponse
	{
		public HttpResponse(string body)
		{
			this.Body = body;
            this.Error = string.Empty;
		}
		
		public HttpResponse(string body, string error)
		{
			this.Body = body;
			this.Error = error;
		}

		public string Body {
			get;
			private set;
		}

        public string Error
        {
            get;
            private set;
        }
	}
}

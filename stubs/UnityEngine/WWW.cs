// Stand-in for the Unity engine: WWW and WWWForm. Real HTTP (GET, POST with headers) on System.Net.Http,
// file:// paths read from disk. A coroutine that yields a WWW resumes when it is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient Http = new HttpClient();
        readonly Task _task;
        byte[] _bytes = new byte[0];

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            _task = Fetch(url, postData, headers);
        }

        /// <summary>No cache here: the bundle is downloaded each time.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        public string url { get; private set; }

        AssetBundle _assetBundle;

        /// <summary>The downloaded bundle: a blank placeholder named after the file (the art is missing).</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (_assetBundle == null && isDone && error == null) _assetBundle = new AssetBundle(Path.GetFileNameWithoutExtension(new Uri(url).LocalPath));
                return _assetBundle;
            }
        }

        public bool isDone { get { return _task.IsCompleted; } }

        /// <summary>Null when the request succeeded; else what went wrong ("404 Not Found", a connection failure).</summary>
        public string error { get; private set; }

        public byte[] bytes { get { _task.Wait(); return _bytes; } }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.Ordinal))
                {
                    _bytes = await File.ReadAllBytesAsync(new Uri(url).LocalPath).ConfigureAwait(false);
                    return;
                }
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
                }
                if (headers != null)
                {
                    foreach (var h in headers)
                    {
                        if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                        {
                            if (request.Content != null) request.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse(h.Value);
                        }
                        else
                        {
                            request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                }
                using (var response = await Http.SendAsync(request).ConfigureAwait(false))
                {
                    _bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
        }

        /// <summary>
        /// The empty body stops nothing and frees nothing here, so the request runs on to its end,
        /// unlike Unity, where Dispose aborts a download still under way and releases what the WWW
        /// holds.
        /// </summary>
        public void Dispose() { }
    }

    public sealed class WWWForm
    {
        readonly StringBuilder _body = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (_body.Length > 0) _body.Append('&');
            _body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? string.Empty));
        }

        public byte[] data { get { return Encoding.UTF8.GetBytes(_body.ToString()); } }
    }
}

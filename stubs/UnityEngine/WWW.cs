// Stand-in for the Unity engine (not this project's): WWW and WWWForm, doing real HTTP with
// HttpClient. Cookies are not kept by the client: only the headers given are sent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<string> _fields = new List<string>();

        public void AddField(string fieldName, string value)
        {
            _fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value));
        }

        /// <summary>
        /// The fields URL-encoded.
        /// </summary>
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", _fields));
    }

    public sealed class WWW : IDisposable
    {
        static readonly HttpClient _client = new HttpClient(new HttpClientHandler { UseCookies = false });

        readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        byte[] _bytes = new byte[0];
        volatile bool _isDone;

        /// <summary>
        /// A transport failure, or a status that is not 2xx; null otherwise.
        /// </summary>
        public string error { get; private set; }

        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public bool isDone => _isDone;

        public float progress => _isDone ? 1 : 0;

        public int size => _bytes.Length;

        public string text => Encoding.UTF8.GetString(_bytes);

        /// <summary>
        /// GET.
        /// </summary>
        public WWW(string url) : this(url, null, null)
        {
        }

        /// <summary>
        /// POST of the form's fields.
        /// </summary>
        public WWW(string url, WWWForm form) : this(url, form.data, null)
        {
        }

        /// <summary>
        /// POST of the data as a URL-encoded form, with the headers.
        /// </summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
            }
            foreach (var header in headers ?? new Dictionary<string, string>())
                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            _ = Send(request);
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using var response = await _client.SendAsync(request, _cancel.Token);
                foreach (var header in response.Headers.Concat(response.Content.Headers))
                    responseHeaders[header.Key] = string.Join(", ", header.Value);
                _bytes = await response.Content.ReadAsByteArrayAsync(_cancel.Token);
                if (!response.IsSuccessStatusCode)
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            _isDone = true;
        }

        /// <summary>
        /// Stops the request if it is still in flight.
        /// </summary>
        public void Dispose() => _cancel.Cancel();
    }
}

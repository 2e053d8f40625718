// Stand-in for Unity's UnityEngine.Networking: real HTTP through HttpClient (which honours
// HTTP_PROXY), with error, isNetworkError and isHttpError set as Unity sets them, the timeout in
// real seconds, and downloaded textures sized from their PNG or JPEG header.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] data;
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public static Texture2D GetContent(UnityWebRequest www)
        {
            var tex = new Texture2D(8, 8) { name = new Uri(www.url).AbsolutePath };
            ImageConversion.LoadImage(tex, www.downloadHandler.data);
            return tex;
        }
    }

    public class UploadHandlerRaw
    {
        internal readonly byte[] data;
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    /// <summary>Yielded by a coroutine until the request is done.</summary>
    public class UnityWebRequestAsyncOperation
    {
        volatile bool done;
        public bool isDone => done;
        internal void Finish() => done = true;
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        readonly string method;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        internal string url;

        public int timeout { get; set; }
        public UploadHandlerRaw uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string url) => new UnityWebRequest(url, "GET");

        /// <summary>A form post of the string; the code replaces the body with its own upload handler.</summary>
        public static UnityWebRequest Post(string url, string postData) =>
            new UnityWebRequest(url, "POST") { uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(Uri.EscapeDataString(postData ?? ""))) };

        internal static UnityWebRequest Texture(string url) =>
            new UnityWebRequest(url, "GET") { downloadHandler = new DownloadHandlerTexture() };

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation();
            Task.Run(async () =>
            {
                try
                {
                    if (Application.internetReachability == NetworkReachability.NotReachable)
                        throw new HttpRequestException("no network");
                    using var cts = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
                    using var msg = new HttpRequestMessage(new HttpMethod(method), url);
                    byte[] body = uploadHandler?.data;
                    if (body != null) msg.Content = new ByteArrayContent(body);
                    foreach (var h in headers)
                        if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value))
                            msg.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    using var resp = await client.SendAsync(msg, cts.Token);
                    downloadHandler.data = await resp.Content.ReadAsByteArrayAsync(cts.Token);
                    if (!resp.IsSuccessStatusCode)
                    {
                        isHttpError = true;
                        error = $"HTTP/1.1 {(int)resp.StatusCode} {resp.ReasonPhrase}";
                    }
                }
                catch (OperationCanceledException)
                {
                    isNetworkError = true;
                    error = "Request timeout";
                }
                catch (Exception e) when (e is HttpRequestException || e is UriFormatException || e is InvalidOperationException)
                {
                    isNetworkError = true;
                    error = "Cannot connect to destination host";
                }
                op.Finish();
            });
            return op;
        }

        /// <summary>
        /// Disposing does nothing in this stub. Unity's Dispose releases the request's native
        /// resources and its handlers.
        /// </summary>
        public void Dispose() { }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => UnityWebRequest.Texture(uri);
    }
}

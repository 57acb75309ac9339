/*
 * Stand-in for Unity's web requests: WWW, WWWForm, AsyncOperation and UnityEngine.Networking's
 * UnityWebRequest. Real HTTP (System.Net.Http) on a background task; a coroutine waits on them as on
 * a nested IEnumerator. The game's "*.example" hosts go to the server stand-in: environment variable
 * GAME_SERVER (default http://127.0.0.1:8765) replaces their scheme://host[:port].
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    // Finished when its HTTP exchange is; a coroutine yielding it waits (MoveNext is true until done).
    public class AsyncOperation : IEnumerator
    {
        internal volatile bool done;
        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => !done;
        void IEnumerator.Reset() { }
    }

    // The HTTP exchange (a form POST) behind WWW and UnityWebRequest; never throws into game code.
    internal class HttpExchange
    {
        /// <summary>
        /// Every exchange here gives up after 30 seconds and reports a network error; Unity's
        /// UnityWebRequest waits without limit unless its timeout is set.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        public string text, error;
        public bool networkError, httpError;

        internal static string Route(string url)
        {
            var uri = new Uri(url);
            if (!uri.Host.EndsWith(".example", StringComparison.OrdinalIgnoreCase)) return url;
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (string.IsNullOrEmpty(server)) server = "http://127.0.0.1:8765";
            return server.TrimEnd('/') + uri.PathAndQuery;
        }

        public void Start(string url, WWWForm form, AsyncOperation op)
        {
            Task.Run(async () =>
            {
                try
                {
                    using (var response = await client.PostAsync(Route(url), new FormUrlEncodedContent(form.fields)))
                    {
                        text = await response.Content.ReadAsStringAsync();
                        if (!response.IsSuccessStatusCode)
                        {
                            httpError = true;
                            error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
                catch (Exception e)
                {
                    networkError = true;
                    error = "Cannot connect to destination host: " + e.Message;
                }
                op.done = true;
            });
        }
    }

    public class WWW : AsyncOperation, IDisposable
    {
        readonly HttpExchange exchange = new HttpExchange();
        public WWW(string url, WWWForm form) { exchange.Start(url, form, this); }
        public string text => done ? exchange.text ?? "" : "";
        public string error => done ? exchange.error : null;
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal HttpExchange exchange;
        public string text => exchange.text ?? "";
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        readonly HttpExchange exchange = new HttpExchange();
        readonly string url;
        readonly WWWForm form;
        UnityWebRequestAsyncOperation operation;
        public DownloadHandler downloadHandler;

        UnityWebRequest(string url, WWWForm form)
        {
            this.url = url;
            this.form = form;
            downloadHandler = new DownloadHandler { exchange = exchange };
        }

        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest(uri, formData);

        /// <summary>
        /// A second call starts a second exchange here; Unity throws for a request that has already
        /// been sent.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            operation = new UnityWebRequestAsyncOperation();
            exchange.Start(url, form, operation);
            return operation;
        }

        bool done => operation != null && operation.done;
        public bool isNetworkError => done && exchange.networkError;
        public bool isHttpError => done && exchange.httpError;
        public string error => done ? exchange.error : null;
        /// <summary>
        /// Dispose does nothing here, so a request still running goes on to finish; Unity's Dispose
        /// frees the request's resources.
        /// </summary>
        public void Dispose() { }
    }
}

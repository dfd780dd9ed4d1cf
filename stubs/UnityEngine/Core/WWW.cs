// Stand-in for Unity's UnityEngine.WWW: a real HTTP GET, sent through the proxy that http_proxy (or HTTP_PROXY) names; a coroutine that yields it resumes when it is done.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly Dictionary<string, HttpClient> s_Clients = new Dictionary<string, HttpClient>();

        string m_Text = "";
        internal string m_Error;   // why the request failed, when it did
        internal volatile bool m_IsDone;

        public WWW(string url) { _ = Get(url); }

        // The body once done; empty while waiting or when the request failed.
        public string text { get { return m_IsDone ? m_Text : ""; } }

        async Task Get(string url)
        {
            try
            {
                using (HttpResponseMessage response = await Client().GetAsync(url).ConfigureAwait(false))
                {
                    string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (response.IsSuccessStatusCode) m_Text = body;
                    else m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is InvalidOperationException || e is UriFormatException)
            {
                m_Error = e.Message;
            }
            m_IsDone = true;
        }

        // One client per proxy setting, read when the request is made.
        static HttpClient Client()
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY") ?? "";
            lock (s_Clients)
            {
                if (!s_Clients.TryGetValue(proxy, out HttpClient client))
                {
                    var handler = new HttpClientHandler();
                    if (proxy.Length > 0) { handler.Proxy = new WebProxy(proxy); handler.UseProxy = true; }
                    else handler.UseProxy = false;
                    client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(15) };
                    s_Clients[proxy] = client;
                }
                return client;
            }
        }
    }
}

// Stand-in for Unity's UnityEngine.WWW: a real HTTP GET, sent through the proxy that http_proxy (or HTTP_PROXY) names; a coroutine that yields it resumes when it is done.
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        string m_Text = "";
        internal volatile bool m_IsDone;

        public WWW(string url) { _ = Get(url); }

        // The body once done; empty while waiting or when the request failed.
        public string text { get { return m_IsDone ? m_Text : ""; } }

        // Nothing is held here once the request is done.
        public void Dispose() { }

        // The proxy setting is read when the request is made.
        async Task Get(string url)
        {
            try
            {
                string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY") ?? "";
                var handler = new HttpClientHandler { UseProxy = proxy.Length > 0, Proxy = proxy.Length > 0 ? new WebProxy(proxy) : null };
                using (var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(15) })
                using (HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false))
                    if (response.IsSuccessStatusCode) m_Text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
            catch (Exception) { }   // no answer: the text stays empty
            m_IsDone = true;
        }
    }
}

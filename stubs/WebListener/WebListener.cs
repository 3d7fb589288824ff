// Stand-in for Microsoft.Net.Http.Server's WebListener (http.sys, Windows only): starts a
// System.Net.HttpListener on the given URL prefixes and hands out one RequestContext per request.
using System;
using System.Threading.Tasks;

namespace Microsoft.Net.Http.Server
{
    /// <summary>
    /// Copies the settings' prefixes into an HttpListener only at Start, so later ones, which the
    /// library would register, go unheard; AcceptAsync wraps each request.
    /// </summary>
    public sealed class WebListenerSettings
    {
        public UrlPrefixCollection UrlPrefixes { get; } = new UrlPrefixCollection();
    }

    public sealed class WebListener : IDisposable
    {
        private readonly System.Net.HttpListener listener = new System.Net.HttpListener();

        public WebListener() : this(new WebListenerSettings())
        {
        }

        public WebListener(WebListenerSettings settings)
        {
            Settings = settings;
        }

        public WebListenerSettings Settings { get; }

        public void Start()
        {
            foreach (UrlPrefix prefix in Settings.UrlPrefixes)
            {
                listener.Prefixes.Add(prefix.FullPrefix);
            }
            listener.Start();
        }

        public async Task<RequestContext> AcceptAsync()
        {
            return new RequestContext(await listener.GetContextAsync());
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}

// The library's example: a WebDAV server (Class 1: folders and files) over System.Net.HttpListener
// that serves a folder on disk through DavEngineAsync and ContextHttpListenerAsync.
// Usage: HttpListenerServer <prefix, e.g. http://127.0.0.1:8080/> <folder> [licence file]
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server;

namespace HttpListenerServer
{
    /// <summary>
    /// Per-request context built from the listener context and its prefixes; it resolves request
    /// paths to disk items under root.
    /// </summary>
    public class DavContext : ContextHttpListenerAsync<IHierarchyItem>
    {
        private readonly string root;

        public DavContext(HttpListenerContext context, HttpListenerPrefixCollection prefixes, string root) : base(context, prefixes)
        {
            this.root = root;
        }

        public override Task<IHierarchyItem> GetHierarchyItemAsync(string path)
        {
            // The query string is cut off, the rest is unescaped and its slashes trimmed, then
            // joined to root with the platform separator. For example, "/docs/my%20file.txt?x=1"
            // becomes "docs/my file.txt".
            path = Uri.UnescapeDataString(path.Split('?')[0]).Trim('/');
            string fullPath = Path.Combine(root, path.Replace('/', Path.DirectorySeparatorChar));
            // A path that names neither a folder nor a file gives a null item.
            IHierarchyItem item = null;
            if (Directory.Exists(fullPath))
                item = new DiskFolder(new DirectoryInfo(fullPath), path);
            else if (File.Exists(fullPath))
                item = new DiskFile(new FileInfo(fullPath), path);
            return Task.FromResult(item);
        }
    }

    public static class Program
    {
        public static async Task Main(string[] args)
        {
            // Environment.Exit ends the process here, so the code below runs only with at least
            // two arguments.
            if (args.Length < 2)
            {
                Console.Error.WriteLine("Usage: HttpListenerServer <prefix, e.g. http://127.0.0.1:8080/> <folder> [licence file]");
                Environment.Exit(2);
            }
            string root = Path.GetFullPath(args[1]);
            // The served folder is created if it does not exist.
            Directory.CreateDirectory(root);
            var engine = new DavEngineAsync();
            // The optional third argument is a file whose whole text becomes the engine's licence.
            if (args.Length > 2)
                engine.License = File.ReadAllText(args[2]);

            var listener = new HttpListener();
            listener.Prefixes.Add(args[0]);
            listener.Start();
            Console.WriteLine("Serving " + root + " at " + args[0]);
            // Requests are handled one at a time: the next context is not awaited until RunAsync
            // finishes the current one.
            while (true)
            {
                HttpListenerContext httpContext = await listener.GetContextAsync();
                try
                {
                    await engine.RunAsync(new DavContext(httpContext, listener.Prefixes, root));
                }
                catch (Exception ex)
                {
                    // An exception from one request is logged with its method and raw URL and does
                    // not stop the loop.
                    Console.Error.WriteLine(httpContext.Request.HttpMethod + " " + httpContext.Request.RawUrl + ": " + ex.Message);
                }
                finally
                {
                    // The response is closed in every case, including after an exception.
                    httpContext.Response.Close();
                }
            }
        }
    }
}

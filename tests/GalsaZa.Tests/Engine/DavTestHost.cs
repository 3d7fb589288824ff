using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using GalsaZa.Server;
using GalsaZa.Server.Extensibility;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.Class1;
using GalsaZa.WebDAV.Server.Class2;
using GalsaZa.WebDAV.Server.Paging;
using Xunit;

namespace GalsaZa.Tests.Engine
{
    // In-memory items, request, response and context the engine tests hand to the engine.

    internal class TestRequest : RequestAsync
    {
        public string Method, Url, Type;
        public byte[] Body = new byte[0];
        public Dictionary<string, string> HeaderMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public override string RawUrl => Url;
        public override string UrlPrefix => "http://127.0.0.1:8080";
        public override string ApplicationPath => "/";
        public override string HttpMethod => Method;
        public override IDictionary<string, string> Headers => HeaderMap;
        public override string ContentType => Type;
        public override Encoding ContentEncoding => Encoding.UTF8;
        public override long ContentLength => Body.Length;
        public override Stream InputStream { get { return input ?? (input = new MemoryStream(Body)); } }
        public override string UserAgent => "test";
        private Stream input;
    }

    internal class TestResponse : ResponseAsync
    {
        public MemoryStream Output = new MemoryStream();
        public Dictionary<string, string> HeaderMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public long? Length;
        public override int StatusCode { get; set; } = 200;
        public override string StatusDescription { set { } }
        public override string ContentType { set { HeaderMap["Content-Type"] = value; } }
        public override Encoding ContentEncoding { set { } }
        public override long ContentLength { set { Length = value; } }
        public override Stream OutputStream => Output;
        public override void AddHeader(string name, string value) { HeaderMap[name] = value; }
        public override void Clear() { Output.SetLength(0); }
        public override bool IsClientConnected => true;
        public string Text => Encoding.UTF8.GetString(Output.ToArray());
        public XDocument Xml => XDocument.Parse(Text);
    }

    internal class TestContext : ContextAsync<IHierarchyItem>
    {
        public readonly MemFolder Root;
        private readonly TestResponse output;
        public TestContext(MemFolder root, TestRequest request) : base(request, new TestResponse()) { Root = root; output = (TestResponse)base.Response; }
        public new TestResponse Response => output; // what reached the host, also once the engine has wrapped the response

        public override Task<IHierarchyItem> GetHierarchyItemAsync(string path)
        {
            int q = path.IndexOf('?');
            if (q >= 0) path = path.Substring(0, q);
            MemItem item = Root;
            foreach (string name in Uri.UnescapeDataString(path).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (name == "_vti_bin") break; // Office RPC URLs are served by the folder they sit in
                item = (item as MemFolder)?.Children.FirstOrDefault(c => c.Name == name);
            }
            return Task.FromResult<IHierarchyItem>(item);
        }
    }

    internal abstract class MemItem : IHierarchyItem, ILock
    {
        public MemFolder Parent;
        public Dictionary<PropertyName, string> Props = new Dictionary<PropertyName, string>();
        public List<LockInfo> Locks = new List<LockInfo>();
        public string Name { get; set; }
        public virtual string Path => Parent == null ? "/" : Parent.Path + Uri.EscapeDataString(Name);
        public DateTime Modified { get; set; } = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc);
        public DateTime Created { get; set; } = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        internal abstract MemItem Clone(bool deep);

        public Task CopyToAsync(IItemCollection destFolder, string destName, bool deep, MultistatusException multistatus)
        {
            var copy = Clone(deep);
            copy.Name = destName;
            ((MemFolder)destFolder).Put(copy);
            return Task.CompletedTask;
        }

        public Task MoveToAsync(IItemCollection destFolder, string destName, MultistatusException multistatus)
        {
            Parent.Children.Remove(this);
            Name = destName;
            ((MemFolder)destFolder).Put(this);
            return Task.CompletedTask;
        }

        public Task DeleteAsync(MultistatusException multistatus)
        {
            Parent.Children.Remove(this);
            return Task.CompletedTask;
        }

        public Task<IEnumerable<PropertyValue>> GetPropertiesAsync(IList<PropertyName> props, bool allprop)
        {
            return Task.FromResult(Props.Where(p => allprop || props.Contains(p.Key)).Select(p => new PropertyValue(p.Key, p.Value)));
        }

        public Task<IEnumerable<PropertyName>> GetPropertyNamesAsync() => Task.FromResult<IEnumerable<PropertyName>>(Props.Keys.ToList());

        public Task UpdatePropertiesAsync(IList<PropertyValue> setProps, IList<PropertyName> delProps, MultistatusException multistatus)
        {
            foreach (var p in setProps) Props[p.QualifiedName] = p.Value;
            foreach (var p in delProps) Props.Remove(p);
            return Task.CompletedTask;
        }

        public Task<LockResult> LockAsync(LockLevel level, bool isDeep, TimeSpan? requestedTimeOut, string owner)
        {
            if (Locks.Count > 0) throw new LockedException();
            var info = new LockInfo(level, isDeep, Guid.NewGuid().ToString(), requestedTimeOut ?? TimeSpan.FromMinutes(5), owner, Path);
            Locks.Add(info);
            return Task.FromResult(new LockResult(info.Token, info.TimeOut.Value));
        }

        public Task<RefreshLockResult> RefreshLockAsync(string token, TimeSpan? requestedTimeOut)
        {
            var info = Locks.FirstOrDefault(l => l.Token == token) ?? throw new DavException("Lock not found", DavStatus.PRECONDITION_FAILED);
            info.TimeOut = requestedTimeOut ?? info.TimeOut;
            return Task.FromResult(new RefreshLockResult(info.Level, info.IsDeep, info.TimeOut.Value, info.Owner));
        }

        public Task UnlockAsync(string lockToken)
        {
            if (Locks.RemoveAll(l => l.Token == lockToken) == 0) throw new DavException("The lock could not be found.", DavStatus.CONFLICT);
            return Task.CompletedTask;
        }

        public Task<IEnumerable<LockInfo>> GetActiveLocksAsync() => Task.FromResult<IEnumerable<LockInfo>>(Locks.ToList());
    }

    internal class MemFolder : MemItem, IFolder
    {
        public List<MemItem> Children = new List<MemItem>();
        public override string Path => base.Path.TrimEnd('/') + "/";

        public MemFolder(string name, params MemItem[] children)
        {
            Name = name;
            foreach (var c in children) Put(c);
        }

        public void Put(MemItem item)
        {
            Children.RemoveAll(c => c.Name == item.Name);
            item.Parent = this;
            Children.Add(item);
        }

        internal override MemItem Clone(bool deep) => new MemFolder(Name, deep ? Children.Select(c => c.Clone(true)).ToArray() : new MemItem[0]);

        public Task<PageResults> GetChildrenAsync(IList<PropertyName> propNames, long? offset, long? nResults, IList<OrderProperty> orderProps)
        {
            IEnumerable<IHierarchyItem> page = Children.Skip((int)(offset ?? 0)).Take((int)(nResults ?? int.MaxValue));
            return Task.FromResult(new PageResults(page.ToList(), Children.Count));
        }

        public async Task<IFile> CreateFileAsync(string name, Stream content, string contentType, long totalFileSize)
        {
            var file = new MemFile(name, "");
            Put(file);
            if (content != null) await file.WriteAsync(content, contentType, 0, totalFileSize);
            return file;
        }

        public Task<IFolder> CreateFolderAsync(string name)
        {
            var folder = new MemFolder(name);
            Put(folder);
            return Task.FromResult<IFolder>(folder);
        }
    }

    internal class MemFile : MemItem, IFile
    {
        public byte[] Data;
        public int Version = 1;
        public string ContentType { get; set; } = "text/plain";
        public long ContentLength => Data.Length;
        public string Etag => Name + "-" + Version;
        public string Text => Encoding.UTF8.GetString(Data);

        public MemFile(string name, string text)
        {
            Name = name;
            Data = Encoding.UTF8.GetBytes(text);
        }

        internal override MemItem Clone(bool deep) => new MemFile(Name, Text);

        public Task ReadAsync(Stream output, long startIndex, long count)
        {
            return output.WriteAsync(Data, (int)startIndex, (int)Math.Min(count, Data.Length - startIndex));
        }

        public async Task<bool> WriteAsync(Stream content, string contentType, long startIndex, long totalFileSize)
        {
            var ms = new MemoryStream();
            ms.Write(Data, 0, (int)Math.Min(startIndex, Data.Length));
            await content.CopyToAsync(ms);
            Data = ms.ToArray();
            ContentType = contentType ?? ContentType;
            Version++;
            return totalFileSize < 0 || Data.Length >= totalFileSize;
        }
    }

    internal static class Dav
    {
        public const string Ns = "DAV:";

        public static MemFolder Tree() => new MemFolder("", new MemFolder("docs", new MemFile("a.txt", "hello world"), new MemFile("b.txt", "bee")), new MemFile("c.txt", "sea"));

        /// <summary>
        /// Takes the engine's built-in handler for the method (and puts it back), then runs the request
        /// through it the way the engine does once the licence is checked: AppliesTo, ProcessRequestAsync,
        /// DavException rendered.
        /// </summary>
        public static Task<TestContext> Send(MemFolder root, string method, string url, string body = null, params string[] headers) =>
            Send(new DavEngineAsync(), root, method, url, body, headers);

        public static Task<TestContext> Send(DavEngineAsync engine, MemFolder root, string method, string url, string body = null, params string[] headers)
        {
            var request = new TestRequest { Method = method, Url = url, Body = body == null ? new byte[0] : Encoding.UTF8.GetBytes(body) };
            for (int i = 0; i < headers.Length; i += 2) request.HeaderMap[headers[i]] = headers[i + 1];
            request.Type = request.HeaderMap.TryGetValue("Content-Type", out var t) ? t : "text/xml";
            return Send(engine, new TestContext(root, request));
        }

        /// <summary>The same for a context of the test's own, holding its request.</summary>
        public static async Task<TestContext> Send(DavEngineAsync engine, TestContext context)
        {
            string method = context.Request.HttpMethod;
            var probe = new NoHandler();
            IMethodHandler<IHierarchyItem> handler = engine.RegisterMethodHandler(method, probe);
            Assert.Same(probe, engine.RegisterMethodHandler(method, handler));
            context.Engine = engine;

            IHierarchyItem item = await context.GetHierarchyItemAsync(context.Request.RawUrl);
            try
            {
                Assert.True(handler.AppliesTo(item));
                await handler.ProcessRequestAsync(context, item);
            }
            catch (DavException ex)
            {
                await ex.RenderAsync(context, item, method != "HEAD");
            }
            return context;
        }

        public static XElement Response(this XDocument doc, string href) =>
            doc.Descendants(XName.Get("response", Ns)).Single(r => r.Element(XName.Get("href", Ns)).Value.EndsWith(href));

        public static string Prop(this XElement response, string name, string ns = Ns) =>
            response.Descendants(XName.Get(name, ns)).FirstOrDefault()?.Value;

        public static string StatusOf(this XElement response, string name, string ns = Ns) =>
            response.Descendants(XName.Get(name, ns)).First().Ancestors(XName.Get("propstat", Ns)).First().Element(XName.Get("status", Ns)).Value;

        private class NoHandler : IMethodHandler<IHierarchyItem>
        {
            public Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item) => throw new InvalidOperationException();
            public bool AppliesTo(IHierarchyItem item) => false;
            public bool EnableOutputBuffering => false;
            public bool EnableOutputDebugLogging => false;
            public bool EnableInputDebugLogging => false;
        }
    }
}

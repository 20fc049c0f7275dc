// Stand-in for the TouchSocket HTTP library (not served by NuGet): only the members that
// EasyAgentServ and TaldaZo call, working on System.Net.HttpListener.
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using TouchSocket.Http;
using TouchSocket.Sockets;

namespace TouchSocket.Sockets
{
    public class IPHost
    {
        public int Port { get; }
        public IPHost(int port) { Port = port; }
        public static implicit operator IPHost(int port) => new IPHost(port);
    }
}

namespace TouchSocket.Core
{
    public class PluginBase { }

    public static class SerializeConvert
    {
        public static string ToJsonString(object obj) => JsonConvert.SerializeObject(obj);
    }

    public class CorsBuilder
    {
        public CorsBuilder AllowAnyMethod() => this;
        public CorsBuilder AllowAnyOrigin() => this;
    }

    public class CorsOptions
    {
        internal readonly HashSet<string> Names = new HashSet<string>();
        public void Add(string name, Action<CorsBuilder> build) { build(new CorsBuilder()); Names.Add(name); }
    }

    public class Registrator
    {
        internal bool ConsoleLogger;
        internal readonly CorsOptions Cors = new CorsOptions();
        public Registrator AddConsoleLogger() { ConsoleLogger = true; return this; }
        public Registrator AddCors(Action<CorsOptions> options) { options(Cors); return this; }
    }

    public class HttpStaticPagePlugin
    {
        internal readonly List<(string folder, string url)> Folders = new List<(string, string)>();
        /// <summary>Serves the files under folder (relative to the working directory; '\' separates as on Windows) at url.</summary>
        public HttpStaticPagePlugin AddFolder(string folder, string url, string filter = "*.*")
        {
            Folders.Add((Path.GetFullPath(folder.Replace('\\', Path.DirectorySeparatorChar)), url.TrimEnd('/') + "/"));
            return this;
        }
    }

    public class PluginManager
    {
        internal readonly List<Func<HttpContextEventArgs, Task>> Steps = new List<Func<HttpContextEventArgs, Task>>();
        internal Registrator Container;

        public void Add<T>() where T : IHttpPlugin<IHttpSocketClient>, new()
        {
            var plugin = new T();
            Steps.Add(e => plugin.OnHttpRequest(e.Client, e));
        }

        public void UseCors(string name)
        {
            if (!Container.Cors.Names.Contains(name)) throw new ArgumentException("未配置的跨域策略：" + name);
            Steps.Add(e =>
            {
                var headers = e.Context.Response.Raw.Headers;
                headers["Access-Control-Allow-Origin"] = "*";
                headers["Access-Control-Allow-Methods"] = "*";
                headers["Access-Control-Allow-Headers"] = "*";
                if (e.Context.Request.Raw.HttpMethod == "OPTIONS")
                {
                    e.Context.Response.Answer();
                    return Task.CompletedTask;
                }
                return e.InvokeNext();
            });
        }

        public HttpStaticPagePlugin UseHttpStaticPage()
        {
            var plugin = new HttpStaticPagePlugin();
            Steps.Add(e =>
            {
                if (e.Context.Request.IsGet())
                {
                    string path = e.Context.Request.Raw.Url.AbsolutePath;
                    foreach (var (folder, url) in plugin.Folders)
                    {
                        if (!path.StartsWith(url, StringComparison.OrdinalIgnoreCase)) continue;
                        string rel = Uri.UnescapeDataString(path.Substring(url.Length));
                        string file = Path.GetFullPath(Path.Combine(folder, rel.Length == 0 ? "index.html" : rel));
                        if (file.StartsWith(folder) && Directory.Exists(file)) file = Path.Combine(file, "index.html");
                        if (file.StartsWith(folder) && File.Exists(file))
                        {
                            e.Context.Response.FromFile(file).Answer();
                            return Task.CompletedTask;
                        }
                    }
                }
                return e.InvokeNext();
            });
            return plugin;
        }

        public void UseDefaultHttpServicePlugin()
        {
            Steps.Add(e =>
            {
                if (!e.Context.Response.Responsed)
                {
                    e.Context.Response.StatusCode = 404;
                    e.Context.Response.FromText("Not Found").Answer();
                }
                return Task.CompletedTask;
            });
        }
    }

    public class TouchSocketConfig
    {
        internal readonly List<IPHost> Hosts = new List<IPHost>();
        internal readonly Registrator Container = new Registrator();
        internal readonly PluginManager Plugins = new PluginManager();

        public TouchSocketConfig() { Plugins.Container = Container; }

        public TouchSocketConfig SetListenIPHosts(params IPHost[] hosts) { Hosts.AddRange(hosts); return this; }
        public TouchSocketConfig ConfigureContainer(Action<Registrator> action) { action(Container); return this; }
        public TouchSocketConfig ConfigurePlugins(Action<PluginManager> action) { action(Plugins); return this; }
    }
}

namespace TouchSocket.Http
{
    using TouchSocket.Core;

    public interface IHttpSocketClient { }

    public interface IHttpPlugin<TClient>
    {
        Task OnHttpRequest(TClient client, HttpContextEventArgs e);
    }

    public class HttpRequest
    {
        internal readonly HttpListenerRequest Raw;
        private string body;
        internal HttpRequest(HttpListenerRequest raw) { Raw = raw; }

        public NameValueCollection Headers => Raw.Headers;
        public NameValueCollection Query => Raw.QueryString;
        public bool IsGet() => Raw.HttpMethod == "GET";
        public bool IsPost() => Raw.HttpMethod == "POST";
        public bool UrlEquals(string url) => string.Equals(Raw.Url.AbsolutePath.TrimEnd('/'), url.TrimEnd('/'), StringComparison.OrdinalIgnoreCase);

        public string GetBody()
        {
            if (body == null)
            {
                using (var reader = new StreamReader(Raw.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
            }
            return body;
        }
    }

    public class HttpResponse
    {
        internal readonly HttpListenerResponse Raw;
        private byte[] content = new byte[0];
        internal HttpResponse(HttpListenerResponse raw) { Raw = raw; }

        public bool Responsed { get; private set; }
        public int StatusCode { get => Raw.StatusCode; set => Raw.StatusCode = value; }

        public HttpResponse FromJson(string json) => SetContent(Encoding.UTF8.GetBytes(json), "application/json;charset=utf-8");
        public HttpResponse FromText(string text) => SetContent(Encoding.UTF8.GetBytes(text), "text/plain;charset=utf-8");

        public HttpResponse FromFile(string file)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string type = ext == ".html" || ext == ".htm" ? "text/html;charset=utf-8"
                : ext == ".js" ? "application/javascript" : ext == ".css" ? "text/css"
                : ext == ".png" ? "image/png" : ext == ".json" ? "application/json" : "application/octet-stream";
            return SetContent(File.ReadAllBytes(file), type);
        }

        private HttpResponse SetContent(byte[] data, string type)
        {
            content = data;
            Raw.ContentType = type;
            return this;
        }

        public void Answer()
        {
            lock (this)
            {
                if (Responsed) return;
                Responsed = true;
            }
            Raw.ContentLength64 = content.Length;
            Raw.OutputStream.Write(content, 0, content.Length);
            Raw.Close();
        }
    }

    public class HttpContext
    {
        public HttpRequest Request { get; }
        public HttpResponse Response { get; }
        internal HttpContext(HttpListenerContext raw)
        {
            Request = new HttpRequest(raw.Request);
            Response = new HttpResponse(raw.Response);
        }
    }

    public class HttpContextEventArgs
    {
        private readonly IList<Func<HttpContextEventArgs, Task>> steps;
        private int next;
        internal readonly IHttpSocketClient Client;

        internal HttpContextEventArgs(HttpContext context, IList<Func<HttpContextEventArgs, Task>> steps, IHttpSocketClient client)
        {
            Context = context;
            this.steps = steps;
            Client = client;
        }

        public HttpContext Context { get; }

        /// <summary>Runs the plugins added after the current one, in the order they were added.</summary>
        public Task InvokeNext() => next < steps.Count ? steps[next++](this) : Task.CompletedTask;
    }

    public class HttpService
    {
        private class SocketClient : IHttpSocketClient { }

        private TouchSocketConfig config;
        private HttpListener listener;

        public void Setup(TouchSocketConfig config) { this.config = config; }

        public void Start()
        {
            listener = new HttpListener();
            foreach (var host in config.Hosts)
                listener.Prefixes.Add($"http://+:{host.Port}/");
            listener.Start();
            if (config.Container.ConsoleLogger)
                Console.WriteLine("HttpService listening on " + string.Join(", ", listener.Prefixes));
            var current = listener;
            Task.Run(async () =>
            {
                while (current.IsListening)
                {
                    HttpListenerContext raw;
                    try { raw = await current.GetContextAsync(); }
                    catch (Exception) { break; }
                    _ = Task.Run(() => Handle(raw));
                }
            });
        }

        private async Task Handle(HttpListenerContext raw)
        {
            var e = new HttpContextEventArgs(new HttpContext(raw), config.Plugins.Steps, new SocketClient());
            try
            {
                await e.InvokeNext();
            }
            catch (Exception ex)
            {
                if (config.Container.ConsoleLogger) Console.WriteLine("HttpService: " + ex);
                e.Context.Response.StatusCode = 500;
                e.Context.Response.FromText(ex.Message).Answer();
            }
            if (!e.Context.Response.Responsed) e.Context.Response.Answer();
        }

        public void Stop()
        {
            listener?.Close();
            listener = null;
        }
    }
}

namespace TouchSocket.Http.WebSockets
{
    // Named by a using of MyHttpPlug; nothing in it is called.
    internal static class WebSocketsNamespace { }
}

using Newtonsoft.Json.Linq;
using RabbitMQ.Client;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BackEnd.Tests
{
    /// <summary>
    /// One backend stand-in (stubs/backend) and one UI thread for the whole run.
    /// </summary>
    public static class Env
    {
        public static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly int BackendPort = FreePort();
        public static string Backend => "http://127.0.0.1:" + BackendPort;
        private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private static Control ui;

        static Env()
        {
            string root = Dir;
            while (!Directory.Exists(Path.Combine(root, "stubs"))) root = Path.GetDirectoryName(root.TrimEnd('/'));
            var backend = Process.Start(new ProcessStartInfo("python3", $"{root}/stubs/backend/backend.py {BackendPort} 80")
            { UseShellExecute = false, RedirectStandardOutput = true });
            backend.OutputDataReceived += (s, e) => { };
            backend.BeginOutputReadLine();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { backend.Kill(); } catch (Exception) { } };
            WaitFor(() => Get(Backend + "/stub/pushes") != null, "backend stand-in did not start");

            // the UI thread may not touch Env's statics before this constructor ends
            var ready = new ManualResetEventSlim();
            Control control = null;
            var thread = new Thread(() =>
            {
                control = new Control();
                _ = control.Handle;
                ready.Set();
                Application.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.Wait();
            ui = control;
        }

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public static T Ui<T>(Func<T> f) => (T)ui.Invoke(f);
        public static void Ui(Action a) => ui.Invoke(a);

        public static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        public static void WaitFor(Func<bool> ok, string what, int seconds = 30)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                try { if (ok()) return; } catch (Exception) { }
                Thread.Sleep(200);
            }
            Assert.Fail(what);
        }

        public static string Get(string url)
        {
            try { return http.GetStringAsync(url).Result; } catch (Exception) { return null; }
        }

        public static string Post(string url, string body, string contentType = "application/json", params (string, string)[] headers)
        {
            var req = new HttpRequestMessage(HttpMethod.Post, url) { Content = new StringContent(body ?? "", Encoding.UTF8, contentType) };
            foreach (var (k, v) in headers) req.Headers.TryAddWithoutValidation(k, v);
            return http.SendAsync(req).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>Adds or updates a member in the backend stand-in (pcName: logs it in there).</summary>
        public static JObject Member(object member) =>
            JObject.Parse(Post(Backend + "/stub/member", JObject.FromObject(member).ToString()));

        public static JArray Pushes(string path) =>
            new JArray(JArray.Parse(Get(Backend + "/stub/pushes")).Where(p => p.Value<string>("path") == path));

        public static void Publish(string queue, JObject msg)
        {
            var factory = new ConnectionFactory { Uri = new Uri("amqp://guest:guest@127.0.0.1:5672/") };
            using (var conn = factory.CreateConnection())
            {
                WaitFor(() => { using (var ch = conn.CreateModel()) return ch.QueueDeclarePassive(queue).ConsumerCount > 0; }, "nobody consumes " + queue);
                using (var ch = conn.CreateModel())
                    ch.BasicPublish("", queue, null, Encoding.UTF8.GetBytes(msg.ToString()));
            }
        }
    }
}

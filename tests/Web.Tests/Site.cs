using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Web.Tests
{
    /// <summary>The site started with the README's start command on a free loopback port and its own database file.</summary>
    public class Site : IDisposable
    {
        public static readonly string Root = FindRoot();
        public readonly string Url;
        public readonly string DbFile;
        private readonly Process server;

        public Site()
        {
            DbFile = TestDb.File;
            int port = FreePort();
            Url = "http://127.0.0.1:" + port + "/";
            var psi = new ProcessStartInfo("bash", Path.Combine(Root, "serve.sh") + " " + port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            psi.EnvironmentVariables["HIS_DB"] = DbFile;
            server = Process.Start(psi);
            server.OutputDataReceived += (s, e) => { };
            server.ErrorDataReceived += (s, e) => { };
            server.BeginOutputReadLine();
            server.BeginErrorReadLine();
            var deadline = DateTime.Now.AddMinutes(5);
            while (true)
            {
                try
                {
                    var r = Get("Stat/index.aspx");
                    if (r.StatusCode == HttpStatusCode.OK) break;
                }
                catch (Exception) { }
                if (server.HasExited || DateTime.Now > deadline) throw new Exception("the site did not start");
                Thread.Sleep(500);
            }
        }

        public HttpClient Client()
        {
            return new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = true }) { BaseAddress = new Uri(Url), Timeout = TimeSpan.FromMinutes(5) };
        }

        public HttpResponseMessage Get(string path)
        {
            using (var c = Client()) return c.GetAsync(path).Result;
        }

        public void Dispose()
        {
            if (!server.HasExited)
            {
                Process.Start("kill", "-TERM " + server.Id).WaitForExit();
                server.WaitForExit(20000);
            }
        }

        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private static string FindRoot()
        {
            var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (d != null && !File.Exists(Path.Combine(d.FullName, "serve.sh"))) d = d.Parent;
            return d.FullName;
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<Site> { }
}

/*
 * Runs the web site as a real process for the tests and gives them HTTP access to it. The
 * constructor picks a free loopback port and starts serve.sh with the database file and the name
 * of the header that carries the signed-in hospital. It then polls until the index page answers.
 * Browser wraps one cookie-keeping HttpClient per user session, with the hospital header set when
 * given, and Rows/Grid turn a rendered table back into text for comparison. SiteCollection makes
 * xUnit build one Site for every test class in the "site" collection and dispose it, stopping the
 * server, after they all finish.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Web.Tests
{
    /// <summary>The site started with the README's start command on a free loopback port and its own database file.</summary>
    public class Site : IDisposable
    {
        /// <summary>
        /// The nearest ancestor of the test binaries' directory that holds serve.sh.
        /// </summary>
        public static readonly string Root = FindRoot();
        public readonly string Url;
        public readonly string DbFile;
        /// <summary>
        /// Passed to the server in HISLOGIN_HOSPITAL_HEADER, so a request can name its hospital
        /// through this header.
        /// </summary>
        private const string HospitalHeader = "X-HisLogin-HospitalID";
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
            // The server reads the database path from HIS_DB, the same file TestDb writes to, so
            // the seeded rows are what the pages query.
            psi.EnvironmentVariables["HIS_DB"] = DbFile;
            psi.EnvironmentVariables["HISLOGIN_HOSPITAL_HEADER"] = HospitalHeader;
            server = Process.Start(psi);
            // Output is read and discarded so the redirected pipes keep draining while the server
            // runs.
            server.OutputDataReceived += (s, e) => { };
            server.ErrorDataReceived += (s, e) => { };
            server.BeginOutputReadLine();
            server.BeginErrorReadLine();
            // Polls every 500 ms and swallows connection errors while the server starts; a dead
            // process, or five minutes without a 200, aborts the fixture.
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
            // Each client gets its own cookie container, so sessions do not leak between browsers.
            return new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = true }) { BaseAddress = new Uri(Url), Timeout = TimeSpan.FromMinutes(5) };
        }

        public HttpResponseMessage Get(string path)
        {
            using (var c = Client()) return c.GetAsync(path).Result;
        }

        /// <summary>A user's browser: one session (cookies) across requests, signed in to the given hospital (else Web.config's).</summary>
        public class Browser : IDisposable
        {
            private readonly HttpClient client;
            public Browser(Site site, string hospital = null)
            {
                client = site.Client();
                // Added as a default header, so every request of this browser is made for that
                // hospital.
                if (hospital != null) client.DefaultRequestHeaders.Add(HospitalHeader, hospital);
            }

            public string Get(string path)
            {
                var r = client.GetAsync(path).Result;
                var html = r.Content.ReadAsStringAsync().Result;
                Assert.True(r.IsSuccessStatusCode, path + ": " + html);
                return html;
            }

            public string Post(string path, params string[] fields)
            {
                var pairs = new List<KeyValuePair<string, string>>();
                // Fields alternate name and value; an odd trailing name is dropped.
                for (int i = 0; i + 1 < fields.Length; i += 2) pairs.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
                var r = client.PostAsync(path, new FormUrlEncodedContent(pairs)).Result;
                var html = r.Content.ReadAsStringAsync().Result;
                Assert.True(r.IsSuccessStatusCode, path + ": " + html);
                return html;
            }

            /// <summary>Calls a page's AjaxPro method as the page's proxy does; returns the JSON answer.</summary>
            public string Ajax(string type, string method, string json)
            {
                var req = new HttpRequestMessage(HttpMethod.Post, "ajaxpro/" + type + ",Web.ashx") { Content = new StringContent(json, System.Text.Encoding.UTF8, "application/json") };
                req.Headers.Add("X-AjaxPro-Method", method);
                // There is no status check here; the caller gets the response body whatever the
                // status.
                return client.SendAsync(req).Result.Content.ReadAsStringAsync().Result;
            }

            public void Dispose() { client.Dispose(); }
        }

        public Browser Open(string hospital = null) { return new Browser(this, hospital); }

        /// <summary>The rows of the HTML table with the given id (or class), as "a|b|c" lines.</summary>
        public static string[] Rows(string html, string id = "sgv1")
        {
            return Grid(html, id).Select(r => string.Join("|", r)).ToArray();
        }

        /// <summary>The rows of the HTML table with the given id (or class), each a list of its cells' text.</summary>
        public static List<string[]> Grid(string html, string id)
        {
            // Takes the first table whose id or class equals id. Rows include the header's th
            // cells, and each cell has its inner tags stripped, entities decoded and whitespace
            // trimmed, e.g. <td><b>a&amp;b</b></td> becomes a&b.
            var table = Regex.Match(html, "<table[^>]*\\b(?:id|class)=\"" + id + "\"[^>]*>(.*?)</table>", RegexOptions.Singleline);
            Assert.True(table.Success, "no table " + id);
            var rows = new List<string[]>();
            foreach (Match tr in Regex.Matches(table.Groups[1].Value, "<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline))
            {
                var cells = new List<string>();
                foreach (Match td in Regex.Matches(tr.Groups[1].Value, "<t[dh][^>]*>(.*?)</t[dh]>", RegexOptions.Singleline))
                    cells.Add(WebUtility.HtmlDecode(Regex.Replace(td.Groups[1].Value, "<[^>]+>", "")).Trim());
                rows.Add(cells.ToArray());
            }
            return rows;
        }

        public void Dispose()
        {
            if (!server.HasExited)
            {
                // SIGTERM goes to the bash process started above, then the method waits up to 20 s
                // for it to exit.
                Process.Start("kill", "-TERM " + server.Id).WaitForExit();
                server.WaitForExit(20000);
            }
        }

        private static int FreePort()
        {
            // Port 0 lets the OS pick a free port; the listener is stopped so the server can then
            // bind that port.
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

    /// <summary>
    /// One Site is shared by all classes in the collection, and xUnit runs those classes one after
    /// another rather than in parallel.
    /// </summary>
    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<Site> { }
}

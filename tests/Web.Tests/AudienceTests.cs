/*
 * Each test puts its own rows straight into the audience and online-statistics databases with
 * Exec, then opens a statistics page through the shared site's browser and checks grid rows or
 * span texts read out of the HTML. The seeds mix rows that belong in the result with rows that
 * must not appear: a different date, a program inserted with 0 instead of 1, or a relay of another
 * equipment type. The graph test uses a plain HTTP client, because Graph.aspx answers with PNG
 * bytes rather than a page.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Web.Tests
{
    /// <summary>The audience, download and peer statistics pages (namespace Stat) on rows put into their databases.</summary>
    [Collection("site")]
    public class AudienceTests
    {
        private readonly Site site;
        public AudienceTests(Site site) { this.site = site; }

        /// <summary>Runs SQL on the audience database ("audience") or the online-statistics one ("onlinestatistic")
        /// of the site the tests start: serve.sh puts them beside HIS_DB.</summary>
        private static void Exec(string db, string sql)
        {
            string file = Path.Combine(Path.GetDirectoryName(TestDb.File), db + ".db");
            string schema = Path.Combine(Site.Root, "src", "Web", "App_Data", db + ".sql");
            using (var conn = new SqlServerStandIn.StandInConnection { ConnectionString = "Data Source=" + file + ";Schema=" + schema })
            {
                conn.Open();
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    cmd.ExecuteNonQuery();
                }
            }
        }

        private static string Label(string html, string id)
        {
            // The lazy group stops at the first closing span. A missing id gives an empty string
            // rather than an exception, so the assertion fails on the text.
            return Regex.Match(html, "<span id=\"" + id + "\"[^>]*>(.*?)</span>").Groups[1].Value;
        }

        [Fact]
        public void AudienceTimePerPublishedProgramInTheRange()
        {
            // Only the first four online rows count. The 04-02 row falls after the range end, and
            // program 3 was inserted with 0 where the listed ones have 1. The expected hours match
            // the in-range values summed and divided by 120: 60+120=180 gives 1.5, and 30 gives
            // 0.25.
            Exec("audience", "insert into live_channel values('AR', 1, '早间新闻', 1, 0); insert into vod values('AR', 2, '纪录片', 1, 0), ('AR', 3, '未上线', 0, 0)");
            Exec("onlinestatistic", @"insert into online_statistic values (1, 'AR', 1, 60, '2031-04-01 10:00:00'), (1, 'AR', 1, 120, '2031-04-01 10:00:30'),
                (3, 'AR', 2, 30, '2031-04-01 11:00:00'), (1, 'AR', 1, 999, '2031-04-02 10:00:00'), (3, 'AR', 3, 999, '2031-04-01 11:00:00')");
            using (var b = site.Open())
            {
                Assert.Contains("AudienceRating.aspx", b.Get("Stat/index.aspx"));
                var html = b.Get("Stat/AudienceRating.aspx?start=2031-04-01 00:00:00&end=2031-04-02 00:00:00");
                var rows = Site.Rows(html, "DataGrid1");
                Assert.Equal("节目名称|节目类型|opid|cid|所有用户收看时长总和", rows[0]);
                // Only rows with operator AR are compared, so rows of any other operator in the
                // grid don't affect the check.
                Assert.Equal(new[] { "早间新闻|直播|AR|1|1.5  小时", "纪录片|点播|AR|2|0.25  小时" }, rows.Where(r => r.Contains("|AR|")).ToArray());
            }
        }

        [Fact]
        public void DownloadsInTheRangeCountedAndListedWithTheirPlace()
        {
            Exec("audience", @"insert into ip_address values ('10.0.0.0', '10.255.255.255', '内网');
                insert into download_info values ('10.0.0.5', '2031-03-01 08:00:00'), ('192.168.3.9', '2031-03-01 20:00:00'),
                ('10.0.0.6', '2031-03-02 00:00:00'), ('10.0.0.7', '2031-02-28 23:59:59')");
            using (var b = site.Open())
            {
                var html = b.Get("Stat/Download.aspx?start=2031-03-01 00:00:00&end=2031-03-02 00:00:00");
                Assert.Equal(" 总下载次数：4", Label(html, "Label2"));
                Assert.EndsWith(" 下载次数：2", Label(html, "Label1"));
                // Only columns 0 and 2 are kept, so the second column's text is not part of the
                // check. The newer download comes first.
                var rows = Site.Grid(html, "DataGrid1").Select(r => r[0] + "|" + r[2]).ToArray();
                Assert.Equal(new[] { "user_ip|IP位置", "192.168.3.9|", "10.0.0.5|内网" }, rows);
            }
        }

        [Fact]
        public void OnlineCountCurveOfAPickedProgramIsServedAsAnImage()
        {
            Exec("audience", "insert into live_channel values('GR', 1, '午夜剧场', 1, 0); insert into catalog values('GR', 7, '剧场', 0); insert into catalog_content_mapping values('GR', 7, 1, 0)");
            Exec("onlinestatistic", "insert into online_statistic values (1, 'GR', 1, 40, '2031-05-01 10:00:00'), (1, 'GR', 1, 80, '2031-05-01 14:00:00')");
            using (var b = site.Open())
            {
                var picker = b.Get("Stat/VisitCurve.aspx");
                // &#39; is the encoded apostrophe. The decoded value is the p parameter the graph
                // request below sends.
                Assert.Contains("value=\"&#39;GR&#39;,1cast_channel_id,1\" />午夜剧场", picker);
            }
            using (var c = site.Client())
            {
                var r = c.GetAsync("Stat/Graph.aspx?g=online&start=2031-05-01 00:00:00&end=2031-05-02 00:00:00&p=" + Uri.EscapeDataString("'GR',1cast_channel_id,1")).Result;
                Assert.Equal("image/png", r.Content.Headers.ContentType.MediaType);
                var png = r.Content.ReadAsByteArrayAsync().Result;
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4).ToArray());
                // PNG bytes 16 to 19 hold the IHDR width, big-endian. The low two bytes reading
                // 720 shows the page's own width reached the image, since the ZedGraphWeb stub
                // falls back to 640 when no Width is set.
                Assert.Equal(720, (png[18] << 8) | png[19]);
            }
        }

        [Fact]
        public void PeerFiguresSummedOverTwoRelays()
        {
            // Every equipment row points at this site's own port. The 'other' row has type 9
            // instead of 14, and PR3's figures of 100 appear nowhere in the expectation.
            int port = new Uri(site.Url).Port;
            Exec("audience", "insert into EQUIPMENT values ('rls1', 'http', '127.0.0.1', " + port + ", 'relay/PR1/index.htm', 14), ('rls2', 'http', '127.0.0.1', " + port
                + ", 'relay/PR2/index.htm', 14), ('other', 'http', '127.0.0.1', " + port + ", 'relay/PR3/index.htm', 9)");
            Exec("audience", @"insert into vod values ('PR', 1, '直播课堂', 1, 0);
                insert into relay_statistic values ('PR1', 'PR,3,1', 64, 10, 2, 5, 4, 6), ('PR2', 'PR,3,1', 0, 20, 3, 15, 8, 12),
                ('PR2', 'PR,3,2', 32, 4, 1, 20, 0, 3), ('PR3', 'PR,3,1', 64, 100, 100, 100, 100, 100)");
            using (var b = site.Open())
            {
                var html = b.Get("Stat/st_PeerResources.aspx");
                // 40 is the sum of the watching figures of the type-14 rows: 5+15 for PR,3,1 plus
                // 20 for PR,3,2.
                Assert.Equal("节点资源统计    当前在线总人数:40", Label(html, "_lbTitle"));
                // For PR,3,1 the expected figures are the PR1 and PR2 columns summed: 5+15=20
                // watching, 2+3=5 good nodes, 10+20=30 nodes, and (6+12)/(4+8)=1.5. Heat is 20 of
                // the 40 online, which is 50. The bitrate is the non-zero 64 times 8, giving 512.
                // PR,3,2 has 0 in the ratio's divisor, so it shows +∽, and with no vod row for id
                // 2 its name is unknown.
                Assert.Equal(new[]
                {
                    "节目名称|码率(kbps)|正在观看节目的人数|拥有节目的优秀节点数|拥有节目的节点总数|节目热度(%)|分享供需比例",
                    "[未知节目名称][PR,3,2]|256|20|1|4|50|+∽",
                    "直播课堂[PR,3,1]|512|20|5|30|50|1.5",
                }, Site.Rows(html, "_dgrid"));
            }
        }
    }
}

// Stand-in for the relay servers (RLS) of the audience application, which are not here: their page
// getstatistics.aspx, served by the site itself at relay/<name>/getstatistics.aspx (Web.config), answers for relay
// <name> what the rows of relay_statistic in the audience database say it reports, in the relays' XML:
// <wrs><rb><programs><p key bitrate totalPeers sspears online onlinemaxbigid regsegmentcount/></programs></rb></wrs>.
// An EQUIPMENT row (TYPE_ID 14) with OUTER_IP and PORT of this site and URL relay/<name>/<any file> points at it.
using System.Data;
using System.IO;
using System.Web;
using System.Xml;
using GM.Orm.Db.DB;

namespace RelayStandIn
{
    public class GetStatistics : IHttpHandler
    {
        public bool IsReusable { get { return true; } }

        public void ProcessRequest(HttpContext context)
        {
            string relay = Path.GetFileName(Path.GetDirectoryName(context.Request.FilePath));
            DataSet ds = DBManager.GetDs(null, "select program_key, bitrate, total_peers, sspears, online, online_max_big_id, reg_segment_count"
                + " from relay_statistic where relay = '" + relay.Replace("'", "''") + "'");
            context.Response.ContentType = "text/xml";
            using (XmlWriter w = XmlWriter.Create(context.Response.Output))
            {
                w.WriteStartElement("wrs");
                w.WriteStartElement("rb");
                w.WriteStartElement("programs");
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    w.WriteStartElement("p");
                    w.WriteAttributeString("key", row["program_key"].ToString());
                    w.WriteAttributeString("bitrate", row["bitrate"].ToString());
                    w.WriteAttributeString("totalPeers", row["total_peers"].ToString());
                    w.WriteAttributeString("sspears", row["sspears"].ToString());
                    w.WriteAttributeString("online", row["online"].ToString());
                    w.WriteAttributeString("onlinemaxbigid", row["online_max_big_id"].ToString());
                    w.WriteAttributeString("regsegmentcount", row["reg_segment_count"].ToString());
                    w.WriteEndElement();
                }
                w.WriteEndDocument();
            }
        }
    }
}

/*
 * st_PeerResources builds a per-program peer statistics table for a DataGrid. GetRlsList reads
 * server base URLs from the EQUIPMENT table. The page then downloads the statistics XML from each
 * server, merges the counts per program key into StatisticsInfo objects, and attaches names from
 * the vod table. Each merged program becomes one row with a share of total viewers and a
 * supply/demand ratio. OnInit must capture the label's markup text before Page_Load runs, because
 * the title is rebuilt from that text.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml;
using System.Net;
using System.Collections;
using System.IO;

using GM.Orm.Db;
using DB = GM.Orm.Db.DB;

namespace Stat
{
    public class st_PeerResources : System.Web.UI.Page
    {
        private Hashtable _vodNames;
        /// <summary>
        /// Holds the label text from the page markup; the online total is appended to it on every
        /// load.
        /// </summary>
        private string _baseTitle;
        /// <summary>
        /// This multiplier scales every regsegmentcount value, and it is shared by all requests.
        /// </summary>
        private static double _providerError;
        protected Button _btnChangeOrder;
        protected HtmlForm Form1;
        protected Panel Panel1;
        protected Label _lbTitle;
        protected DataGrid _dgrid;

        static st_PeerResources()
        {
            // If the setting is missing or cannot be parsed, TryParse leaves 0, so the check below
            // falls back to 1.
            Double.TryParse(ConfigurationSettings.AppSettings["providererror"], out _providerError);
            if (_providerError <= 0)
                _providerError = 1;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // DataGrid binding on a DataTable uses its DefaultView, so the sort set at the end of
            // the table build applies here.
            _dgrid.DataSource = CreateProgramStatisticsTable();
            _dgrid.DataBind();
        }


        /// <summary>
        /// 根据传入地址获取指定xml的document
        /// </summary>
        /// <param name="url">传入url</param>
        /// <returns>目标document</returns>
        private XmlDocument GetPeerResourceXmlDocument(string url)
        {
            using (WebClient webClient = new WebClient())
            {
                XmlDocument document = new XmlDocument();
                // Any download or parse failure is swallowed and an empty document is returned, so
                // that server simply contributes no programs.
                try
                {
                    byte[] data = webClient.DownloadData(url);
                    string str = Encoding.UTF8.GetString(data);
                    document.LoadXml(str);
                }
                catch (Exception e)
                {
                    Console.Write(e);
                }
                return document;
            }
        }

        /// <summary>
        /// 构造节目统计信息
        /// </summary>
        private DataTable CreateProgramStatisticsTable()
        {
            // Keyed by the program's key attribute, so the same program reported by several
            // servers is summed into one entry.
            Dictionary<String, StatisticsInfo> psdir = new Dictionary<string, StatisticsInfo>();
            int onlineCountTotal = 0;
            foreach (string rlsUrl in GetRlsList())
            {
                XmlDocument document = GetPeerResourceXmlDocument(Path.Combine(rlsUrl, "getstatistics.aspx"));
                foreach (XmlElement element in document.SelectNodes("/wrs/rb/programs/p"))
                {
                    string programGUID = element.Attributes["key"].InnerText;
                    StatisticsInfo programStatisticsInfo = null;
                    // The attribute value is multiplied by 8, for example 64 becomes 512 for the
                    // kbps column.
                    int bitrate = int.Parse(element.Attributes["bitrate"].InnerText)*8;   /*码率单位转化为kb*/
                    if (psdir.ContainsKey(programGUID))
                    {
                        programStatisticsInfo = psdir[programGUID];
                    }
                    else
                    {
                        programStatisticsInfo = new StatisticsInfo();
                        psdir.Add(programGUID, programStatisticsInfo);
                    }
                    // A zero bitrate keeps the value from an earlier server. If one server reports
                    // 64 (512) and a later one reports 0, the entry keeps 512.
                    programStatisticsInfo.BitRate = bitrate == 0 ? programStatisticsInfo.BitRate : bitrate;
                    programStatisticsInfo.TotalPeerCount += int.Parse(element.Attributes["totalPeers"].InnerText);
                    programStatisticsInfo.SSPearCount += int.Parse(element.Attributes["sspears"].InnerText);
                    programStatisticsInfo.OnlineCount += int.Parse(element.Attributes["online"].InnerText);
                    programStatisticsInfo.OnlineMaxBigID += int.Parse(element.Attributes["onlinemaxbigid"].InnerText);
                    // With a providererror of 1.5, a reported 100 adds 150.0; this is why the
                    // field is a double.
                    programStatisticsInfo.RegsegmentCount += int.Parse(element.Attributes["regsegmentcount"].InnerText) * _providerError;
                }
            }

            // The total is computed after all servers are merged, so each program's heat share
            // uses the full total.
            foreach (StatisticsInfo programStatistics in psdir.Values)
            {
                onlineCountTotal += programStatistics.OnlineCount;
            }
            _lbTitle.Text = _baseTitle + string.Format("    当前在线总人数:{0}", onlineCountTotal);
            // These keys are built in SQL as opid,3,id to match the program key format; unmatched
            // programs get a placeholder name.
            Dictionary<string, string> vodNameDic = GetVodNameDic();
            foreach (String guid in psdir.Keys)
            {
                if (vodNameDic.ContainsKey(guid))
                    psdir[guid].CName = vodNameDic[guid];
                else
                    psdir[guid].CName = "[未知节目名称]";
            }
            DataTable entityTable = CreateEmptyProgramStatisticsTable(new String[]{"节目名称","码率(kbps)", "正在观看节目的人数", "拥有节目的优秀节点数", "拥有节目的节点总数", "节目热度(%)", "分享供需比例"});
            foreach (String guid in psdir.Keys)
            {
                StatisticsInfo info = psdir[guid];
                // Heat is OnlineCount over the total times 100, rounded to 2 places; for example
                // 30 of 120 gives 25. The ratio is RegsegmentCount over OnlineMaxBigID, so 150
                // over 60 gives 2.5, and a fixed marker string replaces it when the divisor is 0.
                entityTable.Rows.Add(info.CName + "[" + guid + "]", info.BitRate, info.OnlineCount, info.SSPearCount, info.TotalPeerCount, onlineCountTotal == 0 ? 0 : Math.Round(((double)info.OnlineCount / (double)onlineCountTotal) * 100, 2), (info.OnlineMaxBigID == 0) ? "+∽" : Math.Round((info.RegsegmentCount / (double)info.OnlineMaxBigID), 2).ToString());
            }
            // Only the view is sorted; the row order in the table itself remains the merge order.
            entityTable.DefaultView.Sort = "节目名称 ASC";
            return entityTable;
        }

        /// <summary>
        /// 创建空的节目统计表格
        /// </summary>
        /// <returns>空的节目统计表格</returns>
        private DataTable CreateEmptyProgramStatisticsTable(string[] columns)
        {
            DataTable dataTable = new DataTable();
            foreach (String column in columns)
                dataTable.Columns.Add(column);
            return dataTable;
        }


        /// <summary>
        /// Each row's first column becomes the key and its second the name; if the query returns
        /// null, the dictionary is empty.
        /// </summary>
        private Dictionary<string, string> GetVodNameDic()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            DataSet nameSet = DB.DBManager.GetDs(null, "select opid||',3,'||id,name from vod where delete_flag = 0");
            if (nameSet != null)
                foreach (DataRow row in nameSet.Tables[0].Rows)
                    dict.Add(row[0].ToString(), row[1].ToString());
            return dict;
        }

        /// <summary>
        /// 获取RLS列表
        /// </summary>
        internal static List<string> GetRlsList()
        {
            List<String> UrlsList = new List<string>();
            // Only equipment rows with TYPE_ID 14 are treated as servers to poll.
            String strSql =
                "select NAME,PROTOCOL,OUTER_IP,PORT,URL from EQUIPMENT where TYPE_ID = 14";
            DataBaseBindParam dataBaseBindParam = new DataBaseBindParam();
            dataBaseBindParam.CommandText = strSql;
            DataSet dataSet = DB.DBManager.GetDs(dataBaseBindParam);

            // If the query returns nothing, the list is empty and the statistics table has no rows
            // and a total of 0.
            if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                foreach (DataRow row in dataSet.Tables[0].Rows)
                {
                    // Combines protocol, outer IP and port into a host prefix, then keeps only the
                    // directory part of the URL column; the caller appends the statistics page
                    // name.
                    string UrlDomain = row["PROTOCOL"].ToString() + "://" + row["OUTER_IP"].ToString() + ":"
                                        + row["PORT"].ToString()+ "/"
                                        + Path.GetDirectoryName(row["URL"].ToString());
                    UrlsList.Add(UrlDomain);
                }

            return UrlsList;
        }

        private static List<string> GetList(string strSql)
        {
            List<string> list = new List<string>();
            return list;
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            // This runs before Page_Load, so the text is captured before
            // CreateProgramStatisticsTable overwrites the label.
            _baseTitle = _lbTitle.Text;
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
        }
    }
    /// <summary>
    /// Accumulates one program's figures across all servers; each count starts at 0, and BitRate
    /// defaults to 0 until a server reports a nonzero value.
    /// </summary>
    class StatisticsInfo
    {
        public string CName;
        public int BitRate;
        public int TotalPeerCount = 0;
        public int SSPearCount = 0;
        public int OnlineCount = 0;
        public int OnlineMaxBigID = 0;
        public double RegsegmentCount = 0;
    }
}

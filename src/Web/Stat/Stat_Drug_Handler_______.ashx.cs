/*
 * Serves statistics AJAX requests and picks the action from the posted "Flag" value. Flags 1 to 3
 * insert, delete or fetch (as JSON) a stock-invoice statistic definition through the BLL, each
 * scoped to the session's HospitalID. Flag 4 runs posted SQL and writes the result as
 * tab-separated text to an .xls file under QueryExcel, returning its relative path. Flag 5 returns
 * preset date ranges. On failure, an exception message is split on '$': the first part goes to the
 * client and the second part goes to log4net, with the session's worker and account.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Data;
using System.IO;
using System.Text;
using System.Web.Services;

namespace Web.Stat
{
    /// <summary>
    /// Stat_Drug_Handler 的摘要说明
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class Stat_Drug_Handler : IHttpHandler, IRequiresSessionState
    {
        private static readonly log4net.ILog log =
       log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType); //日
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";

            // Every branch needs a session holding HospitalID; without one, ToString throws before
            // any flag is read.
            string strHospitalID = context.Session["HospitalID"].ToString().Trim();

            string strFlag = context.Request.Form["Flag"].ToString().Trim(); //1：物品清单插入；2：物品清单删除
            // The flag checks are separate ifs, but the values are distinct, so at most one branch
            // runs and an unknown flag writes nothing.
            if (strFlag.Equals("1"))
            {
                string strItemName = context.Request.Form["strItemName"].ToString().Trim();
                string strTitle = context.Request.Form["strTitle"].ToString().Trim();
                string strSelect = context.Request.Form["strSelect"].ToString().Trim();
                string strFrom = context.Request.Form["strFrom"].ToString().Trim();
                string strWhere = context.Request.Form["strWhere"].ToString().Trim();
                string strGroup = context.Request.Form["strGroup"].ToString().Trim();
                string strOrder = context.Request.Form["strOrder"].ToString().Trim();
                string strSubSysID = context.Request.Form["strSubSysID"].ToString().Trim();
                string strStatID = context.Request.Form["strStatID"].ToString().Trim();
                try
                {
                    BLL.Stat.Stat_ORegist.Insert_DrugStockInvoice(strSubSysID, strStatID, strItemName, strTitle, strSelect, strFrom, strWhere, strGroup, strOrder, strHospitalID);
                    // "1" is the success reply that the client tests for; failures send back text
                    // instead.
                    context.Response.Write("1");
                }
                catch (Exception ex)
                {

                    // Messages use the form "client text$log detail"; a message without '$' gives
                    // one part, so the full message is both shown and logged.
                    string[] strmsg = ex.Message.Split('$');
                    context.Response.Write(strmsg[0]);
                    if (log.IsErrorEnabled)
                    {
                        log.Error("错误日志:\n错误信息:" + (strmsg.Length > 1 ? strmsg[1] : ex.Message) + "\n操作人:" + context.Session["WorkerName"].ToString() + "\n操作帐号:" + context.Session["AccountID"].ToString() + "\n操作时间:" + DateTime.Now);

                    }
                }
            }
            if (strFlag.Equals("2"))
            {
                string strItemName = context.Request.Form["strItemName"].ToString().Trim(); ;
                string strSubSysID = context.Request.Form["strSubSysID"].ToString().Trim();
                string strStatID = context.Request.Form["strStatID"].ToString().Trim();
                string strFrom = context.Request.Form["strFrom"].ToString().Trim();
                try
                {
                    BLL.Stat.Stat_ORegist.StockInvoiceDelete(strSubSysID, strStatID, strFrom, strItemName, strHospitalID);
                    context.Response.Write("1");
                }
                catch (Exception ex)
                {
                    string[] strmsg = ex.Message.Split('$');
                    context.Response.Write(strmsg[0]);
                    if (log.IsErrorEnabled)
                    {
                        log.Error("错误日志:\n错误信息:" + (strmsg.Length > 1 ? strmsg[1] : ex.Message) + "\n操作人:" + context.Session["WorkerName"].ToString() + "\n操作帐号:" + context.Session["AccountID"].ToString() + "\n操作时间:" + DateTime.Now);

                    }
                }
            }
            if (strFlag.Equals("3"))
            {
                // Only this branch switches the content type, because it writes a JSON table
                // rather than a status string.
                context.Response.ContentType = "text/json";
                string strSubSysID = context.Request.Form["strSubSysID"].ToString().Trim();
                string strStatID = context.Request.Form["strStatID"].ToString().Trim();
                string strItemName = context.Request.Form["strItemName"].ToString().Trim();

                try
                {
                    DataTable dtStat = BLL.Stat.Stat_ORegist.GetDrugStockInvoice(strSubSysID, strStatID, strItemName, strHospitalID);

                    // The table is named before serialization, since DataTable2Json receives the
                    // whole table, name included.
                    dtStat.TableName = "StockInovice";
                    string strgroupcolJson = BLL.BLL.DataTable2Json(dtStat);
                    context.Response.Write(strgroupcolJson);
                }
                catch (Exception ex)
                {
                    string[] strmsg = ex.Message.Split('$');
                    context.Response.Write(strmsg[0]);
                    if (log.IsErrorEnabled)
                    {
                        log.Error("错误日志:\n错误信息:" + (strmsg.Length > 1 ? strmsg[1] : ex.Message) + "\n操作人:" + context.Session["WorkerName"].ToString() + "\n操作帐号:" + context.Session["AccountID"].ToString() + "\n操作时间:" + DateTime.Now);

                    }
                }
            }
            if (strFlag.Equals("4"))
            {
                // MapPath of the application path gives the physical site root, where SaveToExcel
                // creates QueryExcel.
                string url = System.Web.HttpContext.Current.Server.MapPath(context.Request.ApplicationPath);
                string strSql = context.Request.Form["Sql"].ToString().Trim();
                string TableName = "";
                if (context.Request.Form["TableName"] != null)
                {
                    TableName = context.Request.Form["TableName"].ToString();
                }
                try
                {
                    context.Response.Write(SaveToExcel(url, strSql, TableName));
                }
                catch (Exception ex)
                {
                    string[] strmsg = ex.Message.Split('$');
                    // Unlike the other branches, this reply is prefixed with "0," and carries the
                    // whole message, so the client can split a failure off from a returned file
                    // path.
                    context.Response.Write("0," + ex.Message.ToString());
                    if (log.IsErrorEnabled)
                    {
                        log.Error("错误日志:\n错误信息:" + (strmsg.Length > 1 ? strmsg[1] : ex.Message) + "\n操作人:" + context.Session["WorkerName"].ToString() + "\n操作帐号:" + context.Session["AccountID"].ToString() + "\n操作时间:" + DateTime.Now);

                    }
                }
            }
            if (strFlag.Equals("5"))
            {
                DateTime dtNow = DateTime.Now;
                // The first day of the current month at midnight starts the "custom" range, which
                // runs to the end of today.
                DateTime dtCur = new DateTime(dtNow.Year, dtNow.Month, 1);

                string strToDay = dtCur.ToString("yyyy-MM-dd HH:mm:ss") + "|" + dtNow.ToString("yyyy-MM-dd 23:59:59");
                string strDay = dtNow.ToString("yyyy-MM-dd 00:00:00") + "|" + dtNow.ToString("yyyy-MM-dd 23:59:59");
                // DayOfWeek formatted with "d" is its number, with Sunday as 0; AddDays(1 - n)
                // moves to Monday, e.g. Wednesday (3) goes back 2 days, while Sunday (0) moves
                // forward 1 day to the following Monday; the range then spans 7 days.
                string strWeek = dtNow.AddDays(1 - Convert.ToInt32(dtNow.DayOfWeek.ToString("d"))).ToString("yyyy-MM-dd 00:00:00") + "|" + dtNow.AddDays(1 - Convert.ToInt32(dtNow.DayOfWeek.ToString("d"))).AddDays(6).ToString("yyyy-MM-dd 23:59:59");
                // The month range runs from day 1 to one month later minus a day, e.g. 15 Feb goes
                // back 14 days to 1 Feb and ends on 28 or 29 Feb.
                string strMonth = dtNow.AddDays(1 - dtNow.Day).ToString("yyyy-MM-dd 00:00:00") + "|" + dtNow.AddDays(1 - dtNow.Day).AddMonths(1).AddDays(-1).ToString("yyyy-MM-dd 23:59:59");
                // (Month - 1) % 3 months back gives the quarter's first month, e.g. May gives 1,
                // so 1 Apr; adding 3 months minus a day ends on 30 Jun.
                string strQuarter = dtNow.AddDays(1 - dtNow.Day).AddMonths(-((dtNow.Month - 1) % 3)).ToString("yyyy-MM-dd 00:00:00") + "|" + dtNow.AddDays(1 - dtNow.Day).AddMonths(-((dtNow.Month - 1) % 3)).AddMonths(3).AddDays(-1).ToString("yyyy-MM-dd 23:59:59");
                string strYear = new DateTime(dtNow.Year, 1, 1).ToString("yyyy-MM-dd 00:00:00") + "|" + new DateTime(dtNow.Year, 12, 31).ToString("yyyy-MM-dd 23:59:59");
                // The reply is a list of label|start|end entries joined by '@', which the client
                // splits to fill its range choices.
                context.Response.Write("自定义|" + strToDay + "@本日|" + strDay + "@本周|" + strWeek + "@本月|" + strMonth + "@本季度|" + strQuarter + "@本年|" + strYear);
            }
        }
        /// <summary>
        /// 导出EXCEL
        /// </summary>
        public string SaveToExcel(string url, string strSql, string tablename)
        {
            // The posted SQL runs as given, and the rows returned become the export.
            DataTable dtInpatinet = DAL.CBase.myDataTable(strSql);
            string name = "";
            // With no rows the name stays empty, so the file is written as "QueryExcel/.xls".
            if (dtInpatinet.Rows.Count > 0)
            {
                if (tablename != "")
                {
                    name = tablename;
                }
                else
                {
                    name = "住院收费统计结果";
                }
            }
            string realname = "QueryExcel/" + name + ".xls";
            if (!Directory.Exists(url + "\\QueryExcel"))
            {
                Directory.CreateDirectory(url + "\\QueryExcel");
            }
            DataTable2Excel(dtInpatinet, url + realname);
            // The returned path is relative to the calling page's folder, one level up from the
            // handler's directory.
            return "../" + realname;
        }

        public void DataTable2Excel(DataTable dt, string url)
        {
            // The file is overwritten, not appended, and is GB2312-encoded tab-separated text that
            // only carries an .xls extension.
            StreamWriter stwriter = new StreamWriter(url, false, System.Text.Encoding.GetEncoding("GB2312"));
            stwriter.WriteLine(BuildExportHTML(dt));
            stwriter.Close();
        }
        private static string BuildExportHTML(DataTable dt)
        {
            string str = string.Empty;
            int rowallnum = dt.Rows.Count;
            int colnum = dt.Columns.Count;
            // Rows gather in the StringBuilder and move into str in batches; j starts at 1, so a
            // flush happens after every 4999 rows.
            int exportnum = 5000;
            string colname = "";
            for (int i = 0; i < colnum; i++)
            {
                colname += dt.Columns[i].ColumnName + "\t";
            }
            colname += "\r\n";

            StringBuilder sb = new StringBuilder();
            int j = 1;//记录每次导出的行数
            for (int i = 0; i < rowallnum; i++)
            {
                for (int index = 0; index < colnum; index++)
                {
                    // DateTime values are written as dates only in the Chinese year-month-day
                    // form, and empty cells stay as empty fields.
                    if (dt.Columns[index].DataType.Name == "DateTime" || dt.Columns[index].DataType.Name == "SmallDateTime")
                    {
                        if (dt.Rows[i][index].ToString() != string.Empty)
                        {
                            sb.Append(Convert.ToDateTime(dt.Rows[i][index].ToString()).ToString("yyyy年MM月dd日") + "\t");
                        }
                        else
                        {
                            sb.Append("\t");
                        }
                    }
                    else
                    {
                        // Every other value is trimmed and written as its ToString text, followed
                        // by a tab.
                        sb.Append(dt.Rows[i][index].ToString().Trim() + "\t");
                    }
                }
                sb.Append("\r\n");
                j = j + 1;
                if (j >= exportnum)
                {
                    str = str + sb.ToString();
                    sb.Remove(0, sb.Length);//移除刚刚追加的内容
                    j = 1;//并将记录每次导出的行数重置                        
                }
            }
            // The header row goes first, then the flushed batches, then the rows still left in the
            // builder.
            str = colname + str + sb.ToString();
            return str;
        }
        public bool IsReusable
        {
            get
            {
                // Returning false makes ASP.NET use a new handler instance for each request.
                return false;
            }
        }
    }
}

/*
 * Builds a per-program viewing-time report for a chosen time range. On first load the range comes
 * from TimePicker.GetTimeRange. Published live channels and VOD items are read through DBManager,
 * and summed online durations per content come from a SQLite store. FillDataGrid joins the two
 * tables in memory on content type, operator id and content id. It writes the duration text into
 * an added column and binds the program table to DataGrid1.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using GM.Orm.Db.DB;

namespace Stat
{
    public class st_AudienceRating : System.Web.UI.Page
    {
        protected HtmlForm Form1;
        protected Label Label2;
        protected Label Label1;
        protected Panel Panel1;
        protected Label Label3;
        protected PlaceHolder PlaceHolder1;
        protected DataGrid DataGrid1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Added before the IsPostBack check, so the picker is in the control tree on postbacks
            // as well as on the first request.
            this.PlaceHolder1.Controls.Add(this.LoadControl("TimePicker.ascx"));

            if (IsPostBack == false)
            {
                DateTime time1;
                DateTime time2;

                TimePicker.GetTimeRange(this, out time1, out time2);

                FillDataGrid(time1, time2);
            }
        }

        private void FillDataGrid(DateTime start, DateTime end)
		{
            DataTable dtContent = GetDataTableOfVodAndCastingChannel(start, end);
            DataTable dt = GetDataTableOfOnlineStatistic(start, end);

            // Both tables must have rows. If programs exist but no statistics fall in the range,
            // the grid is cleared and the no-records text is shown instead of zero durations.
            if (dtContent.Rows.Count > 0 && dt.Rows.Count > 0)
            {
                // Because of this column default, a program with no matching statistic row keeps
                // the text 0 小时.
                dtContent.Columns.Add(GetDataColumn("System.String", "所有用户收看时长总和","0 小时"));
                
                foreach (DataRow dr in dtContent.Rows)
                {
                    //ContentType等于1 表示直播，为了直接和数据库的内容类型进行比较
                    //ContentType等于3 表示点播
                    string contentType = dr["节目类型"].ToString() == "直播" ? "1" : "3";

                    // The program's opid is compared with cpid in the statistics table.
                    string cpid = dr["opid"].ToString();
                    string cid = dr["cid"].ToString();

                    //找出符合改节目的记录
                    if (dt.Select("content_type = " + contentType + " and cpid = '" + cpid + "' and cid = " + cid ).Length > 0)
                    {
                        // The statistics query groups by content_type, cpid and content_id, so at
                        // most one row matches and the first is taken.
                        dr["所有用户收看时长总和"] = dt.Select("content_type = " + contentType + " and cpid = '" + cpid + "' and cid = " + cid)[0]["online_duration"].ToString() + "  小时";
                    }
                }

                this.Label1.Text =  start + "至" + end;
                this.DataGrid1.DataSource = dtContent;
                this.DataGrid1.DataBind();
            }
            else
            {
                this.Label1.Text = start + "至" + end + " 没有收视记录";
                this.DataGrid1.DataSource = null;
                this.DataGrid1.DataBind();
            }
        }

        /// <summary>
        /// Sums online_count per content over the range, divides by 120 and rounds to two places; a
        /// total of 240 gives 2. The start bound is exclusive and the end bound inclusive.
        /// </summary>
        private DataTable GetDataTableOfOnlineStatistic(DateTime start, DateTime end)
        {
            //查询每个节目的所有用户在线总时长
			string sql = @"select 
								content_type,cpid,content_id cid,round(total(online_count) / 120,2) online_duration
						from 
								online_statistic
						where 
								create_time > datetime('{0}') and create_time <= datetime('{1}') 
						group by content_type,cpid,content_id;";
            // Dates are written as text with milliseconds so that SQLite's datetime() can compare
            // them with create_time.
            string startTime = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}", start);
            string endTime = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}", end);
            string finalSql = string.Format(sql, startTime, endTime);

            DataTable retTable = new DataTable();
            // The using block disposes the helper once the table has been read.
            using (GM.Services.SQLiteHelper sqliteHelper = new GM.Services.SQLiteHelper("OnlinestatisticDB"))
            {
                retTable = sqliteHelper.GetFinalTotalDataTable(start, end, finalSql, false, "");
            }

            return retTable;
        }

        /// <summary>
        /// In the union, live channels get content type 1 and VOD items get 3. The outer case turns
        /// 1 into 直播 and anything else into 点播, which FillDataGrid maps back. A null DataSet yields
        /// an empty table, which sends FillDataGrid to its no-records branch.
        /// </summary>
        private DataTable GetDataTableOfVodAndCastingChannel(DateTime start, DateTime end)
        {
            string sql = @"select m.name　节目名称,case m.content_type when 1 then '直播' else '点播' end 节目类型,m.opid,m.cid from 
					(
						select 1 content_type,c.opid,c.id cid,c.name from live_channel c where publish_flag = 1
						union
						select 3 content_type,v.opid,v.id cid,v.name from vod v where publish_flag = 1
					) m";

            DataSet dsData = DBManager.GetDs(null,sql);

            if(dsData != null)
                return dsData.Tables[0];

            return new DataTable();
        }


        /// <summary>
        /// The column type is resolved from its name with Type.GetType, and a null default leaves
        /// the column's own default in place.
        /// </summary>
        private DataColumn GetDataColumn(string type,string name,object defaultValue)
        {
            DataColumn dc = new DataColumn();

            dc.DataType = Type.GetType(type);
            dc.ColumnName = name;

            if (defaultValue != null)
                dc.DefaultValue = defaultValue;

            return dc;
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }
		
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {    
        }
        #endregion
    }
}

/*
 * Shows download statistics from the download_info table for a time range that TimePicker reads on
 * first load. Label2 gets the all-time count and Label1 the count inside the range. DataGrid1 is
 * bound to up to 500 of the newest records in the range, each with an IP location from the
 * database function GetIPAddress.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using GM.Orm.Db.DB;

namespace Stat
{
    /// <summary>
    /// Download 的摘要说明。
    /// </summary>
    public class st_Download : System.Web.UI.Page
    {
        protected HtmlForm Form1;
        protected Panel Panel1;
        protected Label Label3;
        protected PlaceHolder PlaceHolder1;
        protected DataGrid DataGrid1;
        protected Label Label1;
        protected Label Label2;

        protected void Page_Load(object sender, EventArgs e)
        {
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
            string sql;
            //查询总下载次数
            sql = "select count(download_date) from download_info";
            System.Data.DataSet ds = DBManager.GetDs(this, sql);
            // A count query returns one row, so row 0, column 0 holds the total.
            this.Label2.Text = " 总下载次数：" + ds.Tables[0].Rows[0][0].ToString() ;

            //查询所选时间下载统计
            sql = string.Format("select count(*) from download_info where download_date > to_date('{0}','YYYY-MM-DD hh24:mi:ss') and download_date < to_date('{1}','YYYY-MM-DD hh24:mi:ss')  ", start, end);
            // Both bounds are exclusive, so a download stamped exactly at start or end is not
            // counted.
            ds = DBManager.GetDs(this, sql);
            string sum = ds.Tables[0].Rows[0][0].ToString() ;
            //查询所有下载记录,最多500条
            sql = string.Format ("select * from (select user_ip ,download_date 下载时间,GetIPAddress(user_ip) IP位置 from download_info where download_date > to_date('{0}','YYYY-MM-DD hh24:mi:ss') and download_date < to_date('{1}','YYYY-MM-DD hh24:mi:ss') order by download_date desc) where rownum<=500",start,end);
            // Ordering happens in the inner query because rownum is assigned before an outer order
            // by would apply. Filtering rownum<=500 outside the subquery keeps the 500 newest
            // rows.
            ds = DBManager.GetDs(this, sql);
            // Only a null result from the list query leads to the no-records text; an empty table
            // still takes this branch and shows the count.
            if (ds != null)
            {
                this.Label1.Text = start +"至"+ end  +" 下载次数："+sum;
                this.DataGrid1.DataSource = ds.Tables[0];
                this.DataGrid1.DataBind();
            }
            else
            {
                this.Label1.Text = start + " 没有下载记录";
                this.DataGrid1.DataSource = null;
                this.DataGrid1.DataBind();
            }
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

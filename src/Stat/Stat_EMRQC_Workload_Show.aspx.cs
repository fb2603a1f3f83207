/*
 * Shows a quality-control workload report. On the first request it reads the control type and date
 * range from the query string and the hospital from the session, sets the title, and fetches one
 * table from the business layer. BindData binds that table to the grid, labels the rows that close
 * a group and the final row in bold, and writes the same rows as XML into a hidden field. The
 * public fields carry the query values from Page_Load into BindData, so BindData must run after
 * they are set.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;

namespace Stat
{
    public partial class Stat_EMRQC_Workload_Show : System.Web.UI.Page
    {
        /// <summary>
        /// These fields are set only in the first-request branch of Page_Load, so on a postback
        /// they keep their empty defaults.
        /// </summary>
        public string HospitalID = "";
        public string QcType = "";
        public string StartDate = "";
        public string EndDate = "";
        public string DeptID = "";
        public string DoctorID = "";
        
        #region 页面加载
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");
            sgv1.Attributes.Add("style", "white-space:wrap;word-break:keep-all;word-wrap:normal");
            if (!IsPostBack)
            {
                // A missing query parameter makes ToString throw here, so QcType, StartDate and
                // EndDate are required on the first request.
                QcType = Request.QueryString["QcType"].ToString();
                StartDate = Request.QueryString["StartDate"].ToString();
                EndDate = Request.QueryString["EndDate"].ToString();
                HospitalID = Web.HisControl.HisLogin.SessionHospitalID();
                // Types "1", "2" and "3" each get their own title; any other value, including an
                // empty one, gets the generic title.
                if (QcType == "1")
                {
                    Lb_Title.Text = "环节质控工作量统计报表";
                }
                else if (QcType == "2")
                {
                    Lb_Title.Text = "科室质控工作量统计报表";
                }
                else if (QcType == "3")
                {
                    Lb_Title.Text = "终末质控工作量统计报表";
                }
                else
                {
                    Lb_Title.Text = "质控工作量统计报表";
                }
                BindData();
            }
        }

        public void BindData()
        {
            DataTable dt = BLL.Stat.Stat_EmrQC.Get_EmrQCWorkloadInfo(QcType, StartDate, EndDate, HospitalID);
            hid_ResultXml.Value = GetXmlByDt(dt);
            this.sgv1.DataSource = dt;
            this.sgv1.DataBind();
            if (sgv1.Rows.Count > 0)
            {
                // A GridView shows an empty cell as "&nbsp;". A row whose second cell is empty and
                // whose first cell differs from the next row's is read as the last row of a group
                // and gets a bold subtotal label. The loop stops one row early so that Rows[i + 1]
                // always exists.
                for (int i = 0; i < sgv1.Rows.Count - 1; i++)
                {
                    if (sgv1.Rows[i].Cells[1].Text.Trim() == "&nbsp;" && sgv1.Rows[i].Cells[0].Text != sgv1.Rows[i + 1].Cells[0].Text)
                    {
                        sgv1.Rows[i].Cells[1].Text = "<font style='font-weight:bold'>小计</font>";
                    }
                }
                // The last row is labelled as the total: in the second cell when that cell is
                // empty, otherwise by overwriting the first cell.
                if (sgv1.Rows[sgv1.Rows.Count - 1].Cells[1].Text.Trim() == "&nbsp;")
                {
                    sgv1.Rows[sgv1.Rows.Count - 1].Cells[1].Text = "<font style='font-weight:bold'>合计</font>";
                }
                else
                {
                    sgv1.Rows[sgv1.Rows.Count - 1].Cells[0].Text = "<font style='font-weight:bold'>合计</font>";
                }
            }
        }

        private string GetXmlByDt(DataTable dt)
        {
            StringBuilder sbXml = new StringBuilder();
            sbXml.Append("<?xml version=\"1.0\" encoding=\"UTF-8\" ?><root>");
            sbXml.Append("<results>");
            DataRow dr = null;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                dr = dt.Rows[i];

                // Each table row becomes one result element. The last row's name is replaced by
                // the total label, so the table is expected to end with its total row.
                sbXml.Append("<result><doctorname>" + (i == dt.Rows.Count - 1 ? "合计" : dr["检查人"].ToString())
                                        + "</doctorname><s0>" + dr["检查例次"].ToString()
                                        + "</s0><s1>" + dr["问题条目数"].ToString()
                                        + "</s1></result>");
            }

            sbXml.Append("</results>");
            sbXml.Append("</root>");

            return sbXml.ToString();
        }
        #endregion

    }
}

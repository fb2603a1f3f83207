/*
 * Sets up the filter page for inpatient statistics. The Flag query value picks the title: "0"
 * means by department, "1" means by requesting doctor, and any other value adds no title. On the
 * first load the flag is copied into a hidden field and the date boxes default to the current
 * month.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using BLL.Stat;
using Web.UserCtrl;

namespace Web.Stat
{
    public partial class Stat_asylumPatient : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");
            string Flag = "";
            if (Request.QueryString["Flag"] != null)
            {
                Flag = Request.QueryString["Flag"].ToString();
                if (Flag == "0")
                {
                    TitleTool1.Add("住院病人统计(按科室)", "");
                }
                else if (Flag == "1")
                {
                    TitleTool1.Add("住院病人统计(按申请医生)", "");
                }
            }
            if (!Page.IsPostBack)
            {
                Hidden_Flag.Value = Flag;
                Bind();
            }
        }

        public void Bind()
        {
            DateTime currTime = System.DateTime.Now;
            Txt_EndDate.Text = currTime.ToString("yyyy-MM-dd 23:59:59");
            // Subtracting Day-1 days lands on the first of the month; on the 15th, for example, it
            // adds -14 days.
            Txt_StartDate.Text = currTime.AddDays(-currTime.Day + 1).ToString("yyyy-MM-dd 00:00:00");
        }
    }
}

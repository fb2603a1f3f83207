/*
 * Loads the workload statistics page. It checks the session, adds the page title, then copies
 * Session["HospitalID"] into the public strHospitalID field, which throws if that session key is
 * missing.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using System.Data.SqlClient;
using BLL;
using HisControl;
using System.Web.Script.Serialization;
namespace Stat
{
    public partial class Stat_EMRQC_Workload : System.Web.UI.Page
    {
        public string strHospitalID = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            HisLogin.ChkSession("");
            TitleTool1.Add("病历质控工作量统计", "");
            strHospitalID = Session["HospitalID"].ToString();
        }
    }
}

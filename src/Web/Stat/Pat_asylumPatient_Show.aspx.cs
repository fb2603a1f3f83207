/*
 * Shows a grid of patient records filtered by query-string values and the session's hospital ID,
 * with browser caching turned off. Page_Load runs the session check and binds the grid on the
 * first request only. The paging handler sets the new page index and then rebinds, because the
 * grid keeps no data source across postbacks.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using YYControls;

namespace Web.Stat
{
    public class Pat_asylumPatient_Show : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected YYControls.SmartGridView sgv1;

        #region PageEvent  
        protected void Page_Load(object sender, EventArgs e)
        {
            // Together these settings buffer the output and mark the response as already expired
            // and not cacheable, so the browser fetches fresh data each time.
            Response.Buffer = true;
            Response.ExpiresAbsolute = DateTime.Now.AddSeconds(-1);
            Response.Expires = 0;
            Response.CacheControl = "no-cache";

            HisControl.HisLogin.ChkSession("");
            if (!IsPostBack)
            {
                BindData();
            }
        }
        #endregion

        public void BindData()
        {
            // Each filter defaults to an empty string when its query parameter is absent, so the
            // BLL call always gets eight non-null strings.
            string date = "";
            string startdate = "";   
            string stopdate = "";
            string visitdoctor = "";
            string admissiondept = "";
            string dischargedept = "";
            string type = "";
            if (Request.QueryString["Date"] != null)
            {
                date = Request.QueryString["Date"].ToString();
            }
            if (Request.QueryString["StartDate"] != null)
            {
                startdate = Request.QueryString["StartDate"].ToString();
            }
            if (Request.QueryString["StopDate"] != null)
            {
                stopdate = Request.QueryString["StopDate"].ToString();
            }
            if (Request.QueryString["VisitDoctor"] != null)
            {
                visitdoctor = Request.QueryString["VisitDoctor"].ToString();
            }
            if (Request.QueryString["AdmissionDept"] != null)
            {
                admissiondept = Request.QueryString["AdmissionDept"].ToString();
            }
            if (Request.QueryString["DischargeDept"] != null)
            {
                dischargedept = Request.QueryString["DischargeDept"].ToString();
            }
            if (Request.QueryString["Type"] != null)
            {
                type = Request.QueryString["Type"].ToString();
            }
            // HospitalID must be in session; if it is missing, ToString throws before any query
            // runs.
            string hospitalid = Session["HospitalID"].ToString();

            sgv1.DataSource = BLL.Stat.Stat_IBill.Get_asylumPatientList(date,startdate,stopdate,visitdoctor,admissiondept,dischargedept,type,hospitalid);
            sgv1.DataBind();

        }

        protected void sgv1_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // The index is set before BindData so the freshly bound data is shown at the requested
            // page.
            sgv1.PageIndex = e.NewPageIndex;
            BindData();
        }
    }
}

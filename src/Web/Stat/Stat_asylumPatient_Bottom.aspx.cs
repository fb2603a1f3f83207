/*
 * Renders the result grid for the inpatient statistics. On first load it reads the date, range,
 * type and flag from the query string and the hospital from the session, copies them into hidden
 * fields, and binds the table returned by Stat_IBill.Get_asylumPatient. Row binding turns the
 * first cell into a link and hides the second column, and after binding the last row is styled as
 * the total.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using BLL.Stat;

namespace Web.Stat
{
    public partial class Stat_asylumPatient_Bottom : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindData();
            }
        }

        public void BindData()
        {
            string Date = "";
            string StartDate = "";
            string StopDate = "";
            string Type = "";
            string Flag = "";
            string HospitalID = "";
            // Binding happens only when all five query values and the session hospital are
            // present; otherwise the grid is left unbound.
            if (Request.QueryString["Date"] != null && Request.QueryString["StartDate"] != null && Request.QueryString["StopDate"] != null && Request.QueryString["Type"] != null && Request.QueryString["Flag"] != null && Session["HospitalID"] != null)
            {
                Date = Request.QueryString["Date"].ToString();
                StartDate = Request.QueryString["StartDate"].ToString();
                StopDate = Request.QueryString["StopDate"].ToString();
                Type = Request.QueryString["Type"].ToString();
                Flag = Request.QueryString["Flag"].ToString();
                HospitalID = Session["HospitalID"].ToString();
                Hidden_Date.Value = Date;
                Hidden_Flag.Value = Flag;
                Hidden_Type.Value = Type;
                Hidden_StartDate.Value = StartDate;
                Hidden_StopDate.Value = StopDate;
                DataTable SelectResult = Stat_IBill.Get_asylumPatient(Date, StartDate, StopDate, Type, Flag, HospitalID);
                this.sgv1.DataSource = SelectResult;
                this.sgv1.DataBind();

                // The last row is treated as the total only when there are at least two rows.
                // These lines run after DataBind, so setting the cell text replaces the link
                // markup that the row event put there.
                if (SelectResult.Rows.Count > 1)
                {
                    sgv1.Rows[sgv1.Rows.Count - 1].Style.Add("font-weight", "bold");
                    sgv1.Rows[sgv1.Rows.Count - 1].Cells[0].Text = "合计";
                }
            }
        }
        protected void sgv1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // An empty cell renders as &nbsp;, so those rows get no link; every link carries the
            // same id.
            if (e.Row.RowType == DataControlRowType.DataRow && e.Row.Cells[0].Text.Trim() != "&nbsp;")
            {
                e.Row.Cells[0].Text = "<a id='Link_asylumPatient' href='#'>" + e.Row.Cells[0].Text + "</a>";
            }
            if (e.Row.RowType == DataControlRowType.Header || e.Row.RowType == DataControlRowType.DataRow)
            {
                // The column is hidden with display:none rather than removed, so its text still
                // reaches the page, in the header as well as in each data row.
                e.Row.Cells[1].Style.Add(HtmlTextWriterStyle.Display, "none");
            }
        }
    }
}

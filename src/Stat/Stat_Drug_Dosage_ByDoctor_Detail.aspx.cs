/*
 * Copies a drug and doctor selection from the query string into hidden fields on first load. On
 * each search click it reads those fields, plus date and stock department hidden fields, to fetch
 * drug dosage rows. It then adds a net Amount2 column and binds the rows to the grid. Because
 * BindData runs only once, the hidden fields are what keep the selection across postbacks;
 * Page_Load also raises a counter in Hidden_Num on every request.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Stat
{
    public partial class Stat_Drug_Dosage_ByDoctor_Detail : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");               
            if (!IsPostBack)
            {
                BindData();
            }
            //作用是禁止把选择器按钮仅仅点击一次就刷新整个页面
            if (Hidden_Num.Value == "")
            {
                // An empty counter is set to 0 so int.Parse below never sees an empty string; a
                // first load goes from "" to "0" to "1", and each postback adds one more.
                Hidden_Num.Value = "0";
            }
            Hidden_Num.Value = (int.Parse(Hidden_Num.Value) + 1).ToString();
        }

        public void BindData()
        {
            // The three keys are copied only when all three are present; if any one is missing,
            // none of them is copied.
            if (Request.QueryString["Flag"] != null && Request.QueryString["DrugCode"] != null && Request.QueryString["DrugSpec"] != null)
            {
                this.Hidden_Flag.Value = Request.QueryString["Flag"].ToString();
                this.Hidden_DrugCode.Value = Request.QueryString["DrugCode"].ToString();
                this.Hidden_DrugSpec.Value = Request.QueryString["DrugSpec"].ToString();
            }
            if (Request.QueryString["OrderDoctor"] != null)
            {
                this.Hidden_OrderDoctor.Value = Request.QueryString["OrderDoctor"].ToString();
            }
        }

        protected void Btn_Search_Click(object sender, EventArgs e)
        {  
            string hospitalID = Session["HospitalID"].ToString();
            string flag = this.Hidden_Flag.Value;
            string doctor = this.Hidden_OrderDoctor.Value;
            string drugcode = this.Hidden_DrugCode.Value;
            string drugspec = this.Hidden_DrugSpec.Value;
            string dateType = this.Hidden_DateType.Value;
            string sDate = this.Hidden_startDate.Value;
            string eDate = this.Hidden_stopDate.Value;
            string stockDept = this.Hidden_stockDept.Value;
            DataTable DataTable_Detail = BLL.Stat.Stat_Drug.Get_DrugDosge(hospitalID, flag, doctor, drugcode, drugspec, dateType, sDate,eDate, stockDept);
            // Amount2 is created as a string column; the loop writes to "amount2", which still
            // finds it because DataTable column lookup falls back to a case-insensitive match.
            DataTable_Detail.Columns.Add("Amount2");
            if (DataTable_Detail.Rows.Count > 0)
            {
                foreach (DataRow dr in DataTable_Detail.Rows)
                {
                    // Net amount is Amount minus ReAmount, so 10 and 3 give "7"; a DBNull in
                    // either column becomes an empty string, and decimal.Parse throws on it.
                    dr["amount2"] = (decimal.Parse(dr["Amount"].ToString()) - decimal.Parse(dr["ReAmount"].ToString())).ToString();
                }
            }
            sgv1.DataSource = DataTable_Detail;
            sgv1.DataBind();
        }
    }
}

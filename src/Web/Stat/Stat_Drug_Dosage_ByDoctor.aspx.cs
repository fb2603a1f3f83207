/*
 * Collects the criteria for drug-usage statistics on a query form and turns them into public
 * fields that the results page reads after a cross-page post. On first load the page fills each
 * filter dropdown from the business layer, each with a blank-valued first item, and presets the
 * date range to the current month. Lb_Stat_Click adds each non-blank filter to strCon as an SQL
 * fragment. It copies the scalar options (row limits, ranking dimension, sort key, type flag,
 * manufacturer) into their own fields. The fields hold values only in the request where the click
 * handler ran.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Web.Stat
{
    public partial class Stat_Drug_Dosage_ByDoctor : System.Web.UI.Page
    {
        //获取查询条件
        public string strCon = "";
        /// <summary>
        /// Column name for the ranking dimension; blank when the last ranking option is chosen,
        /// which turns the per-group columns off on the results page.
        /// </summary>
        public string statItem = "";
        public string strOrder = "";
        /// <summary>
        /// Kept as text; the results page converts it with int.Parse, and a non-numeric entry there
        /// drops the whole query.
        /// </summary>
        public string topNum = "20";
        public string statTopNum = "20";
        /// <summary>
        /// "0" for both types or none, "1" for only the first checkbox entry, "2" for only the
        /// second.
        /// </summary>
        public string Flag = "0";
        /// <summary>
        /// Manufacturer id, passed on separately instead of being added to strCon.
        /// </summary>
        public string supply = "";
        public string dateType = "";
        public string startDate = "";
        public string stopDate = "";
        public string stockDept = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");
            TitleTool1.Add("药品用量统计", "");
            // Dropdowns are filled only on the first request, so postbacks keep the user's
            // selections.
            if (!IsPostBack)
            {
                BindData();
                BindEssentialFlag();
            }
        }

        public void BindEssentialFlag()
        {
            DataTable dt = BLL.Drug.Drug_System.Get_EssentialFlag();
            DDL_Essentialflag.DataSource = dt;
            DDL_Essentialflag.DataTextField = "text";
            DDL_Essentialflag.DataValueField = "value";            
            DDL_Essentialflag.DataBind();
            // A blank value at index 0 means no essential-drug filter, because the click handler
            // skips blank values.
            DDL_Essentialflag.Items.Insert(0, new ListItem("请选择", ""));           
        }

        #region 绑定数据

        //绑定数据
        public void BindData()
        {
            // ToString on a missing session entry throws, so BindData needs HospitalId and
            // WorkerName in session.
            string hospitalId = Session["HospitalId"].ToString();
            Hidden_OperName.Value = Session["WorkerName"].ToString();

            DDL_StockDept.DataSource = BLL.Stat.Stat_Drug.Get_StockDept(hospitalId);
            DDL_StockDept.DataTextField = "deptName";
            DDL_StockDept.DataValueField = "deptId";
            DDL_StockDept.DataBind();
            InsertDDL(DDL_StockDept, "全院");

            DDL_FeeType.DataSource = BLL.Stat.Stat_OBill.Get_G_S_FeeType(hospitalId);
            DDL_FeeType.DataTextField = "FeeType";
            DDL_FeeType.DataValueField = "FeeType";
            DDL_FeeType.DataBind();
            InsertDDL(DDL_FeeType, "请选择");

            DDL_Pharmacology.DataSource = BLL.Stat.Stat_Drug.Get_Pharmacology(hospitalId);
            DDL_Pharmacology.DataTextField = "className";
            DDL_Pharmacology.DataValueField = "ClassCode";
            DDL_Pharmacology.DataBind();
            InsertDDL(DDL_Pharmacology, "请选择");

            DDL_DrugToxin.DataSource = BLL.Stat.Stat_Drug.Get_DrugToxin(hospitalId);
            DDL_DrugToxin.DataTextField = "toxinName";
            DDL_DrugToxin.DataValueField = "toxincode";
            DDL_DrugToxin.DataBind();
            InsertDDL(DDL_DrugToxin, "请选择");

            DDL_DrugForm.DataSource = BLL.Stat.Stat_Drug.Get_DrugForm(hospitalId);
            DDL_DrugForm.DataTextField = "formNAME";
            DDL_DrugForm.DataValueField = "formcode";
            DDL_DrugForm.DataBind();
            InsertDDL(DDL_DrugForm, "请选择");

            DateTime time = DateTime.Now;
            // The range starts at midnight on the first day of the current month and ends at the
            // last second of today; on the 15th it spans the 1st 00:00:00 to the 15th 23:59:59.
            Txt_StartDate.Text = new DateTime(time.Year, time.Month, 1).ToString("yyyy-MM-dd 00:00:00");
            Txt_EndDate.Text = time.ToString("yyyy-MM-dd 23:59:59");

        }

        protected void InsertDDL(DropDownList ddl, string text)
        {
            // The blank value is the "no filter" marker that each test in Lb_Stat_Click checks
            // for.
            ddl.Items.Insert(0, new ListItem(text, ""));
        }

        //转义SQL字符串中的单引号
        protected string SqlEscape(string value)
        {
            // Doubles each single quote, the SQL string-literal escape, so a'b becomes a''b; null
            // gives an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }
        #endregion

        #region 点击查询

        /// <summary>
        /// Every condition is a clause beginning with " and ", so clauses chain in any order;
        /// strCon starts empty on each request because the page object is new.
        /// </summary>
        protected void Lb_Stat_Click(object sender, EventArgs e)
        {
            if (DDL_StockDept.SelectedValue != "")
            {
                strCon = strCon + " and d.stockDept='" + SqlEscape(DDL_StockDept.SelectedValue) + "'";
                stockDept = DDL_StockDept.SelectedValue;
            }

            // Only one date column is filtered; with neither radio button checked no date clause
            // is added and dateType stays blank. The end bound uses "<", so a row stamped exactly
            // at the end text is left out.
            if (rbn_RecipeDate.Checked)
            {
                dateType = "1";
                if (Txt_StartDate.Text != "")
                {
                    strCon = strCon + " and d.RecipeDate>='" + SqlEscape(Txt_StartDate.Text) + "'";
                    startDate = Txt_StartDate.Text;
                }
                if (Txt_EndDate.Text != "")
                {
                    strCon = strCon + " and d.RecipeDate<'" + SqlEscape(Txt_EndDate.Text) + "'";
                    stopDate = Txt_EndDate.Text;
                }
            }
            else if (rbn_DispenseDate.Checked)
            {
                dateType = "2";
                if (Txt_StartDate.Text != "")
                {
                    strCon = strCon + " and d.DispenseDate>='" + SqlEscape(Txt_StartDate.Text) + "'";
                    startDate = Txt_StartDate.Text;
                }

                if (Txt_EndDate.Text != "")
                {
                    strCon = strCon + " and d.DispenseDate<'" + SqlEscape(Txt_EndDate.Text) + "'";
                    stopDate = Txt_EndDate.Text;
                }
            }

            if (Txt_Num.Text != "")
            {
                topNum = Txt_Num.Text;
            }

            // Both the visible text and the hidden code must be set; clearing the text box alone
            // drops the filter even if the hidden field still holds a code.
            if (Txt_OrderDept.Text != "" && Hidden_OrderDept.Value != "")
            {
                strCon = strCon + " and d.orderDept='" + SqlEscape(Hidden_OrderDept.Value) + "'";
            }
            if (DDL_FeeType.SelectedValue != "")
            {
                strCon = strCon + " and d.FeeType='" + SqlEscape(DDL_FeeType.SelectedValue) + "'";
            }

            // With neither box checked Flag keeps its default "0", the same as with both checked.
            if (Cbx_Type.Items[0].Selected && Cbx_Type.Items[1].Selected)
            {
                Flag = "0";
            }
            else if (Cbx_Type.Items[0].Selected)
            {
                Flag = "1";
            }
            else if (Cbx_Type.Items[1].Selected)
            {
                Flag = "2";
            }

            // The manufacturer goes into supply, not strCon, and the results page passes it to the
            // query as its own argument.
            if (Txt_Manufacturer.Text != "" && Hidden_Manufacturer.Value != "")
            {
                supply = Hidden_Manufacturer.Value;
            }

            if (Txt_DrugCode.Text != "" && Hidden_DrugCode.Value != "")
            {
                strCon = strCon + " and d.drugcode='" + SqlEscape(Hidden_DrugCode.Value) + "'";
            }

            if (DDL_Pharmacology.SelectedValue != "")
            {
                // Prefix match: class code 01 also matches 0101 and 0102.
                strCon = strCon + " and e.Pharmacology like '" + SqlEscape(DDL_Pharmacology.SelectedValue) + "%'";
            }

            if (DDL_DrugToxin.SelectedValue != "")
            {
                strCon = strCon + " and e.Toxin='" + SqlEscape(DDL_DrugToxin.SelectedValue) + "'";
            }

            if (DDL_DrugForm.SelectedValue != "")
            {
                strCon = strCon + " and e.DrugForm='" + SqlEscape(DDL_DrugForm.SelectedValue) + "'";
            }

            if (DDL_Essentialflag.SelectedValue != "")
            {
                // Missing flags count as 0 before the string comparison with the selected value.
                strCon = strCon + " and isnull(drug_Info.Essentialflag,0)='" + SqlEscape(DDL_Essentialflag.SelectedValue) + "'";
            }

            if (Txt_StatTopNum.Text != "")
            {
                statTopNum = Txt_StatTopNum.Text;
            }

            // The checks are independent, so if several items were selected the last one would
            // win; item 3 blanks statItem.
            if (Rbl_StatItem.Items[0].Selected)
            {
                statItem = "orderDoctor";
            }
            if (Rbl_StatItem.Items[1].Selected)
            {
                statItem = "orderDept";
            }
            if (Rbl_StatItem.Items[2].Selected)
            {
                statItem = "FeeType";
            }
            if (Rbl_StatItem.Items[3].Selected)
            {
                statItem = "";
            }
            Hidden_statItem.Value = statItem;

            // With neither order option selected, strOrder stays blank.
            if (Rbl_StatOrder.Items[0].Selected)
            {
                strOrder = "amount";
            }
            else if (Rbl_StatOrder.Items[1].Selected)
            {
                strOrder = "cost";
            }
        }
        #endregion
    }
}

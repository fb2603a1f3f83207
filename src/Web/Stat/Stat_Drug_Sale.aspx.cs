/*
 * Drives the drug sales statistics page. On first load it fills the filter drop-downs and the date
 * range; the statistics button then turns the chosen filters into a SQL condition string plus
 * several plain field values. Lb_Stat_Click appends one clause per chosen filter to strCon, each
 * starting with " and " and quoting its value through SqlText. It also copies the grouping choices
 * from the three radio lists into the statItem fields. ASP.NET builds a new page object for each
 * request, so strCon and the other fields start from their initial values on every postback.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using BLL.Drug;
using BLL.Stat;

namespace Web.Stat
{
    public partial class Stat_Drug_Sale : System.Web.UI.Page
    {
        /// <summary>
        /// 供过滤条件使用
        /// </summary>
        public string strCon = "";
        /// <summary>
        /// 发药日期说明：有两种选择 1-处方开立时间 2-药剂发药时间
        /// </summary>
        public string DateFlag = "1";
        /// <summary>
        /// 供统计列使用
        /// </summary>
        public string statItem1 = "";
        #region 供统计行使用

        /// <summary>
        /// 供统计行使用
        /// </summary>
        public string statItem2Text = "";
        /// <summary>
        /// 供统计行使用
        /// </summary>
        public string statItem2 = "";
        #endregion

        /// <summary>
        /// 供统计行使用
        /// </summary>
        public string statItem3 = "";


        /// <summary>
        /// 默认是等于0，表示社保病人和市合疗病人都算进去了；1表示只算社保病人；2表示只算市合疗病人
        /// </summary>
        public string Flag = "0";

        /// <summary>
        /// 供药品生产厂家使用
        /// </summary>
        public string supplyID = "";

        /// <summary>
        /// 供基药标志使用
        /// </summary>
        public string EssentialFlag = "";

        #region Page_Load
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession();

            TitleTool1.Add("药品销售统计");
            if (!IsPostBack)
            {

                BindData();
                BindEssentialFlag();
                string accountID = "";
                if (Session["AccountID"] != null)
                {

                    accountID = HttpContext.Current.Session["AccountID"].ToString().Trim();
                }

                DataTable dt = Stat_OBill.getAccess(accountID,Session["HospitalID"].ToString());
                // When getAccess returns no rows, the item whose text is 开单医生 is disabled in
                // Rbl_StatItem1. FindByText returns null if that text is missing, so the markup
                // must contain that item.
                if (dt.Rows.Count == 0)
                {
                    Rbl_StatItem1.Items.FindByText("开单医生").Enabled = false;
                }
            }
        }
        #endregion
        /// <summary>
        /// 绑定基药标志
        /// </summary>
        public void BindEssentialFlag()
        {
            DataTable dt_EssentialFlag = Drug_System.Get_EssentialFlag();
            DDL_Essentialflag.DataSource = dt_EssentialFlag;
            DDL_Essentialflag.DataTextField = "text";
            DDL_Essentialflag.DataValueField = "value";
            DDL_Essentialflag.DataBind();
            DDL_Essentialflag.Items.Insert(0, new ListItem("请选择", ""));
        }
        #region 绑定数据
        public void BindData()
        {
            string HospitalID = Session["HospitalId"].ToString();

            Hidden_OperName.Value = Session["WorkerName"].ToString();

            DDL_StockDept.DataSource = Stat_Drug.Get_StockDept(HospitalID);
            DDL_StockDept.DataTextField = "deptName";
            DDL_StockDept.DataValueField = "deptId";
            DDL_StockDept.DataBind();
            // The placeholders here have an empty value (see InsertDDL), which is exactly what
            // Lb_Stat_Click tests for when it skips a filter. The department list's placeholder
            // reads 全院.
            InsertDDL(DDL_StockDept, "全院");

            DDL_FeeType.DataSource = Stat_OBill.Get_G_S_FeeType(HospitalID);
            DDL_FeeType.DataTextField = "FeeType";
            DDL_FeeType.DataValueField = "FeeType";
            DDL_FeeType.DataBind();
            InsertDDL(DDL_FeeType, "请选择");

            DDL_Pharmacology.DataSource = Stat_Drug.Get_Pharmacology(HospitalID);
            DDL_Pharmacology.DataTextField = "className";
            DDL_Pharmacology.DataValueField = "ClassCode";
            DDL_Pharmacology.DataBind();
            InsertDDL(DDL_Pharmacology, "请选择");

            DDL_DrugToxin.DataSource = Stat_Drug.Get_DrugToxin(HospitalID);
            DDL_DrugToxin.DataTextField = "toxinName";
            DDL_DrugToxin.DataValueField = "toxincode";
            DDL_DrugToxin.DataBind();
            InsertDDL(DDL_DrugToxin, "请选择");
            
            DDL_DrugForm.DataSource = Stat_Drug.Get_DrugForm(HospitalID);
            DDL_DrugForm.DataTextField = "formNAME";
            DDL_DrugForm.DataValueField = "formcode";
            DDL_DrugForm.DataBind();
            InsertDDL(DDL_DrugForm, "请选择");


            DDL_DrugClass.DataSource = Stat_Drug.Get_DrugClass();
            DDL_DrugClass.DataTextField = "className";
            DDL_DrugClass.DataValueField = "classCode";
            DDL_DrugClass.DataBind();
            InsertDDL(DDL_DrugClass, "请选择");

            #region 特殊条件处理
            DateTime dt = DateTime.Now;

            DateTime dtStart = new DateTime(dt.Year, dt.Month, 1);
            Txt_StartDate.Text = dtStart.ToString("yyyy-MM-dd 00:00:00");
            Txt_EndDate.Text = dt.ToString("yyyy-MM-dd 23:59:59");
            // The reader lists outer-code display settings for pat_Master_Info.OuterCode1. The
            // loop keeps the last row's OcFieldDisplay, and with no rows it stays empty.
            System.Data.Common.DbDataReader dr = Stat_Drug.Get_G_B_OuterCode(HospitalID, "pat_Master_Info", "OuterCode1");
            string ocFieldDisplay = "";
            if (dr.HasRows)
            {
                while (dr.Read())
                {
                    ocFieldDisplay = dr["OcFieldDisplay"].ToString();
                    string ocFieldValue = dr["OcFieldValue"].ToString();
                }
            }
            // When a display name exists, one item with value 1 is placed at the top of both the
            // second and the third grouping lists.
            if (ocFieldDisplay != "")
            {
                ListItem item1 = new ListItem(ocFieldDisplay, "1");
                Rbl_StatItem2.Items.Insert(0, item1);
                Rbl_StatItem3.Items.Insert(0, item1);
            }
            // Items[0] is the inserted item when there was one, otherwise the first item from the
            // markup; the list must hold at least one item or this index throws.
            Rbl_StatItem2.Items[0].Selected = true;
            dr.Close();
            #endregion
        }

        protected void InsertDDL(DropDownList ddl, string text)
        {
            ddl.Items.Insert(0, new ListItem(text, ""));
        }
        #endregion

        #region 统计
        /// <summary>
        /// Each filter adds a clause only when its control has a value, and the z. and e. prefixes
        /// must be aliases in whatever query uses strCon. For example, department 0101 plus fee
        /// type X gives " and z.stockDept='0101' and z.FeeType='X'".
        /// </summary>
        protected void Lb_Stat_Click(object sender, EventArgs e)
        {
            #region 过滤条件
            //科室
            if (DDL_StockDept.SelectedValue != "")
            {
                strCon += " and z.stockDept='" + SqlText(DDL_StockDept.SelectedValue) + "'";
            }

            //开方日期/发药日期
            if (rbn_RecipeDate.Checked)
            {

                // The radio choice decides which column the range applies to: RecipeDate here, or
                // DispenseDate below with DateFlag set to 2. The start bound is inclusive and the
                // end bound exclusive, and an empty box drops its bound. If neither radio is
                // checked, no date clause is added and DateFlag stays 1.
                if (Txt_StartDate.Text != "")
                    strCon += " and z.RecipeDate>='" + SqlText(Txt_StartDate.Text) + "'";
                if (Txt_EndDate.Text != "")
                    strCon += " and z.RecipeDate<'" + SqlText(Txt_EndDate.Text) + "'";

            }
            else if (rbn_DispenseDate.Checked)
            {
                DateFlag = "2";
                if (Txt_StartDate.Text != "")
                    strCon += " and z.DispenseDate>='" + SqlText(Txt_StartDate.Text) + "'";
                if (Txt_EndDate.Text != "")
                    strCon += " and z.DispenseDate<'" + SqlText(Txt_EndDate.Text) + "'";
            }

            // The clause needs both the text box and its hidden code, so typed text without a
            // chosen code adds nothing. The manufacturer and drug code filters below follow the
            // same rule.
            if (Txt_OrderDept.Text != "" && Hidden_OrderDept.Value != "")
            {
                strCon += " and z.orderDept='" + SqlText(Hidden_OrderDept.Value) + "'";
            }
            if (DDL_FeeType.SelectedValue != "")
            {
                strCon += " and z.FeeType='" + SqlText(DDL_FeeType.SelectedValue) + "'";
            }

            // Cbx_Type must hold at least two items. Both checked, or neither checked, leaves Flag
            // at 0; only the first checked gives 1, and only the second gives 2.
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
            if (Txt_Manufacturer.Text != "" && Hidden_Manufacturer.Value != "")
            {
                supplyID = Hidden_Manufacturer.Value;
            }

            //分类统计
            EssentialFlag = DDL_Essentialflag.SelectedValue;


            if (Txt_DrugCode.Text != "" && Hidden_DrugCode.Value != "")
            {
                strCon += " and z.drugcode='" + SqlText(Hidden_DrugCode.Value) + "'";
            }

            // The pharmacology code is matched as a prefix, so choosing 01 keeps drugs whose
            // Pharmacology is 01, 0101 or 0102 alike.
            if (DDL_Pharmacology.SelectedValue != "")
            {
                strCon += " and e.Pharmacology like '" + SqlText(DDL_Pharmacology.SelectedValue) + "%'";
            }

            if (DDL_DrugToxin.SelectedValue != "")
            {
                strCon += " and e.Toxin='" + SqlText(DDL_DrugToxin.SelectedValue) + "'";
            }

            if (DDL_DrugForm.SelectedValue != "")
            {
                strCon += " and e.DrugForm='" + SqlText(DDL_DrugForm.SelectedValue) + "'";
            }
            if (DDL_DrugClass.SelectedValue != "")
            {
                strCon += " and e.drugFlag='" + SqlText(DDL_DrugClass.SelectedValue) + "'";
            }
            #endregion

            #region 统计条件
            // statItem2Text comes from the first item of Rbl_StatItem2 whatever is selected. After
            // BindData, that is the outer-code display name whenever one was inserted.
            statItem1 = Rbl_StatItem1.SelectedValue;
            statItem2Text = Rbl_StatItem2.Items[0].Text;
            statItem2 = Rbl_StatItem2.SelectedValue;
            statItem3 = Rbl_StatItem3.SelectedValue;
            #endregion
        }
        #endregion

        /// <summary>
        /// Null becomes an empty string and each single quote is doubled, the same quoting used on
        /// the other statistics pages.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}

/*
 * Builds a drug statistics query page: on first load it fills the date range and the hidden
 * hospital and subsystem fields, then the department, saved-item and drug-filter drop-downs from
 * BLL lookups. The hidden fields are written before the bind calls because some of those calls
 * read them. AjaxPro-registered methods let client script read, insert, update and delete saved
 * statistic items, and each of them first checks the given hospital ID against the session. The
 * ConfigFlag and SItemID query values are copied into a hidden field and a public field for the
 * markup.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using AjaxPro;
using log4net;

namespace Web.Stat
{
    public class Stat_Drug_Balance : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected DropDownList DDL_Essentialflag;
        protected ScriptManager ScriptManager1;
        protected Web.UserCtrl.TitleTool TitleTool1;
        protected DropDownList DDL_SItemID;
        protected TextBox TB_STitle;
        protected TextBox TB_StartDate;
        protected TextBox TB_StopDate;
        protected DropDownList DDL_StockDept;
        protected DropDownList DDL_Conditions_DrugFlag;
        protected TextBox TB_Conditions_DrugName;
        protected HiddenField H_DrugCode;
        protected AjaxControlToolkit.AutoCompleteExtender ACT_DrugName;
        protected DropDownList DDL_Conditions_Pharmacology;
        protected DropDownList DDL_Conditions_Toxin;
        protected DropDownList DDL_Conditions_DrugForm;
        protected DropDownList DDL_Conditions_Manufacturer;
        protected DropDownList DDL_Conditions_NewDrugFlag;
        protected DropDownList DDL_Conditions_SkinTestFlag;
        protected TextBox TB_SItemID;
        protected HiddenField Hidden_HospitalID;
        protected HiddenField Hidden_SubSysId;
        protected HiddenField Hidden_SStatID;
        protected HiddenField HidConfigFlag;

        /// <summary>
        /// Overwritten on every load by the ConfigFlag query value, so it becomes null when that
        /// parameter is absent, while HidConfigFlag then keeps "1".
        /// </summary>
        public string ConfigFlag = "1";
        /// <summary>
        /// Stays empty unless the SItemID query parameter is present.
        /// </summary>
        public string SItemID="";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registration runs on every request, including postbacks, so the AjaxMethod members
            // below stay callable from client script.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Drug_Balance));
            HisControl.HisLogin.ChkSession("");
            HidConfigFlag.Value = "1";
            ConfigFlag = Request.QueryString["ConfigFlag"];
            if (ConfigFlag != null)
            {
                HidConfigFlag.Value = ConfigFlag.ToString();
            }
            if (Request.QueryString["SItemID"] != null)
            {
                SItemID = Request.QueryString["SItemID"].ToString();
            }
            string strHospitalID = "";
            // HospitalID must be in session; a missing value throws here.
            strHospitalID = Session["HospitalID"].ToString();
            if (!IsPostBack)
            {
                TitleTool1.Add("药品结转统计", "");
                //初始化日期文本框
                DateTime time = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                // Start is day 1 of the current month at 00:00:00; for example, any day in a month
                // gives that month's first day at midnight.
                TB_StartDate.Text = time.ToString("yyyy-MM-dd HH:mm:ss");
                // The time part is written as literal characters, so the stop value is always
                // today at 23:59:59 and the range covers the whole current day.
                TB_StopDate.Text = DateTime.Now.ToString("yyyy-MM-dd 23:59:59");
                // Must come before BindStockDept, which reads Hidden_HospitalID.Value rather than
                // its own parameter.
                Hidden_HospitalID.Value = strHospitalID;
                Hidden_SubSysId.Value = "DRUG";
                Hidden_SStatID.Value = "药品结转";
                //科室
                BindStockDept(strHospitalID);
                // Uses the subsystem and statistic values just stored in the hidden fields.
                BindSItemID(Hidden_SubSysId.Value, Hidden_SStatID.Value, strHospitalID);
                BindDrugClass();
                BindPharmacology(strHospitalID);
                BindToxin(strHospitalID);
                BindDrugForm(strHospitalID);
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
            // The prompt item is inserted after DataBind because DataBind replaces the list's
            // items; its empty value stands for no filter.
            DDL_Essentialflag.Items.Insert(0, new ListItem("请选择", ""));
        }
        /// <summary>
        /// 绑定科室
        /// </summary>
        private void BindStockDept(string strHospitalID)
        {
            string sFlag = "";

            // When the Flag query parameter is present, the department list depends on the user's
            // rights for that flag; without it, every department is listed.
            if (Request.QueryString["Flag"] != null)
            {
                sFlag = Request.QueryString["Flag"].ToString();
                BLL.Admin.UserPower bllUserPower = new BLL.Admin.UserPower();
                string accountID = "";
                if (Session["AccountID"]!=null )
                {
                    accountID=Session["AccountID"].ToString().Trim();
                }

                // An absent AccountID is passed as an empty string, not null.
                string strRights = bllUserPower.getSysRights(accountID, sFlag, strHospitalID);
                // The rights text is searched for a comma-wrapped entry, so only a whole entry
                // between commas matches.
                if (strRights.IndexOf(",科室统计,") >= 0) 
                {
                    DataTable dt = BLL.Stat.Stat_Drug.Get_StockDept(Hidden_HospitalID.Value);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // Inserting at Items.Count appends, so departments keep the row order
                            // of the table.
                            DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(dt.Rows[i]["deptname"].ToString(), dt.Rows[i]["deptid"].ToString()));
                        }
                        // The empty-valued prompt goes last here, after the departments, and is
                        // added only when at least one row came back.
                        DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem("请选择", ""));
                    }
                }
                else
                {
                    // Without the right, only the session's own department is offered; DeptName
                    // and DeptID must both be in session.
                    DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(Session["DeptName"].ToString(), Session["DeptID"].ToString()));
                }

            }
            else 
            {
                // On this path no prompt item is added, so the first department is preselected.
                DataTable dt = BLL.Stat.Stat_Drug.Get_StockDept(Hidden_HospitalID.Value);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(dt.Rows[i]["deptname"].ToString(), dt.Rows[i]["deptid"].ToString()));
                    }
                }
            }


        }
        /// <summary>
        /// 绑定剂型
        /// </summary>
        private void BindDrugForm(string strHospitalID)
        {
            // A null or empty table leaves the list unchanged; otherwise each row appends formname
            // as text and formcode as value.
            DataTable dt = BLL.Stat.Stat_Drug.Get_DrugForm(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_DrugForm.Items.Insert(DDL_Conditions_DrugForm.Items.Count, new ListItem(dt.Rows[i]["formname"].ToString(), dt.Rows[i]["formcode"].ToString()));
                }
            }
        }
        /// <summary>
        /// 绑定毒性
        /// </summary>
        private void BindToxin(string strHospitalID)
        {
            // Appends toxinname and toxincode pairs in row order; nothing is added for a null or
            // empty table.
            DataTable dt = BLL.Stat.Stat_Drug.Get_DrugToxin(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_Toxin.Items.Insert(DDL_Conditions_Toxin.Items.Count, new ListItem(dt.Rows[i]["toxinname"].ToString(), dt.Rows[i]["toxincode"].ToString()));
                }

            }

        }
        /// <summary>
        /// 绑定药理
        /// </summary>
        private void BindPharmacology(string strHospitalID)
        {
            // Appends classname and classcode pairs in row order; nothing is added for a null or
            // empty table.
            DataTable dt = BLL.Stat.Stat_Drug.Get_Pharmacology(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_Pharmacology.Items.Insert(DDL_Conditions_Pharmacology.Items.Count, new ListItem(dt.Rows[i]["classname"].ToString(), dt.Rows[i]["classcode"].ToString()));
                }
            }
        }
        /// <summary>
        /// 绑定药品大类
        /// </summary>
        private void BindDrugClass()
        {
            // This lookup takes no hospital ID, so the drug classes are the same for every
            // hospital.
            DataTable dt = BLL.Stat.Stat_Drug.Get_DrugClass();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_DrugFlag.Items.Insert(DDL_Conditions_DrugFlag.Items.Count, new ListItem(dt.Rows[i]["ClassName"].ToString(), dt.Rows[i]["ClassCode"].ToString()));
                }
            }

        }
        /// <summary>
        /// 绑定生产厂家
        /// </summary>
        private void BindManufacturer(string strHospitalID)
        {
            DataTable dt = BLL.Stat.Stat_Drug.Get_Manufacturer(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                }
            }

        }
        /// <summary>
        /// 绑定已存在的统计项名称
        /// </summary>
        private void BindSItemID(string strSubSysId, string strSStatID, string strHospitalID)
        {

            // Each saved item's SItemID is used as both the text and the value of its list entry.
            DataTable dt = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(strSubSysId, strSStatID, strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_SItemID.Items.Insert(DDL_SItemID.Items.Count, new ListItem(dt.Rows[i]["SItemID"].ToString(), dt.Rows[i]["SItemID"].ToString()));
                }
            }

        }



        #region 公用方法, 通用方法 (特别是与 统计项管理页面 相关的)

        /// <summary>
        /// 删除统计项
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // When the session check fails, it returns false without touching stored items.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, strHospitalID);
        }
        /// <summary>
        /// 插入统计项
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string strSubSysID
                                , string strSStatID
                                , string strSItemID
                                , string strSTitle
                                , string strSelect
                                , string strWhere
                                , string strGroup
                                , string strStatItem
                                , string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            // The caller's select text is followed directly by this fixed aggregate list, so a
            // non-empty strSelect needs its own trailing separator; each alias is wrapped in
            // pipes.
            strSelect += @" count(*) |结账次数|,sum(InvoiceNum) |发票张数|,sum(RefundNum) |退费发票张数|,
                              sum(RefundFee) |退费金额|,sum(NoInvoiceNum) |未打发票张数|,sum(NoInvoiceCost) |未打票费用|,
                        sum(NoInvoiceFee) |未打票收入|,sum(Cost) |总费用|,sum(Fee) |总收入|,sum(PrnInvoiceNum) |补打发票张数|,
                        sum(PrnInvoiceFee) |补打票收入| ";
            // The source table is fixed, whatever subsystem or statistic is passed.
            string strFrom = "oDoct_Consultation";
            // Hashtable keys are case-sensitive by default, so these exact spellings, including
            // swhere and SOrder, must match what the BLL insert reads.
            Hashtable hsSql = new Hashtable();
            hsSql.Add("subSysId", strSubSysID);
            hsSql.Add("sStatID", strSStatID);
            hsSql.Add("sItemID", strSItemID);
            hsSql.Add("sTitle", strSTitle);
            hsSql.Add("sSelect", strSelect);
            hsSql.Add("sFrom", strFrom);
            hsSql.Add("swhere", strWhere);
            hsSql.Add("sGroup", strGroup);
            // The statistic item list is stored as the order setting of the saved item.
            hsSql.Add("SOrder", strStatItem);
            hsSql.Add("hospitalID", strHospitalID);
            return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(hsSql);
        }
        /// <summary>
        /// 修改统计项
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string strSubSysID
                            , string strSStatID
                            , string strSItemID
                            , string strSTitle
                            , string strSelect
                            , string strWhere
                            , string strStatItem
                            , string strGroup
                             , string strHospitalID)
        {
            // Note the parameter order: strStatItem comes before strGroup here, unlike in
            // Insert_G_S_Stat_User, so callers must pass them in this order.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            Hashtable hsUpdateOb = new Hashtable();
            hsUpdateOb.Add("sTitle", strSTitle);
            hsUpdateOb.Add("sSelect", strSelect);
            hsUpdateOb.Add("sWhere", strWhere);
            hsUpdateOb.Add("sgroup", strGroup);
            hsUpdateOb.Add("Sorder", strStatItem);
            // The four key columns that select the row are built as quoted literals with embedded
            // quotes doubled by EscapeSqlLiteral.
            string[] wheres = new string[]{
													"subSysId='" + EscapeSqlLiteral(strSubSysID) + "'",
													"sStatID='" + EscapeSqlLiteral(strSStatID) + "'",
													"sItemID='" + EscapeSqlLiteral(strSItemID) + "'",
                                                    "hospitalID='" + EscapeSqlLiteral(strHospitalID) + "'"
												};
            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(hsUpdateOb, wheres);
        }
        /// <summary>
        /// Doubles every single quote so a value stays inside its quotes; for example, a'b becomes
        /// a''b. A null stays null, and concatenating it gives empty quotes, e.g. subSysId=''.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// 返回DataTable包含统计项
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // Returns null on a failed session check, so client script must handle a null table as
            // well as an empty one.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return null;
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);
        }
        /// <summary>
        /// 绑定已存在的统计项名称
        /// </summary>
        [AjaxPro.AjaxMethod]
        public void BindItemID(string strSubSysId, string strStatID, string strHospitalID)
        {
            // The list is cleared first so repeated calls don't stack duplicate entries; the rows
            // come from the Stat_Drug lookup rather than the Stat_OBill lookup used by
            // BindSItemID.
            DDL_SItemID.Items.Clear();
            DataTable dt = BLL.Stat.Stat_Drug.Get_SItemIDFrom_G_S_Stat_User(strSubSysId, strStatID, strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_SItemID.Items.Insert(DDL_SItemID.Items.Count, new ListItem(dt.Rows[i]["SItemID"].ToString(), dt.Rows[i]["SItemID"].ToString()));
                }
            }
        }

        #endregion


    }
}

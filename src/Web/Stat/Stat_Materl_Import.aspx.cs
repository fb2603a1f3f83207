/*
 * Drives a query page for material import statistics. On first load it sets the page title from
 * the Flag query value, sets the default date range from the start of the current month to now,
 * and stores the hospital, subsystem and statistic IDs in hidden fields. It then fills the filter
 * drop-down lists from BLL.Stat lookups. AjaxPro methods let page script read, insert, update and
 * delete saved stat item rows keyed by subsystem, statistic, item and hospital. Each of these
 * methods first calls HisControl.HisLogin.IsSessionHospital on the supplied hospital and returns
 * false or null when that call fails.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Net.Mail;
using AjaxPro;
using BLL.Stat;

using System.Linq;

namespace Web.Stat
{
    public class Stat_Materl_Import : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected Web.UserCtrl.TitleTool TitleTool1;
        protected DropDownList DDL_SItemID;
        protected TextBox TB_STitle;
        protected RadioButton RB_Conditions_PurchaseDate;
        protected RadioButton RB_Conditions_ApplyDate;
        protected RadioButton RB_Conditions_CheckDate;
        protected RadioButton RB_Conditions_ImportDate;
        protected RadioButton RB_Conditions_CancelDate;
        protected TextBox TB_StartDate;
        protected TextBox TB_StopDate;
        protected DropDownList DDL_StockDept;
        protected DropDownList DDL_Conditions_ImportClass;
        protected DropDownList DDL_Conditions_Manufacturer;
        /// <summary>
        /// Each autocomplete filter below has three parts: a visible text box, a hidden field for
        /// the chosen ID or code, and an AutoCompleteExtender. This class declares these controls
        /// but never reads or writes them.
        /// </summary>
        protected TextBox TB_Conditions_SupplyDept;
        protected HiddenField H_SupplyID;
        protected AjaxControlToolkit.AutoCompleteExtender ACT_SupplyDept;
        protected TextBox TB_Conditions_SupplyStaff;
        protected HiddenField H_SupplyStaffID;
        protected AjaxControlToolkit.AutoCompleteExtender ACT_SupplyStaff;
        protected TextBox TB_Conditions_ApplyOper;
        protected HiddenField H_ApplyOperID;
        protected AjaxControlToolkit.AutoCompleteExtender ACT_ApplyOper;
        protected TextBox TB_Conditions_CheckOper;
        protected HiddenField H_CheckOperID;
        protected AjaxControlToolkit.AutoCompleteExtender ACT_CheckOper;
        protected TextBox TB_Conditions_ImportOper;
        protected HiddenField H_ImportOperID;
        protected AjaxControlToolkit.AutoCompleteExtender ACT_ImportOper;
        protected TextBox TB_Conditions_Purchaser;
        protected HiddenField H_PurchaserID;
        protected AjaxControlToolkit.AutoCompleteExtender ACT_Purchaser;
        protected DropDownList DDL_Conditions_DrugFlag;
        protected TextBox TB_Conditions_DrugName;
        protected HiddenField H_DrugCode;
        protected AjaxControlToolkit.AutoCompleteExtender ACT_DrugName;
        protected DropDownList DDL_Conditions_StoreHouse;
        protected DropDownList DDL_Conditions_ConfirmationFlag;
        protected TextBox TB_SItemID;
        /// <summary>
        /// These three hidden fields are set only on first load and keep their values across
        /// postbacks. BindStockDept reads the hospital ID from Hidden_HospitalID rather than from
        /// its own parameter.
        /// </summary>
        protected HiddenField Hidden_HospitalID;
        protected HiddenField Hidden_SubSysId;
        protected HiddenField Hidden_SStatID;
        /// <summary>
        /// Receives the raw Flag query value when one is present.
        /// </summary>
        protected TextBox h_flag111;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The session check runs on every request, postbacks included, before anything below
            // reads Session.
            HisControl.HisLogin.ChkSession("");
            // The type is registered on every request so that AjaxPro exposes the [AjaxMethod]
            // members of this page to client script.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Materl_Import));

            string strHospitalID = "";
            strHospitalID = Session["HospitalID"].ToString();

            // Lists are bound only on the first request, so their items are not appended again on
            // each postback.
            if (!IsPostBack)
            {
                if (Request.QueryString["Flag"] != null)
                {
                    string flag = "";
                    flag = Request.QueryString["Flag"].ToString();

                    // Only the exact value "INSTRM2" selects the return-to-factory title and any
                    // other Flag gets the plain title. Without a Flag, no title is added.
                    if (flag == "INSTRM2")
                    { TitleTool1.Add("物资入库统计【返厂】", ""); }
                    else
                    { TitleTool1.Add("物资入库统计", ""); }
                    h_flag111.Text = flag;
                }

                // The start is day 1 of the current month at midnight. For example, at 14:05:30 on
                // day 17, the start is day 1 at 00:00:00 and the stop is day 17 at 14:05:30, shown
                // on a 24-hour clock.
                TB_StartDate.Text = new DateTime(DateTime.Now.Year, System.DateTime.Now.Month, 1).ToString("yyyy-MM-dd HH:mm:ss");
                TB_StopDate.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                Hidden_HospitalID.Value = strHospitalID;
                Hidden_SubSysId.Value = "Materl";
                Hidden_SStatID.Value = "物资入库";

                // The hidden fields must be filled before this call, because BindStockDept reads
                // Hidden_HospitalID.Value.
                BindStockDept(strHospitalID);
                BindSItemID(Hidden_SubSysId.Value, Hidden_SStatID.Value, strHospitalID);
                BindImportClass(strHospitalID);
                BindManufacturer(strHospitalID);
                BindDrugClass();
                BindStoreHouse(strHospitalID);
            }
        }
        #region 绑定数据
        /// <summary>
        /// Fills the department list based on rights. When a Flag is given, it fetches the
        /// account's rights for that Flag and lists every department if the rights include the
        /// department statistics entry or QueryFlag allows it. Otherwise it offers only the
        /// session's own department. When there is no Flag, it lists every department without any
        /// rights check.
        /// </summary>
        private void BindStockDept(string strHospitalID) //绑定入库部门
        {
            string strFlag = "";
            if (Request.QueryString["Flag"] != null)
            {
                strFlag = Request.QueryString["Flag"].ToString();
                BLL.Admin.UserPower userpower = new BLL.Admin.UserPower();
                string strAccountID = "";
                // A missing AccountID leaves an empty string, which is still passed on to
                // getSysRights and QueryFlag.
                if (Session["AccountID"] != null)
                {
                    strAccountID = Session["AccountID"].ToString().Trim();
                }
                string str = userpower.getSysRights(strAccountID, strFlag, strHospitalID);
                // The search text carries a leading and a trailing comma, so it matches only a
                // whole comma-delimited entry in the rights string and not part of a longer name.
                if (str.IndexOf(",科室统计,") >= 0 || BLL.Stat.Stat_Materl.QueryFlag(strAccountID, strHospitalID))
                {
                    DataTable tbStockDept = BLL.Stat.Stat_Materl.Get_StockDept(Hidden_HospitalID.Value);
                    if (tbStockDept.Rows.Count > 0)
                    {
                        for (int i = 0; i < tbStockDept.Rows.Count; i++)
                        {
                            // Inserting at Items.Count appends the item, so any items already in
                            // the list stay first. Each item shows deptname and submits deptid.
                            DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(tbStockDept.Rows[i]["deptname"].ToString(), tbStockDept.Rows[i]["deptid"].ToString()));
                        }
                    }
                }
                else
                {
                    // Users without department rights see a single entry built from the DeptName
                    // and DeptID values stored in the session.
                    DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(Session["DeptName"].ToString(), Session["DeptID"].ToString()));
                }
            }
            else
            {
                DataTable tbStockDept = BLL.Stat.Stat_Materl.Get_StockDept(Hidden_HospitalID.Value);
                if (tbStockDept != null && tbStockDept.Rows.Count > 0)
                {
                    for (int i = 0; i < tbStockDept.Rows.Count; i++)
                    {
                        DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(tbStockDept.Rows[i]["deptname"].ToString(), tbStockDept.Rows[i]["deptid"].ToString()));
                    }
                }
            }


        }
        /// <summary>
        /// Both the text and the value of each item are the StoreHouse column, so the filter
        /// submits the storehouse name itself.
        /// </summary>
        private void BindStoreHouse(string strHospitalID) //绑定库房
        {
            DataTable tbStoreHouse = BLL.Stat.Stat_Materl.Get_StoreHouse(strHospitalID);
            if (tbStoreHouse != null && tbStoreHouse.Rows.Count > 0)
            {
                for (int i = 0; i < tbStoreHouse.Rows.Count; i++)
                {
                    DDL_Conditions_StoreHouse.Items.Insert(DDL_Conditions_StoreHouse.Items.Count, new ListItem(tbStoreHouse.Rows[i]["StoreHouse"].ToString(), tbStoreHouse.Rows[i]["StoreHouse"].ToString()));
                }
            }
        }
        /// <summary>
        /// Each drug subject item shows ClassName and submits ClassCode. The lookup takes no
        /// hospital argument.
        /// </summary>
        private void BindDrugClass() //绑定药剂科目
        {
            DataTable tbClassDict = BLL.Stat.Stat_Materl.Get_DrugClass();
            if (tbClassDict != null && tbClassDict.Rows.Count > 0)
            {
                for (int i = 0; i < tbClassDict.Rows.Count; i++)
                {
                    DDL_Conditions_DrugFlag.Items.Insert(DDL_Conditions_DrugFlag.Items.Count, new ListItem(tbClassDict.Rows[i]["ClassName"].ToString(), tbClassDict.Rows[i]["ClassCode"].ToString()));
                }
            }
        }
        /// <summary>
        /// Each manufacturer item shows ManufacturerName and submits ManufacturerID.
        /// </summary>
        private void BindManufacturer(string strHospitalID) //绑定厂家
        {
            DataTable tbManufacturer = BLL.Stat.Stat_Materl.Get_Manufacturer(strHospitalID);
            if (tbManufacturer != null && tbManufacturer.Rows.Count > 0)
            {
                for (int i = 0; i < tbManufacturer.Rows.Count; i++)
                {
                    DDL_Conditions_Manufacturer.Items.Insert(DDL_Conditions_Manufacturer.Items.Count, new ListItem(tbManufacturer.Rows[i]["ManufacturerName"].ToString(), tbManufacturer.Rows[i]["ManufacturerID"].ToString()));
                }
            }
        }
        /// <summary>
        /// Both the text and the value of each item are the ImportClass column, so the filter
        /// submits the import class name.
        /// </summary>
        private void BindImportClass(string strHospitalID) //绑定入库类型
        {
            DataTable tbImportClass = BLL.Stat.Stat_Materl.Get_ImportClass(strHospitalID);
            if (tbImportClass != null && tbImportClass.Rows.Count > 0)
            {
                for (int i = 0; i < tbImportClass.Rows.Count; i++)
                {
                    DDL_Conditions_ImportClass.Items.Insert(DDL_Conditions_ImportClass.Items.Count, new ListItem(tbImportClass.Rows[i]["ImportClass"].ToString(), tbImportClass.Rows[i]["ImportClass"].ToString()));
                }
            }
        }
        /// <summary>
        /// Lists the saved item IDs for this subsystem, statistic and hospital, using each ID as
        /// both text and value. Insert_G_S_Stat_User below creates rows of the same kind.
        /// </summary>
        private void BindSItemID(string strSubSysId, string strSStatID, string strHospitalID)//绑定栏位
        {
            DataTable tbSItem = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(strSubSysId, strSStatID, strHospitalID);
            if (tbSItem != null && tbSItem.Rows.Count > 0)
            {
                for (int i = 0; i < tbSItem.Rows.Count; i++)
                {
                    DDL_SItemID.Items.Insert(DDL_SItemID.Items.Count, new ListItem(tbSItem.Rows[i]["SItemID"].ToString(), tbSItem.Rows[i]["SItemID"].ToString()));
                }
            }
        }
        #endregion

        #region AJAX

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="strSubSysId"></param>
        /// <param name="strStatID"></param>
        /// <param name="strItemID"></param>
        /// <param name="strHospitalID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // When the hospital check fails, this returns false without calling BLL. The caller
            // therefore gets the same result as from a delete that failed.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, strHospitalID);
        }

        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="strSubSysID"></param>
        /// <param name="strSStatID"></param>
        /// <param name="strSItemID"></param>
        /// <param name="strSTitle"></param>
        /// <param name="strSelect"></param>
        /// <param name="strWhere"></param>
        /// <param name="strGroup"></param>
        /// <param name="strStatItem"></param>
        /// <param name="strHospitalID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strGroup, string strStatItem, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            strSelect = "";

            // These keys name the fields passed to BLL. The strStatItem argument is stored under
            // "SOrder", and no select value is added to the table.
            Hashtable ht1 = new Hashtable();
            ht1.Add("subSysId", strSubSysID);
            ht1.Add("sStatID", strSStatID);
            ht1.Add("sItemID", strSItemID);
            ht1.Add("sTitle", strSTitle);
            ht1.Add("swhere", strWhere);
            ht1.Add("sGroup", strGroup);
            ht1.Add("SOrder", strStatItem);
            ht1.Add("hospitalID", strHospitalID);

            return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(ht1);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="strSubSysID"></param>
        /// <param name="strSStatID"></param>
        /// <param name="strSItemID"></param>
        /// <param name="strSTitle"></param>
        /// <param name="strSelect"></param>
        /// <param name="strWhere"></param>
        /// <param name="strStatItem"></param>
        /// <param name="strGroup"></param>
        /// <param name="strHospitalID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strStatItem, string strGroup, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            // Only these five fields go into the update values. The four identifying values are
            // sent separately in the where array below.
            Hashtable ht1 = new Hashtable();
            ht1.Add("sTitle", strSTitle);
            ht1.Add("sSelect", strSelect);
            ht1.Add("sWhere", strWhere);
            ht1.Add("sgroup", strGroup);
            ht1.Add("Sorder", strStatItem);

            // Each condition is a literal SQL fragment with the value in single quotes. For
            // example, the subsystem ab'c becomes subSysId='ab''c'.
            string[] strWherHt ={ "subSysId='" + EscapeSql(strSubSysID) + "'", "sStatID='" + EscapeSql(strSStatID) + "'", "sItemID='" + EscapeSql(strSItemID) + "'", "hospitalID='" + EscapeSql(strHospitalID) + "'" };

            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(ht1, strWherHt);
        }

        /// <summary>
        /// Doubles every single quote so that a value cannot end its quoted literal early. A null
        /// input comes back as null, and concatenating null gives an empty string, so the condition
        /// becomes subSysId=''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="strSubSysId"></param>
        /// <param name="strStatID"></param>
        /// <param name="strItemID"></param>
        /// <param name="strHospitalID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // Returns null when the hospital check fails. The BLL call takes the hospital ID
            // first, which is a different argument order from this method's own parameters.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return null;
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);
        }
        #endregion
    }
}

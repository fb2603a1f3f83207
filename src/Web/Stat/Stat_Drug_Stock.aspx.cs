/*
 * Builds the drug stock statistic page: filter drop-downs plus AjaxPro calls that read, add,
 * change and delete saved statistic definitions. Page_Load reads ConfigFlag and SItemID from the
 * query string on every request. On first load it stores the hospital, subsystem and statistic ids
 * in hidden fields and fills each condition list. The definitions are keyed by subsystem id,
 * statistic id, item id and hospital id. The Get, Insert and Update calls reject a hospital id
 * other than the session's. Delete ignores the hospital id it is given and uses the session's.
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
using AjaxPro;
using BLL.Stat;
using YYControls;

namespace Web.Stat
{
    public partial class Stat_Drug_Stock : System.Web.UI.Page
    {
        /// <summary>
        /// Default "1", but Page_Load overwrites it with the query value, which is null when the
        /// parameter is absent; HidConfigFlag then keeps "1".
        /// </summary>
        public string ConfigFlag="1";//统计配置标识 0按项目 1按类别
        public string SItemID = "";//项目名称

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Web.Stat.Stat_Drug_Stock));
            HisControl.HisLogin.ChkSession("");
            // Set on every request, so the query string decides the flag each time and "1" is used
            // when it is absent.
            HidConfigFlag.Value = "1";//默认按类别
            ConfigFlag = Request.QueryString["ConfigFlag"];
            if (ConfigFlag != null)
            {
                HidConfigFlag.Value = ConfigFlag.ToString();
            }
            if (Request.QueryString["SItemID"] != null)
            {
                SItemID = Request.QueryString["SItemID"].ToString();
            }
            // The hospital id comes from the session, not from the client, so every list below is
            // limited to that hospital.
            string HospitalID = Session["HospitalID"].ToString();
            if (!IsPostBack)
            {
                TitleTool1.Add("药品库存统计", "");
                DateTime dtNow = System.DateTime.Now;
                DateTime dtStart = new DateTime(dtNow.Year, DateTime.Now.Month, 1);
                // Must run before BindStockDept, which reads Hidden_HospitalID.Value rather than
                // its parameter.
                Hidden_HospitalID.Value = HospitalID;      
                Hidden_SubSysId.Value = "DRUG";
                Hidden_SStatID.Value = "药品库存";
                BindStockDept(HospitalID);
                // Uses the hidden fields set just above, so the item list uses the same subsystem
                // and statistic ids the page keeps.
                BindSItemID(Hidden_SubSysId.Value, Hidden_SStatID.Value, HospitalID);
                BindDrugClass();
                BindPharmacology(HospitalID);
                BindToxin(HospitalID);
                BindDrugForm(HospitalID);
                BindStoreHouse(HospitalID);
                BindEssentialFlag();
            }


        }


        #region  绑定下拉框
        /// <summary>
        /// 用药标志
        /// </summary>
        public void BindEssentialFlag()
        {
            DataTable dtEssentialflag = new DataTable();
            dtEssentialflag = BLL.Drug.Drug_System.Get_EssentialFlag();//绑定数据
            DDL_Essentialflag.DataSource = dtEssentialflag;
            DDL_Essentialflag.DataTextField ="text";
            DDL_Essentialflag.DataValueField ="value";
            DDL_Essentialflag.DataBind();
            // The placeholder is inserted after DataBind so binding does not remove it, and its
            // empty value is the default.
            DDL_Essentialflag.Items.Insert(0, new ListItem("请选择", ""));
        }
        //绑定库存科室
        private void BindStockDept(string strHospitalID)
        {
            // The Flag query value is used as the subsystem id for the rights lookup. Without
            // Flag, the else branch lists every department with no rights check.
            string StockDept = "";
            if (Request.QueryString["Flag"] != null)
            {
                StockDept = Request.QueryString["Flag"].ToString();
                BLL.Admin.UserPower UserPower = new BLL.Admin.UserPower();
                string AccountID = "";
                if (Session["AccountID"] != null)
                {
                    AccountID = Session["AccountID"].ToString().Trim();
                }
                string strActionid = UserPower.getSysRights(AccountID, StockDept, strHospitalID);
                // With the department-statistics right, every stock department is listed. Without
                // it, only the session's own DeptName and DeptID are added, so a session without
                // those keys throws.
                if (strActionid.IndexOf(",科室统计,") >= 0)//有科室统计角色
                {
                    DataTable dtStockDept = BLL.Stat.Stat_Drug.Get_StockDept(Hidden_HospitalID.Value);
                    if (dtStockDept != null && dtStockDept.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtStockDept.Rows.Count; i++)
                        {
                            // Inserting at Items.Count appends, which keeps the order the query
                            // returned.
                            DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(dtStockDept.Rows[i]["deptname"].ToString(), dtStockDept.Rows[i]["deptid"].ToString()));
                        }
                        // Inserted after the loop at index 0 so the empty placeholder comes first;
                        // it is added only when at least one department was found.
                        DDL_StockDept.Items.Insert(0, new ListItem("请选择", ""));
                    }
                }
                else
                {
                    DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(Session["DeptName"].ToString(), Session["DeptID"].ToString()));
                }
            }
            else
            {
                // No placeholder is added in this branch, so the first department is selected by
                // default.
                DataTable dtStockDept = BLL.Stat.Stat_Drug.Get_StockDept(Hidden_HospitalID.Value);
                if (dtStockDept != null && dtStockDept.Rows.Count > 0)
                {
                    for (int i = 0; i < dtStockDept.Rows.Count; i++)
                    {
                        DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(dtStockDept.Rows[i]["deptname"].ToString(), dtStockDept.Rows[i]["deptid"].ToString()));
                    }
                }
            }
        }
        //绑定药库/药房
        private void BindStoreHouse(string strHospitalID)
        {
            DataTable dtStoreHouse = BLL.Stat.Stat_Drug.Get_StoreHouse(strHospitalID);
            if (dtStoreHouse != null && dtStoreHouse.Rows.Count > 0)
            {
                for (int i = 0; i < dtStoreHouse.Rows.Count; i++)
                {
                    // Text and value are both the StoreHouse column, so the posted value is the
                    // name itself.
                    DDL_Conditions_StoreHouse.Items.Insert(DDL_Conditions_StoreHouse.Items.Count, new ListItem(dtStoreHouse.Rows[i]["StoreHouse"].ToString(), dtStoreHouse.Rows[i]["StoreHouse"].ToString()));
                }
            }
        }
        //绑定药品剂型
        private void BindDrugForm(string strHospitalID)
        {
            DataTable dtDrugForm = BLL.Stat.Stat_Drug.Get_DrugForm(strHospitalID);
            if (dtDrugForm != null && dtDrugForm.Rows.Count > 0)
            {
                for (int i = 0; i < dtDrugForm.Rows.Count; i++)
                {
                    // Shows formname but posts formcode, so filters built from this list compare
                    // codes.
                    DDL_Conditions_DrugForm.Items.Insert(DDL_Conditions_DrugForm.Items.Count, new ListItem(dtDrugForm.Rows[i]["formname"].ToString(), dtDrugForm.Rows[i]["formcode"].ToString()));
                }
            }
        }

        /// <summary>
        ///绑定药品毒麻性质
        /// </summary> 
        private void BindToxin(string strHospitalID)
        {
            DataTable dtToxin = BLL.Stat.Stat_Drug.Get_DrugToxin(strHospitalID);
            if (dtToxin != null && dtToxin.Rows.Count > 0)
            {
                for (int i = 0; i < dtToxin.Rows.Count; i++)
                {
                    // Shows toxinname and posts toxincode.
                    DDL_Conditions_Toxin.Items.Insert(DDL_Conditions_Toxin.Items.Count, new ListItem(dtToxin.Rows[i]["toxinname"].ToString(), dtToxin.Rows[i]["toxincode"].ToString()));
                }
            }
        }
        /// <summary>
        /// 绑定药理分类
        /// </summary>
        private void BindPharmacology(string strHospitalID)
        {
            DataTable dtPharmacology = BLL.Stat.Stat_Drug.Get_Pharmacology(strHospitalID);
            if (dtPharmacology != null && dtPharmacology.Rows.Count > 0)
            {
                for (int i = 0; i < dtPharmacology.Rows.Count; i++)
                {
                    // Shows classname and posts classcode.
                    DDL_Conditions_Pharmacology.Items.Insert(DDL_Conditions_Pharmacology.Items.Count, new ListItem(dtPharmacology.Rows[i]["classname"].ToString(), dtPharmacology.Rows[i]["classcode"].ToString()));
                }
            }
        }
        /// <summary>
        /// 绑定药品类别
        /// </summary> 
        private void BindDrugClass()
        {
            DataTable tabClass;
            // Unlike the other lists, this lookup takes no hospital id.
            tabClass = BLL.Stat.Stat_Drug.Get_DrugClass();
            if (tabClass != null && tabClass.Rows.Count > 0)
            {
                for (int i = 0; i < tabClass.Rows.Count; i++)
                {
                    DDL_Conditions_DrugFlag.Items.Insert(DDL_Conditions_DrugFlag.Items.Count, new ListItem(tabClass.Rows[i]["ClassName"].ToString(), tabClass.Rows[i]["ClassCode"].ToString()));
                }
            }
        }
        /// <summary>
        /// 绑定药品生产厂家
        /// </summary>
        private void BindManufacturer(string strHospitalID)
        {
            DataTable dtManufacture = BLL.Stat.Stat_Drug.Get_Manufacturer(strHospitalID);
            if (dtManufacture != null && dtManufacture.Rows.Count > 0)
            {
                for (int i = 0; i < dtManufacture.Rows.Count; i++)
                {
                }
            }
        }
        /// <summary>
        /// 绑定项目
        /// </summary>
        private void BindSItemID(string strSubSysId, string strSStatID, string strHospitalID)
        {
            // No placeholder is added, so an empty table leaves the list empty and otherwise the
            // first item is preselected.
            DataTable dtSItemId = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(strSubSysId, strSStatID, strHospitalID);
            if (dtSItemId != null && dtSItemId.Rows.Count > 0)
            {
                for (int i = 0; i < dtSItemId.Rows.Count; i++)
                {
                    DDL_SItemID.Items.Insert(DDL_SItemID.Items.Count, new ListItem(dtSItemId.Rows[i]["SItemID"].ToString(), dtSItemId.Rows[i]["SItemID"].ToString()));
                }
            }
        }
        #endregion

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public Boolean Delete_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // The hospital id passed in is replaced by the session's, so the delete is limited to
            // the current hospital; with no session hospital it returns false.
            strHospitalID = HisControl.HisLogin.SessionHospitalID();
            if (strHospitalID == null)
            {
                return false;
            }
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID,strHospitalID);
        }

        /// <summary>
        /// 新增统计项目
        /// </summary>
        /// <param name="strSubSysID"></param>
        /// <param name="strSStatID"></param>
        /// <param name="strSItemID"></param>
        /// <param name="strSTitle"></param>
        /// <param name="strSelect"></param>
        /// <param name="strWhere"></param>
        /// <param name="strGroup"></param>
        /// <param name="strStatItem"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public Boolean Insert_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strGroup, string strStatItem, string strHospitalID)
        {
            // A hospital id other than the session's returns false before anything is saved.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            // Appends a fixed list of count and sum columns, with aliases wrapped in vertical
            // bars, to whatever select text the client sent.
            strSelect=strSelect+
                            " count(*) |结账次数|,sum(InvoiceNum) |发票张数|,sum(RefundNum) |退费发票张数|,\r\n                              sum(RefundFee) |退费金额|,sum(NoInvoiceNum) |未打发票张数|,sum(NoInvoiceCost) |未打票费用|,\r\n                        sum(NoInvoiceFee) |未打票收入|,sum(Cost) |总费用|,sum(Fee) |总收入|,sum(PrnInvoiceNum) |补打发票张数|,\r\n                        sum(PrnInvoiceFee) |补打票收入| ";
            
            // The from clause is fixed here and is never taken from the client.
            string strFrom="oDoct_Consultation";
            Hashtable hashTable = new Hashtable();
            hashTable.Add("subSysId", strSubSysID);
            hashTable.Add("sStatID", strSStatID);
            hashTable.Add("sItemID", strSItemID);
            hashTable.Add("sTitle", strSTitle);
            hashTable.Add("sSelect", strSelect);
            hashTable.Add("sFrom", strFrom);
            hashTable.Add("swhere", strWhere);
            hashTable.Add("sGroup", strGroup);
            // The sort column comes from strStatItem and is stored under the SOrder key.
            hashTable.Add("SOrder", strStatItem);
            hashTable.Add("hospitalID", strHospitalID);

            return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(hashTable);

        }

        /// <summary>
        /// 修改统计
        /// </summary>
        /// <param name="strSubSysID"></param>
        /// <param name="strSStatID"></param>
        /// <param name="strSItemID"></param>
        /// <param name="strSTitle"></param>
        /// <param name="strSelect"></param>
        /// <param name="strWhere"></param>
        /// <param name="strStatItem"></param>
        /// <param name="strGroup"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public Boolean Update_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strStatItem, string strGroup, string strHospitalID)
        {
            // Stops with false for a hospital id other than the session's.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            // Only title, select, where, group and order are changed; the four key values go into
            // the where conditions instead.
            Hashtable ht = new Hashtable();
            ht.Add("sTitle", strSTitle);
            ht.Add("sSelect", strSelect);
            ht.Add("sWhere", strWhere);
            ht.Add("sgroup", strGroup);
            ht.Add("Sorder", strStatItem);
            // Each key value is quoted after SqlEscape; for example a'b becomes 'a''b', so a quote
            // in an id cannot end the literal early.
            string[] strWhere2 = { "subSysId='" + SqlEscape(strSubSysID) + "'", "sStatID='" + SqlEscape(strSStatID) + "'", "sItemID='" + SqlEscape(strSItemID) + "'","hospitalID='"+SqlEscape(strHospitalID)+"'" };
            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(ht,strWhere2);
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlEscape(string value)
        {
            // Doubles each single quote; null stays null, and concatenating null in C# gives an
            // empty string, so the condition becomes an empty literal.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 得到统计SQL
        /// </summary>
        /// <param name="strSubSysId"></param>
        /// <param name="strStatID"></param>
        /// <param name="strItemID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string strSubSysId,string strStatID,string strItemID,string strHospitalID)
        {
            // A hospital id other than the session's returns null instead of a table.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return null;
            // Note the order: the hospital id is passed first to Get_G_S_Stat_User, unlike this
            // method's own parameter list.
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);
        }
    }
}

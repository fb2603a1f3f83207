/*
 * Sets up the material stock statistics page. On first load, Page_Load fills a default date
 * window, hidden context fields and five drop-downs from the Stat_Materl and Stat_OBill layers.
 * The department list depends on a Flag query parameter and on the account's rights. AjaxPro
 * endpoints let client script save, load, change and remove statistic definitions, each returning
 * early when the hospital ID differs from the session's. BindStockDept reads the hospital from
 * Hidden_HospitalID, so that field must be set before it runs.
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
using HisControl;
using BLL.Stat;
using System.Data.SqlClient;
using Microsoft.Office.Interop.Owc11;
using YYControls;

namespace Web.Stat
{
    public partial class Stat_Materl_Stock : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Ajax type registration happens on every request, before the session check.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Materl_Stock));
            string strHospitalID = "";
            HisLogin.ChkSession("");
            // The hospital ID is read from the session on each request, though only first-load
            // binding uses it.
            strHospitalID = Session["HospitalID"].ToString();
            if (!IsPostBack)
            {
                TitleTool1.Add("物资库存统计", "");

                // The default window starts at midnight on the first day of the current month.
                DateTime dt = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

                TB_StartDate.Text = dt.ToString("yyyy-MM-dd HH:mm:ss");
                // The stop date is fifteen years ahead of the current moment, including time of
                // day, formatted like the start date.
                TB_StopDate.Text = DateTime.Now.AddYears(15).ToString("yyyy-MM-dd HH:mm:ss");
                
                // This must precede BindStockDept, which reads the hospital from this hidden field
                // rather than from its parameter.
                Hidden_HospitalID.Value = strHospitalID;
                Hidden_SubSysId.Value = "Materl";
                Hidden_SStatID.Value = "物资库存";

                BindStockDept(strHospitalID);

                BindSItemID(Hidden_SubSysId.Value, Hidden_SStatID.Value, strHospitalID);

                BindManufacturer(strHospitalID);
                BindDrugClass();
                BindStoreHouse(strHospitalID);

            }
        }
        /// <summary>
        /// 绑定物资科室
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindStockDept(string strHospitalID)
        {
            // With no Flag in the query string, every stock department is listed. With a Flag, the
            // account's rights for that flag decide between all departments and only the session's
            // own.
            string strFlag = "";
            if (Request.QueryString["Flag"] != null)
            {
                strFlag = Request.QueryString["Flag"].ToString();
                BLL.Admin.UserPower up = new BLL.Admin.UserPower();
                string AccountID = "";
                // A missing AccountID leaves an empty string, which is passed to both rights
                // lookups.
                if (Session["AccountID"] != null)
                {
                    AccountID = Session["AccountID"].ToString().Trim();
                }
                string RoleRightStr = up.getSysRights(AccountID, strFlag, strHospitalID);
                // The rights string is searched for the entry wrapped in commas, so only a whole
                // entry matches. Either that entry or a true QueryFlag result grants the full
                // department list.
                if (RoleRightStr.IndexOf(",科室统计,") >= 0 || BLL.Stat.Stat_Materl.QueryFlag(AccountID, strHospitalID))
                {
                    DataTable dtDept = BLL.Stat.Stat_Materl.Get_StockDept(Hidden_HospitalID.Value);
                    if (dtDept != null && dtDept.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtDept.Rows.Count; i++)
                        {
                            // Inserting at Items.Count appends, so rows keep the table's order
                            // after any existing items.
                            DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(dtDept.Rows[i]["deptname"].ToString(), dtDept.Rows[i]["deptid"].ToString()));
                        }
                    }
                }
                else
                {
                    // Without the right, the only choice is the user's own department, taken from
                    // session DeptName and DeptID.
                    DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(Session["DeptName"].ToString(), Session["DeptID"].ToString()));
                }
            }
            else
            {
                DataTable dtDept = BLL.Stat.Stat_Materl.Get_StockDept(Hidden_HospitalID.Value);
                if (dtDept != null && dtDept.Rows.Count > 0)
                {
                    for (int i = 0; i < dtDept.Rows.Count; i++)
                    {
                        DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(dtDept.Rows[i]["deptname"].ToString(), dtDept.Rows[i]["deptid"].ToString()));
                    }
                }
            }
        }
        private void BindStoreHouse(string strHospitalID)
        {
            DataTable dt = BLL.Stat.Stat_Materl.Get_StoreHouse(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The store house name serves as both the text and the value of each item.
                    DDL_Conditions_StoreHouse.Items.Insert(DDL_Conditions_StoreHouse.Items.Count, new ListItem(dt.Rows[i]["StoreHouse"].ToString(), dt.Rows[i]["StoreHouse"].ToString()));
                }
            }
        }
        /// <summary>
        /// Unlike the other lists, material classes are loaded without a hospital filter.
        /// </summary>
        private void BindDrugClass()
        {
            //物资类型
            DataTable dtDrugClass = BLL.Stat.Stat_Materl.Get_DrugClass();
            if (dtDrugClass != null && dtDrugClass.Rows.Count > 0)
            {
                for (int i = 0; i < dtDrugClass.Rows.Count; i++)
                {
                    // The class name is shown, and the class code is posted as the value.
                    DDL_Conditions_DrugFlag.Items.Insert(DDL_Conditions_DrugFlag.Items.Count, new ListItem(dtDrugClass.Rows[i]["ClassName"].ToString(), dtDrugClass.Rows[i]["ClassCode"].ToString()));
                }
            }
        }
        /// <summary>
        /// 绑定生产厂家
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindManufacturer(string strHospitalID)
        {
            DataTable dtTemp = BLL.Stat.Stat_Materl.Get_Manufacturer(strHospitalID);
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    // Shows manufacturer names but posts their IDs.
                    DDL_Conditions_Manufacturer.Items.Insert(DDL_Conditions_Manufacturer.Items.Count, new ListItem(dtTemp.Rows[i]["ManufacturerName"].ToString(), dtTemp.Rows[i]["ManufacturerID"].ToString()));
                }
            }
        }

        /// <summary>
        /// Lists saved statistic item IDs for this subsystem and statistic, with the same ID as
        /// text and value. Nothing is added when the lookup returns null or no rows.
        /// </summary>
        private void BindSItemID(string strSubSysId, string strSStatID, string strHospitalID)
        {
            DataTable dt = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(strSubSysId, strSStatID, strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_SItemID.Items.Insert(DDL_SItemID.Items.Count, new ListItem(dt.Rows[i]["SItemID"].ToString(), dt.Rows[i]["SItemID"].ToString()));
                }
            }
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // A hospital ID that differs from the session's returns false without deleting.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, strHospitalID);
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strGroup, string strStatItem, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            // The statistic item argument is stored under SOrder, matching the key used by the
            // update below.
            Hashtable ht = new Hashtable();
            ht.Add("subSysId", strSubSysID);
            ht.Add("sStatID", strSStatID);
            ht.Add("sItemID", strSItemID);
            ht.Add("sTitle", strSTitle);
            ht.Add("swhere", strWhere);
            ht.Add("sGroup", strGroup);
            ht.Add("SOrder", strStatItem);
            ht.Add("hospitalID", strHospitalID);

            return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(ht);
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strStatItem, string strGroup, string strHospitalID)
        {
            // Parameter order here places the statistic item before the group, the reverse of
            // Insert, so client calls must follow this order.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            Hashtable ht = new Hashtable();
            ht.Add("sTitle", strSTitle);
            ht.Add("sSelect", strSelect);
            ht.Add("sWhere", strWhere);
            ht.Add("sgroup", strGroup);
            ht.Add("Sorder", strStatItem);
            // The four quoted conditions locate the row by subsystem, statistic, item and
            // hospital. SqlQuote doubles single quotes in each value before it is embedded.
            string[] strWhereArr = { "subSysId='" + SqlQuote(strSubSysID) + "'", "sStatID='" + SqlQuote(strSStatID) + "'", "sItemID='" + SqlQuote(strSItemID) + "'", "hospitalID='" + SqlQuote(strHospitalID) + "'" };

            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(ht, strWhereArr);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // Returns null on a hospital mismatch, otherwise whatever Stat_OBill returns for the
            // four keys.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return null;
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);
        }

        private static string SqlQuote(string value)
        {
            // Example: x'y becomes x''y, and null yields an empty string so the condition text
            // still forms.
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}

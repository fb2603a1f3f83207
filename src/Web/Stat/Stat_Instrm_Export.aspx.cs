/*
 * Serves a page for statistics on equipment leaving stock. On the first request it fills the date
 * range, the hidden context fields and several filter drop-downs from the Stat_Instrm and
 * Stat_OBill business layers. It also exposes AjaxPro methods for reading, adding, changing and
 * deleting saved report definitions. Page_Load must set Hidden_HospitalID before BindStockDept
 * runs, because that method reads the hospital from the hidden field rather than from its
 * parameter. The department list depends on the Flag query parameter and on the user's rights.
 * Each Ajax method checks the supplied hospital against the session's hospital and returns false
 * or null on a mismatch.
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

namespace Web.Stat
{
    public partial class Stat_Instrm_Export : System.Web.UI.Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registration runs on every request, so the client proxies also exist on postbacks.
            // The session check comes before Session["HospitalID"] is read, and that read also
            // runs on postbacks.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Instrm_Export));
            string strHospitalID = "";
            HisControl.HisLogin.ChkSession("");
            strHospitalID = Session["HospitalID"].ToString();
            if (!IsPostBack)
            {
                // Here the title is added only on the first request, inside the IsPostBack check.
                TitleTool1.Add("设备出库统计", "");
                // The range starts on the first day of the current month at 00:00:00; at 09:05 on
                // the 20th it runs from the 1st 00:00:00 to the 20th 09:05:xx.
                DateTime dt = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                TB_StartDate.Text = dt.ToString("yyyy-MM-dd HH:mm:ss");
                TB_StopDate.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // This must come before BindStockDept, which reads Hidden_HospitalID.Value, and
                // the subsystem and statistic values set next feed BindSItemID.
                Hidden_HospitalID.Value = strHospitalID;
                Hidden_SubSysId.Value = "INSTRM";
                Hidden_SStatID.Value = "设备出库";
                BindStockDept(strHospitalID);
                BindSItemID(Hidden_SubSysId.Value, Hidden_SStatID.Value, strHospitalID);
                BindExportClass(strHospitalID);
                BindManufacturer(strHospitalID);
                BindDrugClass();
                BindStoreHouse(strHospitalID);
            }
        }
        /// <summary>
        /// 绑定科室
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindStockDept(string strHospitalID)
        {
            string SysClass = "";
            // Without a Flag parameter every stock department is listed; with one, the list
            // depends on the user's rights for that system class.
            if (Request.QueryString["Flag"] != null)
            {
                SysClass = Request.QueryString["Flag"].ToString();
                BLL.Admin.UserPower bupower = new BLL.Admin.UserPower();
                string Account = "";
                // A missing AccountID leaves Account empty, and the rights lookup still runs with
                // that empty value.
                if (Session["AccountID"] != null)
                {
                    Account = Session["AccountID"].ToString().Trim();
                }

                string Sysrights = bupower.getSysRights(Account, SysClass, strHospitalID);
                // The rights string is searched for the token with a comma on each side, so
                // ",A,科室统计,B," matches but a string holding only 科室统计 does not. A true QueryFlag
                // is the other way to see all departments.
                if (Sysrights.IndexOf(",科室统计,") >= 0 || BLL.Stat.Stat_Materl.QueryFlag(Account, strHospitalID))
                {
                    DataTable dt = BLL.Stat.Stat_Instrm.Get_StockDept(Hidden_HospitalID.Value);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int iRow = 0; iRow < dt.Rows.Count; iRow++)
                        {
                            // Inserting at Items.Count appends, so rows follow any items declared
                            // in markup, in table order; deptname is shown and deptid is the
                            // value.
                            DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(dt.Rows[iRow]["deptname"].ToString(), dt.Rows[iRow]["deptid"].ToString()));
                        }
                    }
                }
                else
                {
                    // A user without the right gets a single item: the department stored in the
                    // session.
                    DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(Session["DeptName"].ToString(), Session["DeptID"].ToString()));
                }
            }
            else
            {
                DataTable dt = BLL.Stat.Stat_Instrm.Get_StockDept(Hidden_HospitalID.Value);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int iRow = 0; iRow < dt.Rows.Count; iRow++)
                    {
                        DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(dt.Rows[iRow]["deptname"].ToString(), dt.Rows[iRow]["deptid"].ToString()));
                    }
                }
            }

        }

        /// <summary>
        /// 绑定库房
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindStoreHouse(string strHospitalID)
        {
            DataTable dt = BLL.Stat.Stat_Instrm.Get_StoreHouse(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int iRow = 0; iRow < dt.Rows.Count; iRow++)
                {
                    // The StoreHouse column serves as both text and value, so the selected value
                    // is the storehouse name itself.
                    DDL_Conditions_StoreHouse.Items.Insert(DDL_Conditions_StoreHouse.Items.Count, new ListItem(dt.Rows[iRow]["StoreHouse"].ToString(), dt.Rows[iRow]["StoreHouse"].ToString()));
                }
            }
        }

        /// <summary>
        /// 绑定设备类别
        /// </summary>
        private void BindDrugClass()
        {
            DataTable dt = BLL.Stat.Stat_Instrm.Get_InstrmClass();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int iRow = 0; iRow < dt.Rows.Count; iRow++)
                {
                    // Equipment classes go into the DrugFlag list, with ClassName shown and
                    // ClassCode as the value; no hospital ID is passed to this lookup.
                    DDL_Conditions_DrugFlag.Items.Insert(DDL_Conditions_DrugFlag.Items.Count, new ListItem(dt.Rows[iRow]["ClassName"].ToString(), dt.Rows[iRow]["ClassCode"].ToString()));
                }
            }
        }

        /// <summary>
        /// 绑定生产厂商
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindManufacturer(string strHospitalID)
        {
            DataTable dt = BLL.Stat.Stat_Instrm.Get_Manufacturer(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int iRow = 0; iRow < dt.Rows.Count; iRow++)
                {
                    // The list shows the manufacturer name and submits the manufacturer ID.
                    DDL_Conditions_Manufacturer.Items.Insert(DDL_Conditions_Manufacturer.Items.Count, new ListItem(dt.Rows[iRow]["ManufacturerName"].ToString(), dt.Rows[iRow]["ManufacturerID"].ToString()));
                }
            }
        }

        /// <summary>
        /// 绑定出库性质
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindExportClass(string strHospitalID)
        {
            DataTable dt = BLL.Stat.Stat_Instrm.Get_ExportClass(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int iRow = 0; iRow < dt.Rows.Count; iRow++)
                {
                    // As with the storehouse list, the text and the value both come from the
                    // ExportClass column.
                    DDL_Conditions_ExportClass.Items.Insert(DDL_Conditions_ExportClass.Items.Count, new ListItem(dt.Rows[iRow]["ExportClass"].ToString(), dt.Rows[iRow]["ExportClass"].ToString()));
                }
            }
        }
        /// <summary>
        /// 绑定报表类别
        /// </summary>
        /// <param name="strSubSysId"></param>
        /// <param name="strSStatID"></param>
        /// <param name="strHospitalID"></param>
        private void BindSItemID(string strSubSysId, string strSStatID, string strHospitalID)
        {
            // Saved report items are looked up by subsystem, statistic and hospital. No prompt
            // item is added, so the list holds only items declared in markup plus the SItemID
            // values.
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
            // Deletion happens only when the hospital argument matches the session's hospital.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID))
            {
                return false;
            }
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, strHospitalID);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect
                                       , string strWhere, string strGroup, string strStatItem, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID))
            {
                return false;
            }
            //参数将被用到
            strSelect = strSelect + @" count(*) |结账次数|,sum(InvoiceNum) |发票张数|,sum(RefundNum) |退费发票张数|,
                              sum(RefundFee) |退费金额|,sum(NoInvoiceNum) |未打发票张数|,sum(NoInvoiceCost) |未打票费用|,
                        sum(NoInvoiceFee) |未打票收入|,sum(Cost) |总费用|,sum(Fee) |总收入|,sum(PrnInvoiceNum) |补打发票张数|,
                        sum(PrnInvoiceFee) |补打票收入| ";
            // The source table is fixed here, and no sLink join text is added to the definition.
            string strFrom = "oDoct_Consultation";
            Hashtable htable = new Hashtable();
            htable.Add("subSysId", strSubSysID);
            htable.Add("sStatID", strSStatID);
            htable.Add("sItemID", strSItemID);
            htable.Add("sTitle", strSTitle);
            htable.Add("sSelect", strSelect);
            htable.Add("sFrom", strFrom);
            htable.Add("swhere", strWhere);
            htable.Add("sGroup", strGroup);
            // The strStatItem value is stored under the SOrder key.
            htable.Add("SOrder", strStatItem);
            htable.Add("hospitalID", strHospitalID);
            return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(htable);

        }

        /// <summary>
        /// The parameter order here is strStatItem then strGroup, the reverse of
        /// Insert_G_S_Stat_User, so callers must pass them in this order.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect
                                      , string strWhere, string strStatItem, string strGroup, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            //参数将被用到
            Hashtable htable = new Hashtable();
            // Update uses the keys sWhere, sgroup and Sorder, cased differently from Insert's
            // swhere, sGroup and SOrder; Hashtable keys are case-sensitive by default.
            htable.Add("sTitle", strSTitle);
            htable.Add("sSelect", strSelect);
            htable.Add("sWhere", strWhere);
            htable.Add("sgroup", strGroup);
            htable.Add("Sorder", strStatItem);
            // Each identifying value is escaped by QuoteSql and becomes a name='value' condition;
            // for example, a hospital ID of x'y is sent as hospitalID='x''y'.
            string[] pStr ={"subSysId='" + QuoteSql(strSubSysID) + "'", "sStatID='" + QuoteSql(strSStatID) + "'", "sItemID='" + QuoteSql(strSItemID) + "'", "hospitalID='" + QuoteSql(strHospitalID) + "'" };
            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(htable, pStr);
        }

        private static string QuoteSql(string value)
        {
            // Null turns into an empty string and every single quote is doubled; no other escaping
            // is done.
            return (value ?? "").Replace("'", "''");
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // A mismatched hospital yields null rather than an empty table, so client code must
            // handle null.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return null;
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);
        }
    }
}

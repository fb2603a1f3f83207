/*
 * Serves a statistics page whose saved report definitions are read and written by client script
 * through AjaxPro methods on the page class. On the first request Page_Load fills the date boxes
 * and stores the session hospital, a fixed subsystem code and a stat id in hidden fields. It then
 * fills the department, saved-item, manufacturer and class drop-downs from BLL.Stat queries. The
 * Ajax methods take the subsystem, stat id, item id and hospital from the client and pass them to
 * Stat_OBill to insert, update, fetch or delete one saved definition row. Insert, update and fetch
 * first check the supplied hospital against the session, while delete takes the hospital from the
 * session instead.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BLL.Stat;
using System.Data;
using System.Collections;

namespace Web.Stat
{
    public partial class Stat_Instrm_Balance : System.Web.UI.Page
    {
        /// <summary>
        /// Registers the page for AjaxPro on every request so client script can call the Ajax
        /// methods, then checks the session before Session["HospitalID"] is read; calling ToString
        /// on that entry needs it to be present.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string strHospitalID = "";
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Instrm_Balance));
            HisControl.HisLogin.ChkSession("");
             strHospitalID = Session["HospitalID"].ToString();
            // The lists are filled only on the first request, because each Bind method appends
            // items and running it again on postback would add the same entries a second time.
            if (!IsPostBack)
            {
                TitleTool1.Add("设备结转统计", "");
                DateTime curdate = DateTime.Now;
                // Start is midnight on the first day of the current month and stop is the current
                // moment, so at 14:05 on the 17th the range runs from the 1st at 00:00:00 to the
                // 17th at 14:05.
                DateTime CurMonthFirstDay = new DateTime(curdate.Year, DateTime.Now.Month, 1);
                TB_StartDate.Text = CurMonthFirstDay.ToString("yyyy-MM-dd HH:mm:ss");
                TB_StopDate.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                // The hidden fields carry these values to client script, and BindStockDept reads
                // Hidden_HospitalID.Value, so this assignment must come before the bind calls.
                Hidden_HospitalID.Value = strHospitalID;
                Hidden_SubSysId.Value = "INSTRM";
                Hidden_SStatID.Value = "设备结转";
                BindStockDept(strHospitalID);
                BindSItemID(Hidden_SubSysId.Value, Hidden_SStatID.Value, strHospitalID);
                BindManufacturer(strHospitalID);
                BindDrugClass();
            }
        }
        /// <summary>
        /// 绑定库存科室
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindStockDept(string strHospitalID)
        {
            // With a Flag query value the list depends on the user's rights in that subsystem.
            // Users holding the department-statistics right, or for whom Stat_Materl.QueryFlag
            // returns true, get every stock department, and others get only their own session
            // department. Without Flag, every stock department is listed.
            string subFlag = "";// 当前系统名称
            if (Request.QueryString["Flag"] != null)
            {
                subFlag = Request.QueryString["Flag"].ToString();
                BLL.Admin.UserPower powerBLL = new BLL.Admin.UserPower();
                string accountID = "";
                if (Session["AccountID"] != null)
                {
                    accountID = Session["AccountID"].ToString().Trim();
                }
                // The rights come back as one string, and wrapping the right name in commas keeps
                // it from matching as part of a longer entry. AccountID stays empty when it is not
                // in session.
                string str = powerBLL.getSysRights(accountID, subFlag, strHospitalID);
                if (str.IndexOf(",科室统计,") >= 0 || Stat_Materl.QueryFlag(accountID, strHospitalID))
                {
                    DataTable dtDispensaryOption = Stat_Instrm.Get_StockDept(Hidden_HospitalID.Value);
                    if (dtDispensaryOption != null && dtDispensaryOption.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtDispensaryOption.Rows.Count; i++)
                        {
                            // Inserting at Items.Count appends, so items keep the row order of the
                            // table and follow any items already in the list.
                            DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(dtDispensaryOption.Rows[i]["deptname"].ToString(), dtDispensaryOption.Rows[i]["deptid"].ToString()));
                        }
                    }
                }
                else
                {
                    // Session DeptName and DeptID must be set here, or ToString throws.
                    DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(Session["DeptName"].ToString(), Session["DeptID"].ToString()));
                }
            }
            else
            {
                    DataTable dtDispensaryOption = Stat_Instrm.Get_StockDept(Hidden_HospitalID.Value);
                    if (dtDispensaryOption != null && dtDispensaryOption.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtDispensaryOption.Rows.Count; i++)
                        {
                            DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(dtDispensaryOption.Rows[i]["deptname"].ToString(), dtDispensaryOption.Rows[i]["deptid"].ToString()));
                        }
                    }
            }
        }
        /// <summary>
        /// 绑定设备类别
        /// </summary>
        private void BindDrugClass()
        {
            // Fills the class list with ClassName as text and ClassCode as value, in table order;
            // a null or empty table adds nothing.
            DataTable dtDrugClass = Stat_Instrm.Get_InstrmClass();
            if (dtDrugClass != null && dtDrugClass.Rows.Count > 0)
            {
                for (int i = 0; i < dtDrugClass.Rows.Count; i++)
                {
                    DDL_Conditions_DrugFlag.Items.Insert(DDL_Conditions_DrugFlag.Items.Count, new ListItem(dtDrugClass.Rows[i]["ClassName"].ToString(), dtDrugClass.Rows[i]["ClassCode"].ToString()));
                }
            }
        }
        /// <summary>
        /// 绑定生产厂商
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindManufacturer(string strHospitalID)
        {
            // ManufacturerID is the submitted value behind each shown name; a null or empty result
            // leaves the list as it is.
            DataTable dtManufacturer = Stat_Instrm.Get_Manufacturer(strHospitalID);
            if (dtManufacturer != null && dtManufacturer.Rows.Count > 0)
            {
                for (int i = 0; i < dtManufacturer.Rows.Count; i++)
                {
                    DDL_Conditions_Manufacturer.Items.Insert(DDL_Conditions_Manufacturer.Items.Count, new ListItem(dtManufacturer.Rows[i]["ManufacturerName"].ToString(), dtManufacturer.Rows[i]["ManufacturerID"].ToString()));
                }
            }
        }
        /// <summary>
        /// 绑定编号
        /// </summary>
        /// <param name="strSubSysId"></param>
        /// <param name="strSStatID"></param>
        /// <param name="strHospitalID"></param>
        private void BindSItemID(string strSubSysId, string strSStatID, string strHospitalID)
        {
            // Each saved item ID is used as both text and value, so the selected value is the ID
            // itself.
            DataTable dtSItemIDOption = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(strSubSysId, strSStatID, strHospitalID);
            if (dtSItemIDOption != null && dtSItemIDOption.Rows.Count > 0)
            {
                for (int i = 0; i < dtSItemIDOption.Rows.Count; i++)
                {
                    DDL_SItemID.Items.Insert(DDL_SItemID.Items.Count, new ListItem(dtSItemIDOption.Rows[i]["SItemID"].ToString(), dtSItemIDOption.Rows[i]["SItemID"].ToString()));
                }
            }
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, String strHospitalID)
        {
            // The client-supplied hospital is discarded and replaced by the session hospital, so
            // the delete is always issued for the logged-in hospital; a null session hospital
            // returns false without calling the BLL.
            strHospitalID = HisControl.HisLogin.SessionHospitalID();
            if (strHospitalID == null)
            {
                return false;
            }
            return Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, strHospitalID);
        }
        //添加报表
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect,
            string strWhere, string strGroup, string strStatItem, string strHospitalID)
        {
            // Returns false without saving when the supplied hospital is not the session hospital.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            // Fixed count and sum columns, each labelled between | marks, are appended straight
            // after the client's select fragment; the source name below is fixed as well.
            strSelect += " count(*) |结账次数|,sum(InvoiceNum) |发票张数|,sum(RefundNum) |退费发票张数|,\r\n                              sum(RefundFee) |退费金额|,sum(NoInvoiceNum) |未打发票张数|,sum(NoInvoiceCost) |未打票费用|,\r\n                        sum(NoInvoiceFee) |未打票收入|,sum(Cost) |总费用|,sum(Fee) |总收入|,sum(PrnInvoiceNum) |补打发票张数|,\r\n                        sum(PrnInvoiceFee) |补打票收入| ";
            string sFrom = "oDoct_Consultation";
            // Each key is passed to Stat_OBill as written, and SOrder receives strStatItem.
            Hashtable hashtable = new Hashtable();
            hashtable.Add("subSysId", strSubSysID);
            hashtable.Add("sStatID", strSStatID);
            hashtable.Add("sItemID",  strSItemID);
            hashtable.Add("sTitle", strSTitle);
            hashtable.Add("sSelect", strSelect);
            hashtable.Add("sFrom", sFrom);
            hashtable.Add("swhere", strWhere);
            hashtable.Add("sGroup", strGroup);
            hashtable.Add("SOrder", strStatItem);
            hashtable.Add("hospitalID", strHospitalID);
            return Stat_OBill.Insert_G_S_Stat_User(hashtable);
        }
        //修改报表
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public  bool Update_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect,
            string strWhere, string strStatItem, string strGroup, string strHospitalID)
        {
            // Update takes strStatItem before strGroup, the reverse of Insert, so callers must
            // pass them in this order. Only title, select, where, group and order are changed, and
            // the four key values select the row.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            Hashtable hash = new Hashtable();
            hash.Add("sTitle", strSTitle);
            hash.Add("sSelect", strSelect);
            hash.Add("sWhere", strWhere);
            hash.Add("sgroup", strGroup);
            hash.Add("Sorder", strStatItem);
            // Each key becomes a quoted condition with single quotes doubled and null read as
            // empty, so an item ID A'B gives sItemID='A''B' and the quote stays inside the
            // literal.
            string[] strwhere = new string[] { "subSysId='" + (strSubSysID ?? "").Replace("'", "''") + "'", "sStatID='" + (strSStatID ?? "").Replace("'", "''") + "'", "sItemID='" + (strSItemID ?? "").Replace("'", "''") + "'", "hospitalID='" + (strHospitalID ?? "").Replace("'", "''") + "'" };

            return Stat_OBill.Update_G_S_Stat_User(hash, strwhere);
        }
        //获取报表
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, String strHospitalID)
        {
            // A hospital mismatch returns null rather than an empty table, so client script must
            // handle a null result.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return null;
            return Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);
        }
        /// <summary>
        /// 绑定报表编号
        /// </summary>
        /// <param name="strSubSysId"></param>
        /// <param name="strStatID"></param>
        /// <param name="strHospitalID"></param>
        [AjaxPro.AjaxMethod]
        public void BindItemID(string strSubSysId, string strStatID, string strHospitalID)
        {
            // Clears the list first so repeated calls replace the item IDs instead of adding to
            // them; here the IDs come from Stat_Instrm rather than Stat_OBill as in BindSItemID.
            DDL_SItemID.Items.Clear();
            DataTable dtSItemIDOption = BLL.Stat.Stat_Instrm.Get_SItemIDFrom_G_S_Stat_User(strSubSysId, strStatID, strHospitalID);
            if (dtSItemIDOption != null && dtSItemIDOption.Rows.Count > 0)
            {
                for (int i = 0; i < dtSItemIDOption.Rows.Count; i++)
                {
                    DDL_SItemID.Items.Insert(DDL_SItemID.Items.Count, new ListItem(dtSItemIDOption.Rows[i]["SItemID"].ToString(), dtSItemIDOption.Rows[i]["SItemID"].ToString()));
                }
            }

        }
    }

}

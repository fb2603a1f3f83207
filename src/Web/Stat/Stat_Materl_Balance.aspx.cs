/*
 * Sets up a material carry-over statistics page and serves AjaxPro calls that manage saved
 * statistic schemes. On first load, Page_Load fills the date range, stores the subsystem and
 * statistic keys in hidden fields, and fills the stock department, scheme ID, manufacturer and
 * drug class lists. The Ajax methods delete, insert, update and read rows keyed by subsystem,
 * statistic ID, item ID and hospital ID. The four that take a hospital ID first compare it with
 * the session and return false or null on a mismatch. BindItemID refills the scheme ID list.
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
using BLL.Stat;
using HisControl;

namespace Web.Stat
{
    public partial class Stat_Materl_Balance : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Materl_Balance));
            String HospitalID = "";
            HisLogin.ChkSession("");
            // ChkSession runs first; if HospitalID is still missing from the session, ToString
            // throws a NullReferenceException.
            HospitalID = Session["HospitalID"].ToString();
            if (!IsPostBack)
            {
                TitleTool1.Add("物资结转统计", "");
                // Start is midnight on the first day of the current month and stop is now, so a
                // load on the 17th at 14:05 gives day 1 00:00:00 to day 17 14:05:00.
                DateTime D1 = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                TB_StartDate.Text = D1.ToString("yyyy-MM-dd HH:mm:ss");
                TB_StopDate.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                Hidden_HospitalID.Value = HospitalID;
                Hidden_SubSysId.Value = "Materl";
                Hidden_SStatID.Value = "物资结转";
                // BindStockDept reads Hidden_HospitalID rather than its parameter, so it must run
                // after the hidden field is set above.
                BindStockDept(HospitalID);
                // The keys are read back from the hidden fields set just above, so those
                // assignments must come first.
                BindSItemID(Hidden_SubSysId.Value,Hidden_SStatID.Value ,HospitalID);
                BindManufacturer(HospitalID);
                BindDrugClass();
            }
        }

        private void BindStockDept(string strHospitalID)
        {
            string  strflag = "";
            // With a Flag in the query string, the list depends on the user's rights; without one,
            // every stock department returned is listed with no rights check.
            if (Request.QueryString["Flag"] != null)
            {
                strflag = Request.QueryString["Flag"].ToString();
                BLL.Admin.UserPower UserPower = new BLL.Admin.UserPower();
                string strAccountID = "";
                // A missing AccountID leaves an empty account string for the rights and flag
                // lookups.
                if (Session["AccountID"] != null)
                {
                    strAccountID = Session["AccountID"].ToString().Trim();
                }
                //权限控制 
                string strRights = UserPower.getSysRights(strAccountID, strflag, strHospitalID);
                //当前用户如果有科室统计权限或是具备部门权限
                if ((strRights.IndexOf(",科室统计,") >= 0) || BLL.Stat.Stat_Materl.QueryFlag(strAccountID, strHospitalID))
                {
                    // This branch is reached when the rights string holds that entry with a comma
                    // on each side, or when QueryFlag returns true; otherwise only the user's own
                    // session department is offered.
                    DataTable DT_StatuionDept = BLL.Stat.Stat_Materl.Get_StockDept(Hidden_HospitalID.Value);
                    if (DT_StatuionDept != null && DT_StatuionDept.Rows.Count > 0)
                    {
                        for (int k = 0; k < DT_StatuionDept.Rows.Count; k++)
                        {
                            // Inserting at Items.Count appends, so departments keep the table's
                            // order after any items declared in markup.
                            DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(DT_StatuionDept.Rows[k]["deptname"].ToString(), DT_StatuionDept.Rows[k]["deptid"].ToString()));
                        }
                    }

                }
                else
                {
                    //否则 查询登陆用户的所在科室信息
                    DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(Session["DeptName"].ToString(), Session["DeptID"].ToString()));
                }
            }
            else
            {
                
                // This is the same fill as the rights branch, for pages opened without a Flag.
                DataTable DT_StatuionDept = BLL.Stat.Stat_Materl.Get_StockDept(Hidden_HospitalID.Value);
                if (DT_StatuionDept != null && DT_StatuionDept.Rows.Count > 0)
                {
                    for (int k = 0; k < DT_StatuionDept.Rows.Count; k++)
                    {
                        DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(DT_StatuionDept.Rows[k]["deptname"].ToString(), DT_StatuionDept.Rows[k]["deptid"].ToString()));
                    }
                }
            }
        }

        private void BindDrugClass()
        {
            // Unlike the other lists, drug classes are not filtered by hospital.
            DataTable DT_DrugClass = BLL.Stat.Stat_Materl.Get_DrugClass();
            if (DT_DrugClass != null && DT_DrugClass.Rows.Count > 0)
            {
                for (int k = 0; k < DT_DrugClass.Rows.Count; k++)
                {
                    this.DDL_Conditions_DrugFlag.Items.Insert(DDL_Conditions_DrugFlag.Items.Count, new ListItem(DT_DrugClass.Rows[k]["ClassName"].ToString(), DT_DrugClass.Rows[k]["ClassCode"].ToString()));
                }
            }
        }

        private void BindManufacturer(string strHospitalID)
        {
            DataTable DT_Manufacturer = BLL.Stat.Stat_Materl.Get_Manufacturer(strHospitalID);
            if (DT_Manufacturer != null && DT_Manufacturer.Rows.Count > 0)
            {
                for (int k = 0; k < DT_Manufacturer.Rows.Count; k++)
                {
                    this.DDL_Conditions_Manufacturer.Items.Insert(DDL_Conditions_Manufacturer.Items.Count, new ListItem(DT_Manufacturer.Rows[k]["ManufacturerName"].ToString(), DT_Manufacturer.Rows[k]["ManufacturerID"].ToString()));
                }
            }
        }
        //初始化授权帐户ItemId,查找G_S_Stat_User 表返回SItemID 


        private void BindSItemID(string strSubSysId,string strSStatID,string strHospitalID)
        {
            // Scheme IDs come from Stat_OBill here, while BindItemID uses a Stat_Materl method of
            // similar name.
            DataTable DT_SItemID = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(strSubSysId, strSStatID, strHospitalID);
            if (DT_SItemID != null && DT_SItemID.Rows.Count > 0)
            {
                for (int k = 0; k < DT_SItemID.Rows.Count; k++)
                {
                    // SItemID serves as both the shown text and the value.
                    this.DDL_SItemID.Items.Insert(DDL_SItemID.Items.Count,new ListItem(DT_SItemID.Rows[k]["SItemID"].ToString(),DT_SItemID.Rows[k]["SItemID"].ToString()));
                }
            }
        }

        [AjaxPro.AjaxMethodAttribute(AjaxPro.HttpSessionStateRequirement.Read)]
        public Boolean  Delete_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // A hospital ID other than the session's returns false before anything is deleted.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID))
            {
                return false;
            }
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, strHospitalID);
        }

        [AjaxPro.AjaxMethodAttribute(AjaxPro.HttpSessionStateRequirement.Read)]
        public Boolean Insert_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere,
                                            string strGroup, string strStatItem, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID))
            {
                return false;
            }
            // The caller's select text is followed directly by a fixed list of count and sum
            // aggregates whose aliases sit between | characters, so every inserted scheme carries
            // them.
            strSelect = strSelect + " count(*) |结账次数|,sum(InvoiceNum) |发票张数|,sum(RefundNum) |退费发票张数|,\r\n                              sum(RefundFee) |退费金额|,sum(NoInvoiceNum) |未打发票张数|,sum(NoInvoiceCost) |未打票费用|,\r\n                        sum(NoInvoiceFee) |未打票收入|,sum(Cost) |总费用|,sum(Fee) |总收入|,sum(PrnInvoiceNum) |补打发票张数|,\r\n                        sum(PrnInvoiceFee) |补打票收入| ";
            // The source is fixed to oDoct_Consultation, whatever the caller sends.
            string   strFrom = "oDoct_Consultation";
            Hashtable SQLValues = new Hashtable();
            SQLValues.Add("subSysId", strSubSysID);
            SQLValues.Add("sStatID", strSStatID);
            SQLValues.Add("sItemID", strSItemID);
            SQLValues.Add("sTitle", strSTitle);
            SQLValues.Add("sSelect", strSelect);
            SQLValues.Add("sFrom", strFrom);
            SQLValues.Add("swhere", strWhere);
            SQLValues.Add("sGroup", strGroup);
            // strStatItem is stored as the order column.
            SQLValues.Add("SOrder", strStatItem);
            SQLValues.Add("hospitalID", strHospitalID);
            return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(SQLValues);
        }

        [AjaxPro.AjaxMethodAttribute(AjaxPro.HttpSessionStateRequirement.Read)]
        public Boolean Update_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, 
                                            string strWhere, string strStatItem, string strGroup, string strHospitalID)
        {
            // Parameters run strWhere, strStatItem, strGroup here but strWhere, strGroup,
            // strStatItem in Insert_G_S_Stat_User, so each caller must match its own method's
            // order.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID))
            {
                return false;
            }
            // Only title, select, where, group and order are changed; the four key fields go in
            // the where list below.
            Hashtable SQLValues = new Hashtable();
            SQLValues.Add("sTitle", strSTitle);
            SQLValues.Add("sSelect", strSelect);
            SQLValues.Add("sWhere", strWhere);
            SQLValues.Add("sgroup", strGroup);
            SQLValues.Add("Sorder", strStatItem);
            // Each key becomes a quoted equality with single quotes doubled and null treated as
            // empty, so an item ID of O'K becomes sItemID='O''K'.
            string[] strWhere1 ={"subSysId='" + (strSubSysID ?? "").Replace("'", "''") + "'", 
                                    "sStatID='" + (strSStatID ?? "").Replace("'", "''") + "'", 
                                    "sItemID='" + (strSItemID ?? "").Replace("'", "''") + "'" , 
                                    "hospitalID='" + (strHospitalID ?? "").Replace("'", "''") + "'" 
                                    };

            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(SQLValues, strWhere1);
        }
        
        [AjaxPro.AjaxMethodAttribute(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // Returns null instead of a table when the hospital ID does not match the session.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return null;
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);
        }


        //查找统计方案项目ID
        [AjaxPro.AjaxMethodAttribute()]
        public void BindItemID(string strSubSysId, string strStatID, string strHospitalID)
        {
            // Clearing first keeps repeated calls from adding the same IDs twice.
            DDL_SItemID.Items.Clear();
            DataTable DT_ItemID = BLL.Stat.Stat_Materl.Get_SItemIDFrom_G_S_Stat_User(strSubSysId,strStatID ,strHospitalID);
            if (DT_ItemID != null && DT_ItemID.Rows.Count > 0)
            {
                for (int k = 0; k < DT_ItemID.Rows.Count; k++)
                {
                   // Appends each SItemID as both text and value, as BindSItemID does.
                   DDL_SItemID.Items.Insert(DDL_SItemID.Items.Count,new ListItem(DT_ItemID.Rows[k]["SItemID"].ToString(),DT_ItemID.Rows[k]["SItemID"].ToString()));
                }
            }
        }
    }

}

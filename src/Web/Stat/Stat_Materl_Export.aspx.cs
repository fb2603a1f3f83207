/*
 * Builds the query form for the materials outbound statistic and answers AjaxPro calls that read
 * and keep saved statistic items. On first load, Page_Load picks the title from the Flag query
 * value and fills in default dates and the hidden hospital, subsystem and statistic fields. It
 * then fills the department, saved-item, outbound-class, manufacturer, class and storehouse lists.
 * The Ajax methods each check the hospital ID with IsSessionHospital before calling Stat_OBill.
 * When a new item is inserted, a fixed aggregate column list and source name are added to what the
 * client sent.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BLL.Stat;
using System.Collections;
using System.Data;
using AjaxPro;

namespace Web.Stat
{
public partial class Stat_Materl_Export : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs on every request so that client script can call the methods marked with AjaxMethod.
        Utility.RegisterTypeForAjax(typeof(Stat_Materl_Export));
        string hospitalID = "";
        // The session check runs before Session["HospitalID"] is read.
        HisControl.HisLogin.ChkSession("");
        hospitalID = Session["HospitalID"].ToString();
        if (!IsPostBack)
        {
            if (Request.QueryString["Flag"] != null)
            {
                string strFlag = "";
                strFlag = Request.QueryString["Flag"].ToString();
                // Only the exact value INSTRM2 selects the returns variant of the title; any other
                // Flag gets the plain title. With no Flag at all, no title is added.
                if (strFlag == "INSTRM2")
                {
                    TitleTool1.Add("物资出库统计【返库】", "");
                }
                else
                {
                    TitleTool1.Add("物资出库统计", "");
                }
                // Keeps the raw flag in a text box so the page holds it on later requests.
                h_flag111.Text=strFlag;
            }
            DateTime dtMonthFirst;
            // The start date is midnight on the first of the current month. The stop date is the
            // current time, so the default range covers the month so far.
            dtMonthFirst = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            TB_StartDate.Text = dtMonthFirst.ToString("yyyy-MM-dd HH:mm:ss");
            TB_StopDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); 
            // BindStockDept reads Hidden_HospitalID.Value, and BindSItemID is given the two ID
            // fields, so all three must be set before those calls.
            Hidden_HospitalID.Value = hospitalID;
            Hidden_SubSysId.Value = "Materl";
            Hidden_SStatID.Value = "物资出库";
            BindStockDept(hospitalID);
            BindSItemID(Hidden_SubSysId.Value, Hidden_SStatID.Value, hospitalID); 
            BindExportClass(hospitalID);
            BindManufacturer(hospitalID);
            BindDrugClass();
            BindStoreHouse(hospitalID);
        }
    }

     /// <summary>
    /// 加载科室的函数
    /// </summary>
    private void BindStockDept(string strHospitalID)
    {
        string strFlag = "";
        // A Flag turns on rights checking, where the account's rights for that flag decide between
        // the full department list and the session's own department. Without a Flag, every
        // department from Stat_Materl.Get_StockDept is listed.
        if (Request.QueryString["Flag"] != null)
        {
            strFlag = Request.QueryString["Flag"].ToString();

        BLL.Admin.UserPower BllUser = new BLL.Admin.UserPower();

        string strAccountID = "";
        if (Session["AccountID"] != null)
        {
            strAccountID = Session["AccountID"].ToString().Trim();
        }

        string strRightvalue = BllUser.getSysRights(strAccountID,strFlag, strHospitalID);
        
            // Commas on both sides make only a whole entry in the rights string match. As an
            // alternative, QueryFlag can grant the full list.
            if (strRightvalue.IndexOf(",科室统计,") >= 0 || Stat_Materl.QueryFlag(strAccountID, strHospitalID))
            {
                DataTable dt = Stat_Materl.Get_StockDept(Hidden_HospitalID.Value);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Appending at Items.Count keeps the query's order. A null or empty table
                        // adds nothing.
                        DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(dt.Rows[i]["deptname"].ToString(),
                                                                                      dt.Rows[i]["deptid"].ToString()));
                    }
                }
            }
            else
            {
                // Without the right, the list gets only the session's department.
                DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(Session["DeptName"].ToString(),
                                                                                     Session["DeptID"].ToString()));

            }
   
       
        }
        else
        {
            DataTable dt = Stat_Materl.Get_StockDept(Hidden_HospitalID.Value);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(dt.Rows[i]["deptname"].ToString(),
                                                                                  dt.Rows[i]["deptid"].ToString()));
                }
            }
        }
    }


    /// <summary>
    /// 加载仓库的函数
    /// </summary>
    private void BindStoreHouse(string strHospitalID)
    {
        DataTable dt = Stat_Materl.Get_StoreHouse(strHospitalID);
        if (dt != null && dt.Rows.Count > 0)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // The storehouse name is both text and value.
                DDL_Conditions_StoreHouse.Items.Insert(DDL_Conditions_StoreHouse.Items.Count, new ListItem(dt.Rows[i]["StoreHouse"].ToString(),
                                                                                      dt.Rows[i]["StoreHouse"].ToString()));
            }
        }
    }

    /// <summary>
    /// 加载药品的函数
    /// </summary>
    private void BindDrugClass()
    {
        DataTable dt = Stat_Materl.Get_DrugClass();
        if (dt != null && dt.Rows.Count > 0)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Class names are shown and class codes are posted.
                DDL_Conditions_DrugFlag.Items.Insert(DDL_Conditions_DrugFlag.Items.Count, new ListItem(dt.Rows[i]["ClassName"].ToString(),
                                                                                      dt.Rows[i]["ClassCode"].ToString()));
            }
        }
    }

    private void BindManufacturer(string strHospitalID)
    {
        DataTable dt = Stat_Materl.Get_Manufacturer(strHospitalID);
        if (dt != null && dt.Rows.Count > 0)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Manufacturer names are shown and their IDs are posted.
                DDL_Conditions_Manufacturer.Items.Insert(DDL_Conditions_Manufacturer.Items.Count, new ListItem(dt.Rows[i]["ManufacturerName"].ToString(),
                                                                                      dt.Rows[i]["ManufacturerID"].ToString()));
            }
        }
    }

    private void BindExportClass(string strHospitalID)
    {
        DataTable dt = Stat_Materl.Get_ExportClass(strHospitalID);
        if (dt != null && dt.Rows.Count > 0)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Each outbound class string serves as both text and value.
                DDL_Conditions_ExportClass.Items.Insert(DDL_Conditions_ExportClass.Items.Count, new ListItem(dt.Rows[i]["ExportClass"].ToString(),
                                                                                     dt.Rows[i]["ExportClass"].ToString()));
            }
        }
    }
    /// <summary>
    /// 在DropDownList里绑定相关统计项
    /// </summary>
    private void BindSItemID(string strSubSysId, string strSStatID, string strHospitalID)
    {
        DataTable dt = Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(strSubSysId, strSStatID, strHospitalID);
        if (dt != null && dt.Rows.Count > 0)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Saved items appear by their SItemID, which is both text and value.
                DDL_SItemID.Items.Insert(DDL_SItemID.Items.Count, new ListItem(dt.Rows[i]["SItemID"].ToString(),
                                                                                     dt.Rows[i]["SItemID"].ToString()));
            }
        }

    }

    [AjaxMethod(HttpSessionStateRequirement.Read)]
    public bool Delete_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID,
        string strHospitalID)
    {
        // A hospital ID that fails the session check gives false without touching stored items.
        if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
        return Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, strHospitalID);
    }

    [AjaxMethod(HttpSessionStateRequirement.Read)]
    public bool Insert_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID,
        string strSTitle, string strSelect, string strWhere, string strGroup,
        string strStatItem, string strHospitalID)
    {
        if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
        // The aggregate columns are appended after the client's select text, so the client part
        // must end with a comma or be empty. For example, "DeptName," becomes "DeptName, count(*)
        // |结账次数|, …". The bar-delimited names are kept as they are.
        strSelect = strSelect + " count(*) |结账次数|,sum(InvoiceNum) |发票张数|,sum(RefundNum) |退费发票张数|,\r\n                              sum(RefundFee) |退费金额|,sum(NoInvoiceNum) |未打发票张数|,sum(NoInvoiceCost) |未打票费用|,\r\n                        sum(NoInvoiceFee) |未打票收入|,sum(Cost) |总费用|,sum(Fee) |总收入|,sum(PrnInvoiceNum) |补打发票张数|,\r\n                        sum(PrnInvoiceFee) |补打票收入| ";
        // The source is fixed here rather than taken from the client.
        string strFrom = "oDoct_Consultation";
        Hashtable ht = new Hashtable();
        ht.Add("subSysId", strSubSysID);
        ht.Add("sStatID", strSStatID);
        ht.Add("sItemID", strSItemID);
        ht.Add("sTitle", strSTitle);
        ht.Add("sSelect", strSelect);
        ht.Add("sFrom", strFrom);
        ht.Add("swhere", strWhere);
        ht.Add("sGroup", strGroup);
        // strStatItem is stored under SOrder, and the hospital ID is stored alongside the other
        // identifying values.
        ht.Add("SOrder", strStatItem);
        ht.Add("hospitalID", strHospitalID);
        return Stat_OBill.Insert_G_S_Stat_User(ht);
    }

    [AjaxMethod(HttpSessionStateRequirement.Read)]
    public bool Update_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID,
        string strSTitle, string strSelect, string strWhere, string strStatItem,
        string strGroup, string strHospitalID)
    {
        if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
        // Only the editable fields go into the table. Unlike the insert path, strSelect is stored
        // as given, without the appended aggregates.
        Hashtable ht = new Hashtable();
        ht.Add("sTitle", strSTitle);
        ht.Add("sSelect", strSelect);
        ht.Add("sWhere", strWhere);
        ht.Add("sgroup", strGroup);
        ht.Add("Sorder", strStatItem);

        // The four identifying values become quoted equalities, for example sStatID='物资出库', after
        // EscapeSql doubles any single quotes.
        string[] strSqlKey = { "subSysId='" + EscapeSql(strSubSysID) + "'", "sStatID='" + EscapeSql(strSStatID) + "'"
                                , "sItemID='" + EscapeSql(strSItemID) + "'", "hospitalID='" + EscapeSql(strHospitalID) +"'" };
        return Stat_OBill.Update_G_S_Stat_User(ht, strSqlKey);
    }

    private static string EscapeSql(string value)
    {
        // A single quote becomes two, so a'b turns into a''b. Null passes through unchanged.
        return value == null ? null : value.Replace("'", "''");
    }

    [AjaxMethod(HttpSessionStateRequirement.Read)]
    public DataTable Get_G_S_Stat_User(string strSubSysId,
        string strStatID, string strItemID, string strHospitalID)
    {
        // Gives null when the session check fails; otherwise it returns the table from Stat_OBill,
        // whose argument order begins with the hospital ID.
        if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return null;
        return Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);
    }
}
}

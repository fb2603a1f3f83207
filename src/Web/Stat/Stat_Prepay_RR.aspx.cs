/*
 * Code-behind for the prepaid-deposit statistics page. On first load it fills the hospital,
 * payment-type, fee-type and saved-report dropdowns, and hospital changes rebind them. Methods
 * registered with AjaxPro let client script read, insert, update and delete a user's saved report
 * settings through BLL.Stat.Stat_OBill. Each of those calls first checks the hospital id with
 * HisLogin.IsSessionHospital. The hidden fields for subsystem, statistic id and hospital carry the
 * keys that the rebinding and Ajax calls use.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Web.Stat
{
public partial class Stat_Prepay_RR : System.Web.UI.Page
{
    public string ConfigFlag = "1";
    public string SItemID = "";

    protected void Page_Load(object sender, EventArgs e)
    {

        // Registers this page type with AjaxPro so the members marked AjaxMethod can be called
        // from client script.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Prepay_RR));
        HisControl.HisLogin.ChkSession("");
        HidConfigFlag.Value = "1";
        // When the query string has no ConfigFlag, the field becomes null and only HidConfigFlag
        // keeps the default "1".
        ConfigFlag = Request.QueryString["ConfigFlag"];

        if (ConfigFlag != null)
        {
            this.HidConfigFlag.Value = ConfigFlag.ToString();
        }

        if (Request.QueryString["SItemID"] != null)
        {
            SItemID = Request.QueryString["SItemID"].ToString();
        }

        string strHospitalID = "";

        TitleTool1.Add("预交金收退统计", "");

        // Runs only on the first request, and view state keeps the lists on postbacks. Later
        // hospital changes are rebound by DDL_HospitalID_SelectedIndexChanged.
        if (!IsPostBack)
        {
            // The range runs from the first day of the current month at 00:00:00 to today at
            // 23:59:59. If it is 14:05 on the 17th, the range is the 1st 00:00:00 to the 17th
            // 23:59:59.
            TB_StartDate.Text = (new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1)).ToString("yyyy-MM-dd HH:mm:ss");
            TB_StopDate.Text = DateTime.Now.ToString("yyyy-MM-dd 23:59:59");

            this.Hidden_SubSysId.Value = "PREPAY";
            this.Hidden_SStatID.Value = "预交金收退";
            // The hospital list must be bound first, because its selected value keys every list
            // bound after it.
            BindHospitalID();
            strHospitalID = DDL_HospitalID.SelectedValue;
            BindPaymentType(strHospitalID);
            BindG_S_FeeType(strHospitalID);
            this.Hidden_HospitalID.Value = strHospitalID;
            BindSItemID(this.Hidden_SubSysId.Value, this.Hidden_SStatID.Value, strHospitalID);
        }
    }

    private void BindG_S_FeeType(string strHospitalID)
    {
        // Clearing is required because the hospital-change handler calls this again, and without
        // it items would pile up.
        DDL_Conditions_FeeType.Items.Clear();
        DataTable dt = BLL.Stat.Stat_Prepay.Get_G_B_Fee_Type(strHospitalID);
        // The placeholder item with value "-1" is always first, even when the query returns null
        // or no rows.
        DDL_Conditions_FeeType.Items.Insert(DDL_Conditions_FeeType.Items.Count, new ListItem("请选择", "-1"));
        if (dt != null && dt.Rows.Count > 0)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DDL_Conditions_FeeType.Items.Insert(DDL_Conditions_FeeType.Items.Count, new ListItem(dt.Rows[i]["FeeType"].ToString(), dt.Rows[i]["FeeType"].ToString()));
            }
        }
    }
    private void BindPaymentType(string strHospitalID)
    {
        DDL_Conditions_PaymentType.Items.Clear();
        DataTable dt = BLL.Stat.Stat_Prepay.Get_PaymentType(strHospitalID);
        DDL_Conditions_PaymentType.Items.Insert(DDL_Conditions_PaymentType.Items.Count, new ListItem("请选择", "-1"));
        if (dt != null && dt.Rows.Count > 0)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DDL_Conditions_PaymentType.Items.Insert(DDL_Conditions_PaymentType.Items.Count, new ListItem(dt.Rows[i]["paymenttype"].ToString(), dt.Rows[i]["paymenttype"].ToString()));
            }
        }
    }

    private void BindHospitalID()
    {
        string This_UserLevel = "";
        if (This_UserLevel != "")
        {
            DataTable dt = BLL.Stat.Stat_Prepay.Get_HospitalID();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_HospitalID.Items.Insert(DDL_HospitalID.Items.Count, new ListItem(dt.Rows[i]["hospitalid"].ToString(), dt.Rows[i]["hospitalid"].ToString()));
                }
            }
        }
        else
        {
            // Only the session's hospital id is added. A missing Session["hospitalid"] throws
            // NullReferenceException here.
            DDL_HospitalID.Items.Insert(DDL_HospitalID.Items.Count, new ListItem(Session["hospitalid"].ToString(), Session["hospitalid"].ToString()));
        }

    }

    private void BindSItemID(string strSubSysId, string strSStatID, string strHospitalID)
    {
        DDL_SItemID.Items.Clear();
        DDL_SItemID.Items.Insert(DDL_SItemID.Items.Count, new ListItem("请选择", "-1"));
        // Lists the SItemID values saved for this subsystem, statistic and hospital, after a "-1"
        // placeholder.
        DataTable dt = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(strSubSysId, strSStatID, strHospitalID);
        if (dt != null && dt.Rows.Count > 0)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DDL_SItemID.Items.Insert(DDL_SItemID.Items.Count, new ListItem(dt.Rows[i]["SItemID"].ToString(), dt.Rows[i]["SItemID"].ToString()));
            }
        }
    }

    /// <summary>
    /// 删除某个人的自定义报表设置的详细参数
    /// </summary>
    [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
    public bool Delete_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
    {
        // Returns false without calling the business layer when the hospital id fails the session
        // check.
        if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
        return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, strHospitalID);
    }

    /// <summary>
    /// 添加或增加某人自定义报表的“详细设置”中的参数到G_S_Stat_User表中
    /// </summary>
    [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
    public bool Insert_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strGroup, string strStatItem, string strHospitalID)
    {
        if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
        // Appends a fixed list of aggregate columns, each followed by a label between pipe
        // characters. The list is joined directly after the caller's select text, so non-empty
        // caller text must end with its own separator.
        strSelect += " count(*) |结账次数|,sum(InvoiceNum) |发票张数|,sum(RefundNum) |退费发票张数|,\r\n                              sum(RefundFee) |退费金额|,sum(NoInvoiceNum) |未打发票张数|,sum(NoInvoiceCost) |未打票费用|,\r\n                        sum(NoInvoiceFee) |未打票收入|,sum(Cost) |总费用|,sum(Fee) |总收入|,sum(PrnInvoiceNum) |补打发票张数|,\r\n                        sum(PrnInvoiceFee) |补打票收入| ";
        StringBuilder fromtablename = new StringBuilder();
        // sFrom is always this fixed table name, whatever the caller sends.
        fromtablename.Append("oDoct_Consultation");
        Hashtable ht = new Hashtable();
        ht.Add("subSysId", strSubSysID);
        ht.Add("sStatID", strSStatID);
        ht.Add("sItemID", strSItemID);
        ht.Add("sTitle", strSTitle);
        ht.Add("sSelect", strSelect);
        ht.Add("sFrom", fromtablename.ToString());
        ht.Add("swhere", strWhere);
        ht.Add("sGroup", strGroup);
        // The caller's strStatItem value is stored under the SOrder key.
        ht.Add("SOrder", strStatItem);
        ht.Add("hospitalID", strHospitalID);
        return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(ht);
    }

    /// <summary>
    /// 更新G_S_Stat_User表中的自定义报表参数值
    /// </summary>
    [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
    public bool Update_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strStatItem, string strGroup, string strHospitalID)
    {
        if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
        Hashtable htColValue = new Hashtable();
        htColValue.Add("sTitle", strSTitle);
        htColValue.Add("sSelect", strSelect);
        htColValue.Add("sWhere", strWhere);
        htColValue.Add("sgroup", strGroup);
        htColValue.Add("Sorder", strStatItem);
        // Every key value is quoted through SqlQuote. For example, a subsystem value of A'B
        // becomes subSysId='A''B'.
        string[] strWhereArr = { "subSysId='" + SqlQuote(strSubSysID) + "'", "sStatID='" + SqlQuote(strSStatID) + "'", "sItemID='" + SqlQuote(strSItemID) + "'", "hospitalID='" + SqlQuote(strHospitalID) + "'" };
        return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(htColValue, strWhereArr);
    }

    /// <summary>
    /// 转义SQL字符串中的单引号
    /// </summary>
    private static string SqlQuote(string strValue)
    {
        // Doubles each single quote and returns null for null input. In the concatenation above, a
        // null is treated as empty, which gives subSysId=''.
        return strValue == null ? null : strValue.Replace("'", "''");
    }

    /// <summary>
    /// 查询某个人自定义报表的某个项目的详细设置中的参数
    /// </summary>
    [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
    public DataTable Get_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
    {
        // Returns null instead of a table when the hospital id fails the session check.
        if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return null;
        return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);
    }
    /// <summary>
    /// 根据权限查出当前用户可以访问的统计编号 并且绑定到DropDownList中
    /// </summary>
    [AjaxPro.AjaxMethod]
    public void BindItemID(string strSubSysId, string strStatID, string strHospitalID)
    {
        // Unlike BindSItemID, this reads through Stat_Drug and adds no "-1" placeholder.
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
    /// <summary>
    /// 当统计医院改变的时候
    /// </summary>
    protected void DDL_HospitalID_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Rebinds the lists that depend on the hospital, in the same order as on first load. It
        // also updates Hidden_HospitalID so client-side Ajax calls use the new hospital.
        string strHospitalID = DDL_HospitalID.SelectedValue;
        BindPaymentType(strHospitalID);
        BindG_S_FeeType(strHospitalID);
        this.Hidden_HospitalID.Value = strHospitalID;
        BindSItemID(this.Hidden_SubSysId.Value, this.Hidden_SStatID.Value, strHospitalID);
    }

}
}

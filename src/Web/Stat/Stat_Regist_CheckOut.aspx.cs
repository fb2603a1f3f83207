/*
 * Backs a page for registration checkout statistics. It reads ConfigFlag and SItemID from the
 * query string, sets default dates and fills the operator dropdowns on first load. It also exposes
 * AjaxPro methods that save, change, fetch and remove stored statistic definitions, keyed by
 * subsystem, statistic name, item and hospital. Insert adds a fixed aggregate column list over
 * obill_checkout_master to each new definition. Each Ajax method first asks
 * HisLogin.IsSessionHospital to accept the given hospitalID.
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

namespace Web.Stat
{
    public class Stat_Regist_CheckOut : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected UserControl UCProgress1;
        protected HtmlForm form1;
        protected DropDownList DDL_SItemID;
        protected TextBox Txt_STitle;
        protected TextBox Txt_HospitalID;
        protected RadioButton RBL_C_CheckoutDate;
        protected RadioButton RBL_C_TallyDate;
        protected HtmlSelect ddl_C_Date;
        protected TextBox Txt_StartDate;
        protected TextBox Txt_StopDate;
        protected DropDownList DDL_OperatorNo;
        protected DropDownList DDL_TallyOperator;
        protected HiddenField Hidden_HospitalID;
        protected HiddenField Hidden_SubSysId;
        protected HiddenField Hidden_SStatID;
        protected TextBox Txt_SItemID;
        protected Web.UserCtrl.TitleTool TitleTool1;
        protected HiddenField HidConfigFlag;

        /// <summary>
        /// Starts as "1", but Page_Load assigns the raw query value, so it becomes null when the
        /// ConfigFlag parameter is absent; HidConfigFlag keeps the "1" default instead.
        /// </summary>
        public string ConfigFlag = "1";
        /// <summary>
        /// Stays empty unless the request carries an SItemID query parameter.
        /// </summary>
        public string SItemID = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");
            // The hidden field is set to "1" first and is overwritten only when the query string
            // has ConfigFlag, so ?ConfigFlag=0 yields "0" and no parameter yields "1".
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
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Regist_CheckOut));
            TitleTool1.Add("门诊挂号结账统计", "");
            if (!IsPostBack)
            {
                BindData();
            }
        }

        protected void BindData()
        {
            string hospitalID = Session["HospitalID"].ToString();//医院编号
            DateTime dt = DateTime.Now; //获取当前系统日期信息
            // The default range runs from midnight on the first of this month to today at a fixed
            // end-of-day time.
            DateTime dt1 = new DateTime(dt.Year, dt.Month, 1);//月初

            Txt_StartDate.Text = dt1.ToString("yyyy-MM-dd HH:mm:ss");
            Txt_StopDate.Text = dt.ToString("yyyy-MM-dd 23:59:59");

            Hidden_HospitalID.Value = hospitalID;
            Hidden_SubSysId.Value = "Regist";
            // Keep these literals identical to the ones passed to Get_SItemIDFrom_G_S_Stat_User
            // below, so the listed items belong to these keys.
            Hidden_SStatID.Value = "门诊挂号结账";
            
            //绑统统计项目
            DataTable dtItem = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("Regist", "门诊挂号结账", hospitalID);        
            DDL_SItemID.DataSource = dtItem;
            DDL_SItemID.DataTextField = "SItemID";
            DDL_SItemID.DataValueField = "SItemID";
            DDL_SItemID.DataBind();
            InsertDDL(DDL_SItemID, "请选择");


            Txt_HospitalID.Text = hospitalID;

            DataTable Dt_Name = null;
            //操作员列表
            Dt_Name = BLL.Stat.Stat_OBill.Get_OperatorNo(hospitalID,"B1");
            DDL_OperatorNo.DataSource = Dt_Name;
            DDL_OperatorNo.DataValueField = "WorkerID";
            DDL_OperatorNo.DataTextField = "Name";
            DDL_OperatorNo.DataBind();
            // DDLAddAttr adds the placeholder itself, so no InsertDDL call follows here, unlike
            // the tally list.
            DDLAddAttr(DDL_OperatorNo, Dt_Name);

            //记账员列表
            DDL_TallyOperator.DataSource = BLL.Stat.Stat_OBill.Get_OperatorNo(hospitalID, "B2");
            DDL_TallyOperator.DataValueField = "WorkerID";
            DDL_TallyOperator.DataTextField = "Name";
            DDL_TallyOperator.DataBind();
            InsertDDL(DDL_TallyOperator, "请选择");

        }

        protected void InsertDDL(DropDownList ddl, string text)
        {
            // The placeholder value is "-1" here, not an empty string, so a check for an unchosen
            // operator must compare against "-1".
            ddl.Items.Insert(0, new ListItem(text, "-1"));
        }

        /// <summary>
        /// Copies wangCode and phoneticCode from each row onto the matching item as HTML
        /// attributes. This relies on item i having come from row i, which holds only if it runs
        /// right after DataBind and before any insertion. The placeholder is added after the loop
        /// with empty attributes, so 3 rows give the placeholder plus 3 items that each carry their
        /// attributes.
        /// </summary>
        protected void DDLAddAttr(DropDownList ddlist, DataTable dt)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ddlist.Items[i].Attributes.Add("wangCode", dt.Rows[i]["wangCode"].ToString());
                ddlist.Items[i].Attributes.Add("phoneticCode", dt.Rows[i]["phoneticCode"].ToString());
            }
            InsertDDL(ddlist, "请选择");
            ddlist.Items[0].Attributes.Add("wangCode", "");
            ddlist.Items[0].Attributes.Add("phoneticCode", "");
        }


        /// <summary>
        /// Returns false without calling the BLL when IsSessionHospital rejects the hospital.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID))
            {
                return false;
            }
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User( subSysId,  sStatID,  sItemID,  hospitalID);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string subSysId, string sStatID, string sItemID,string sTitle, string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            // The client's text comes first and the fixed list is joined straight after it. For
            // example, "a," becomes "a, count(*) |...|" and so on. Aliases in the stored text sit
            // between pipe characters.
            sSelect += " count(*) |结账次数|,sum(InvoiceNum) |发票张数|,sum(RefundNum) |退费发票张数|,\r\n"
                      + "                              sum(RefundFee) |退费金额|,sum(NoInvoiceNum) |未打发票张数|,sum(NoInvoiceCost) |未打票费用|,\r\n"
                      + "                        sum(NoInvoiceFee) |未打票收入|,sum(Cost) |总费用|,sum(Fee) |总收入|,sum(PrnInvoiceNum) |补打发票张数|,\r\n"
                      + "                        sum(PrnInvoiceFee) |补打票收入| ";

            // Every new definition is tied to this table, and no sLink key is added.
            string strSQlFrom = "obill_checkout_master";

            Hashtable hashtable = new Hashtable();
            hashtable.Add("subSysId", subSysId);
            hashtable.Add("sStatID", sStatID);
            hashtable.Add("sItemID", sItemID);
            hashtable.Add("sTitle", sTitle);
            hashtable.Add("sSelect", sSelect);
            hashtable.Add("sFrom", strSQlFrom);
            hashtable.Add("swhere", swhere);
            hashtable.Add("sGroup", sGroup);
            hashtable.Add("SOrder", stat_Item);
            hashtable.Add("hospitalID", hospitalID);
            return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User( hashtable);

        }

        /// <summary>
        /// The key spellings differ in case from Insert's (sWhere, sgroup, Sorder), and default
        /// Hashtable keys are case-sensitive. sSelect is stored as sent, without the list that
        /// Insert appends.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            Hashtable hashtable = new Hashtable();
            hashtable.Add("sTitle", sTitle);
            hashtable.Add("sSelect", sSelect);
            hashtable.Add("sWhere", swhere);
            hashtable.Add("sgroup", sGroup);
            hashtable.Add("Sorder", stat_Item);

            // With quotes doubled, a'b becomes sItemID='a''b', and a null key becomes an empty
            // quoted value.
            string[] strSql = { "subSysId='" + EscapeSql(subSysId) + "'",
                "sStatID='" + EscapeSql(sStatID) + "'",
                "sItemID='" + EscapeSql(sItemID) + "'",
                "hospitalID='" + EscapeSql(hospitalID) + "'" };
            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(hashtable, strSql);

        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            // A rejected hospital returns null, not an empty table.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return null;
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(hospitalID, subSysId, sStatID, sItemID);
        }

        /// <summary>
        /// Null in, null out; otherwise each ' becomes ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}

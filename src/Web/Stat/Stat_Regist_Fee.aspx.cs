/*
 * Backs the outpatient registration fee statistics page. On every request, Page_Load checks the
 * session, registers the AjaxPro proxies, adds the page title and sets a flag from the account's
 * access rows; it calls Bind only on the first GET. Bind fills the default date range, the hidden
 * ids and the filter drop-downs, and DDLAddAttr tags each item with the search codes from its data
 * row. The AjaxPro methods load, add, change and delete saved statistic items in G_S_Stat_User,
 * and each one refuses a hospital id that does not match the session.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using HisControl;
using BLL.Stat;

namespace Web.Stat
{
    public partial class Stat_Regist_Fee : System.Web.UI.Page
    {
        /// <summary>
        /// The "1" default is replaced by the ConfigFlag query value on every load, which is null
        /// when the parameter is absent.
        /// </summary>
        public string ConfigFlag = "1";
        public string SItemID = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            // The session is checked first, before any query-string or session value is read.
            HisLogin.ChkSession("");
            HidConfigFlag.Value = "1";
            ConfigFlag = Request.QueryString["ConfigFlag"];
            if (ConfigFlag != null)
            { HidConfigFlag.Value = ConfigFlag.ToString(); }
            if (Request.QueryString["SItemID"] != null)
            {
                SItemID = Request.QueryString["SItemID"].ToString();
            }
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Regist_Fee));
            // Unlike the first-load bindings, the title is added on every request, postbacks
            // included.
            TitleTool1.Add("门诊挂号收费统计", "");
            // hidAccount tells the client whether getAccess returned any rows for this account: it
            // is "0" by default and "1" when at least one row exists. An account missing from the
            // session is sent as an empty id.
            hidAccount.Value = "0";
            string accountId = "";
            if (Session["AccountID"] != null)
            {
                accountId = HttpContext.Current.Session["AccountID"].ToString().Trim();
            }
            DataTable dt = BLL.Stat.Stat_OBill.getAccess(accountId, Session["HospitalID"].ToString());
            if (dt.Rows.Count > 0)
            {
                hidAccount.Value = "1";
            }
            if (!IsPostBack)
            {
                // Bind adds placeholders and attributes to freshly bound lists, so it runs only on
                // the first GET to avoid repeating them.
                Bind();
            }
        }
        //绑定
        protected void Bind()
        {
            string strHospitalID = Session["HospitalID"].ToString();
            //开始时间
            DateTime DT = System.DateTime.Now;
            DateTime StartDate;
            // Both bounds come from the same DT, so they agree on the month: the start is day 1 at
            // 00:00:00 and the stop is today with the fixed time 23:59:59.
            StartDate = new DateTime(DT.Year, DT.Month, 1);
            Txt_StartDate.Text = StartDate.ToString("yyyy-MM-dd HH:mm:ss");
            // 结束时间
            Txt_StopDate.Text = DT.ToString("yyyy-MM-dd 23:59:59");
            Hidden_HospitalID.Value = strHospitalID;   
            Hidden_SubSysId.Value = "Regist";
            Hidden_SStatID.Value = "门诊挂号收费";
            
            //绑定统计项目
            DDL_SItemID.DataSource = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("Regist", "门诊挂号收费", strHospitalID);
            DDL_SItemID.DataTextField = "SItemID";
            DDL_SItemID.DataValueField = "SItemID";
            DDL_SItemID.DataBind();
            // InsertDDL must follow DataBind, which replaces the list's items; the placeholder it
            // adds carries the value -1.
            InsertDDL(DDL_SItemID, "请选择");
            Txt_HospitalID.Text = strHospitalID;
            
            //绑定费用类型
            DDL_FeeType.DataSource = BLL.Stat.Stat_OBill.Get_G_S_FeeType(strHospitalID);
            DDL_FeeType.DataTextField = "FeeType";
            DDL_FeeType.DataValueField = "FeeType";
            DDL_FeeType.DataBind();
            InsertDDL(DDL_FeeType, "请选择");
            //绑定开单科室OrderDept
            DataTable dtDept = BLL.Stat.Stat_OBill.Get_OrderDept(strHospitalID);

            // The order and perform department lists both use the deptName and deptID columns.
            // DDLAddAttr must receive the same table that was bound, so that row i lines up with
            // item i.
            DDL_OrderDept.DataSource = dtDept;
            DDL_OrderDept.DataTextField = "deptName";
            DDL_OrderDept.DataValueField = "deptID";
            DDL_OrderDept.DataBind();
            DDLAddAttr(DDL_OrderDept, dtDept);

            //绑定执行科室PerformDept
            dtDept = BLL.Stat.Stat_OBill.Get_PerformDept(strHospitalID);

            DDL_PerformDept.DataSource = dtDept;
            DDL_PerformDept.DataTextField = "deptName";
            DDL_PerformDept.DataValueField = "deptID";
            DDL_PerformDept.DataBind();
            DDLAddAttr(DDL_PerformDept, dtDept);

            //绑定收费员OperatorNo
            dtDept = BLL.Stat.Stat_OBill.Get_OperatorNo(strHospitalID, "B1");
            // WorkerID is the value and Name is the text; the "B1" argument is passed to
            // Get_OperatorNo unchanged.
            DDL_OperatorNo.DataSource = dtDept;
            DDL_OperatorNo.DataValueField = "WorkerID";
            DDL_OperatorNo.DataTextField = "Name";
            DDL_OperatorNo.DataBind();
            DDLAddAttr(DDL_OperatorNo, dtDept);

            //绑定物价级别
            DataTable d_Dt = null;
            d_Dt = BLL.Stat.Stat_OBill.Get_G_B_Price_Class(strHospitalID);
            DDL_PriceClass.DataSource = d_Dt;
            DDL_PriceClass.DataTextField = "className";
            DDL_PriceClass.DataValueField = "classCode";
            DDL_PriceClass.DataBind();
            DDLAddAttr(DDL_PriceClass, d_Dt);

            //绑定发票类型
            DataTable d_dt = null;
            d_dt = BLL.Stat.Stat_OBill.Get_G_B_obill_invoice_class(strHospitalID);
            DDL_InvoiceClass.DataSource = d_dt;
            DDL_InvoiceClass.DataTextField = "classname";
            DDL_InvoiceClass.DataValueField = "classCode";
            DDL_InvoiceClass.DataBind();
            DDLAddAttr(DDL_InvoiceClass, d_dt);
        }
        //下拉控件插入第一条默认的请选择项
        protected void InsertDDL(DropDownList ddl, string text)
        {
            ddl.Items.Insert(0, new ListItem(text, "-1"));
        }
        //为下拉列表下的每一项设置属性
        protected void DDLAddAttr(DropDownList ddlist, DataTable dt)
        {
            // Relies on item i having been bound from row i, so it must run right after DataBind
            // and before any other insert. Each table must carry wangCode and phoneticCode
            // columns.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ddlist.Items[i].Attributes.Add("wangCode", dt.Rows[i]["wangCode"].ToString());
                ddlist.Items[i].Attributes.Add("phoneticCode", dt.Rows[i]["phoneticCode"].ToString());
            }
            // The placeholder goes in last. For example, three rows give items 0 to 2 their codes;
            // the insert shifts those items to 1 to 3, and the new item 0 gets empty codes, so
            // every item carries both attributes.
            InsertDDL(ddlist, "请选择");
            ddlist.Items[0].Attributes.Add("wangCode", "");
            ddlist.Items[0].Attributes.Add("phoneticCode", "");
        }
        #region 自定义动态方法
        /// <summary>
        /// 在G_S_Stat_User表中插入选项数据
        /// </summary>
        /// <param name="subSysId"></param>
        /// <param name="sStatID"></param>
        /// <param name="sItemID"></param>
        /// <param name="sTitle"></param>
        /// <param name="sSelect"></param>
        /// <param name="swhere"></param>
        /// <param name="sGroup"></param>
        /// <param name="stat_Item"></param>
        /// <param name="hospitalID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(
            string subSysId
            , string sStatID
            , string sItemID
            , string sTitle
            , string sSelect
            , string swhere
            , string sGroup
            , string stat_Item
            , string hospitalID)
        {
            // Unlike the drug import page, the caller's hospital id is kept but must match the
            // session's; otherwise false is returned and nothing is inserted.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            Hashtable ht = new Hashtable();
            ht.Add("subSysId", subSysId);
            ht.Add("sStatID", sStatID);
            ht.Add("sItemID", sItemID);
            ht.Add("sTitle", sTitle);
            ht.Add("swhere", swhere);
            ht.Add("sGroup", sGroup);
            // stat_Item is stored under the SOrder key.
            ht.Add("SOrder", stat_Item);
            ht.Add("hospitalID", hospitalID);
            return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(ht);
        }
     
        /// <summary>
        /// 在G_S_Stat_User表中更新选项数据
        /// </summary>
        /// <param name="subSysId"></param>
        /// <param name="sStatID"></param>
        /// <param name="sItemID"></param>
        /// <param name="sTitle"></param>
        /// <param name="sSelect"></param>
        /// <param name="swhere"></param>
        /// <param name="sGroup"></param>
        /// <param name="stat_Item"></param>
        /// <param name="hospitalID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(
            string subSysId
            , string sStatID
            , string sItemID
            , string sTitle
            , string sSelect
            , string swhere
            , string sGroup
            , string stat_Item
            , string hospitalID)
        {
            // A hospital that does not match the session returns false before any update is built.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            Hashtable ht = new Hashtable();
            ht.Add("sTitle", sTitle);
            ht.Add("sWhere", swhere);
            ht.Add("sgroup", sGroup);
            ht.Add("Sorder", stat_Item);
            // The identifying keys become quoted equality fragments, with single quotes doubled by
            // SqlQuote, while the Hashtable carries only the four columns to change.
            string[] s = 
            {
                "subSysId='"+SqlQuote(subSysId)+"'",
                "sStatID='"+SqlQuote(sStatID)+"'",
                "sItemID='"+SqlQuote(sItemID)+"'",
                "hospitalID='"+SqlQuote(hospitalID)+"'",    
            };
            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(ht, s);
        }
        /// <summary>
        /// 转义条件值中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlQuote(string value)
        {
            // Null maps to an empty string, so a missing key is compared against '' instead of
            // raising an error.
            return value == null ? "" : value.Replace("'", "''");
        }
        /// <summary>
        /// 根据统计模块编号、统计模板编号、选项编号、医院編號獲得G_S_Stat_User表信息
        /// </summary>
        /// <param name="subSysId"></param>
        /// <param name="sStatID"></param>
        /// <param name="sItemID"></param>
        /// <param name="hospitalID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return null;
            // The hospital id is passed first to the BLL, ahead of the subsystem, template and
            // item ids.
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(hospitalID, subSysId, sStatID, sItemID);
        }
        /// <summary>
        /// 删除G_S_Stat_User表的数据项
        /// </summary>
        /// <param name="subSysId">模块编号</param>
        /// <param name="sStatID">模板编号</param>
        /// <param name="sItemID">选项编号</param>
        /// <param name="hospitalID">医院编号</param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            // A mismatched hospital returns false and the BLL delete is never called.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(subSysId, sStatID, sItemID, hospitalID);
        }
        #endregion
    }
}

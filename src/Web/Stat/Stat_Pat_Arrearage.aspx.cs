/*
 * Serves the inpatient arrears statistics page and lets client script manage saved statistic
 * definitions. Page_Load runs the session check and registers the class with AjaxPro on every
 * request, then calls Bind only on the first load. Bind fills the date range, the hidden hospital,
 * subsystem and statistic fields, and two dropdowns. The AjaxMethod members first compare the
 * given hospitalID with the session hospital. On a mismatch they return false or null; otherwise
 * they pass their arguments to Stat_OBill, keyed by subsystem, statistic, item and hospital.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BLL.Stat;
using AjaxPro;
using Web.UserCtrl;


namespace Web.Stat
{
    public class Stat_Pat_Arrearage : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected TitleTool TitleTool1;
        protected DropDownList DDL_SItemID;
        protected TextBox Txt_STitle;
        protected TextBox Txt_HospitalID;
        protected RadioButton RBL_C_DischargeDate;
        protected RadioButton RBL_C_AdmissionDate;
        protected RadioButton RBL_C_OperDate;
        protected RadioButton RBL_C_SettledOperDate;
        protected TextBox Txt_StartDate;
        protected TextBox Txt_StopDate;
        protected TextBox Txt_Fee;
        protected TextBox Txt_AdmissionDept;
        /// <summary>
        /// Each lookup filter from here to the occupation filter is a text box, a hidden field and
        /// an AutoCompleteExtender; this class never reads any of them on the server.
        /// </summary>
        protected HiddenField Hidden_AdmissionDept;
        protected AjaxControlToolkit.AutoCompleteExtender acName;
        protected TextBox Txt_AdmissionWard;
        protected HiddenField Hidden_AdmissionWard;
        protected AjaxControlToolkit.AutoCompleteExtender ac_AdmissionWard;
        protected TextBox Txt_DischargeDept;
        protected HiddenField Hidden_DischargeDept;
        protected AjaxControlToolkit.AutoCompleteExtender ac_DischargeDept;
        protected TextBox Txt_DischargeWard;
        protected HiddenField Hidden_DischargeWard;
        protected AjaxControlToolkit.AutoCompleteExtender ac_DischargeWard;
        protected TextBox Txt_AttendDoctor;
        protected HiddenField Hidden_AttendDoctor;
        protected AjaxControlToolkit.AutoCompleteExtender ac_AttendDoctor;
        protected TextBox Txt_OnDutyDoctor;
        protected HiddenField Hidden_OnDutyDoctor;
        protected AjaxControlToolkit.AutoCompleteExtender ac_OnDutyDoctor;
        protected TextBox Txt_Guarantor;
        protected HiddenField Hidden_Guarantor;
        protected AjaxControlToolkit.AutoCompleteExtender ac_Guarantor;
        protected TextBox Txt_Operator;
        protected HiddenField Hidden_Operator;
        protected AjaxControlToolkit.AutoCompleteExtender ac_Operator;
        protected TextBox Txt_PatientID;
        protected DropDownList DDL_FeeType;
        protected TextBox Txt_Occupation;
        protected HiddenField Hidden_Occupation;
        protected AjaxControlToolkit.AutoCompleteExtender ac_Occupation;
        protected DropDownList DDL_SettledFlag;
        /// <summary>
        /// Bind fills these three hidden fields on first load, and view state keeps them on
        /// postbacks.
        /// </summary>
        protected HiddenField Hidden_HospitalID;
        protected HiddenField Hidden_SubSysId;
        protected HiddenField Hidden_SStatID;
        protected TextBox Txt_SItemID;

        #region 页面加载

        protected void Page_Load(object sender, EventArgs e)
        {
            #region 登陆验证

            // Called before the AjaxPro registration and outside the IsPostBack check, so the
            // session check runs on every request.
            HisControl.HisLogin.ChkSession("");

            #endregion

            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Pat_Arrearage));
            TitleTool1.Add("住院欠费统计", "");
            if (!IsPostBack)
            {
                // Only on the first load; on a postback, rebinding would reset the dates the user
                // typed and put a second placeholder item into each dropdown.
                Bind();
            }
        }

        #endregion

        //绑定数据
        protected void Bind()
        {
            // ToString throws if the session has no HospitalID entry, so this depends on a
            // logged-in session.
            string strHospitalId = Session["HospitalID"].ToString();

            #region 时间控件默认值
            DateTime dtNow = System.DateTime.Now;

            // Day 1 of the current month at midnight; for any moment in a month, the default range
            // starts at 00:00:00 on the 1st.
            DateTime dtFirstMonth = new DateTime(dtNow.Year, dtNow.Month, 1);

            Txt_StartDate.Text = dtFirstMonth.ToString("yyyy-MM-dd HH:mm:ss");
            // The literal time in the format string keeps today's date and fixes the time at end
            // of day, so the default range covers all of today.
            Txt_StopDate.Text = dtNow.ToString("yyyy-MM-dd 23:59:59");

            #endregion

            #region 赋初值
            Hidden_HospitalID.Value = strHospitalId;
            Hidden_SubSysId.Value = "iBill";
            Hidden_SStatID.Value = "住院欠费";
            #endregion

            //用于统计条件字段下拉列表绑定
            DDL_SItemID.DataSource = Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("iBill", "住院欠费", strHospitalId);
            DDL_SItemID.DataTextField = "SItemID";
            DDL_SItemID.DataValueField = "SItemID";
            DDL_SItemID.DataBind();
            // Inserted after DataBind, because DataBind rebuilds the item list and would drop a
            // placeholder added earlier; value "-1" stands for no selection.
            InsertDDL(DDL_SItemID, "请选择");

            Txt_HospitalID.Text = strHospitalId;

            // Both text and value of each fee type item come from the FeeType column.
            DDL_FeeType.DataSource = Stat_OBill.Get_G_S_FeeType(strHospitalId);
            DDL_FeeType.DataTextField = "FeeType";
            DDL_FeeType.DataValueField = "FeeType";
            DDL_FeeType.DataBind();
            InsertDDL(DDL_FeeType, "请选择");
        }
        protected void InsertDDL(DropDownList ddl, string text)
        {
            // Index 0 puts the placeholder at the top of the list, ahead of the bound rows.
            ddl.Items.Insert(0, new ListItem(text, "-1"));
        }


        #region AjaxPro方法

        #region StatItem操作

        //插入用户分析表信息
        //以subSysId，sStatID，sItemID为主健insert
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            // A mismatched hospital returns false before anything is stored.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            // Three float sums are appended to the client's select list: Amount, cost and Fee,
            // with aliases between vertical bars. A null sSelect leaves only these three. A
            // non-empty one has to end in a comma for the combined column list to be valid.
            sSelect += @" convert(float,sum(obill_recipe_detail.Amount)) |数量|, convert(float,sum(obill_recipe_detail.cost)) |应收费用|
                        ,convert(float,sum(obill_recipe_detail.Fee)) |实收费用| ";
            // Joins each recipe detail row to its recipe master on four keys, and to payment,
            // invoice and bill master on hospital and bill ID. It then picks the price list row
            // with the same class, code, specification and unit that was in force on the visit
            // date. That means StartDate is on or before the visit, and StopDate is later or null,
            // where null means open-ended.
            string sLink = @" inner join obill_recipe_master on obill_recipe_master.hospitalID=obill_recipe_detail.hospitalID
                                and obill_recipe_master.VisitNo=obill_recipe_detail.VisitNo
                                and obill_recipe_master.RecipeNo=obill_recipe_detail.RecipeNo
                                and obill_recipe_master.oBillID=obill_recipe_detail.oBillID
                                inner join obill_payment on 
                                obill_recipe_detail.hospitalID=obill_payment.hospitalID and obill_recipe_detail.oBillID=obill_payment.oBillID
                                inner join obill_invoice on
                                obill_invoice.hospitalID=obill_recipe_detail.hospitalID and obill_invoice.oBillID=obill_recipe_detail.oBillID
                                inner join obill_master on
                                obill_master.hospitalID=obill_recipe_detail.hospitalID and obill_master.oBillID=obill_recipe_detail.oBillID
                                inner join price_list on 
                                price_list.class=obill_recipe_detail.PriceClass and price_list.code=obill_recipe_detail.PriceCode and
                                price_List.Specification=obill_recipe_detail.PriceSpec and  price_List.Unit=obill_recipe_detail.Unit  
                                and (price_list.StartDate<=obill_recipe_master.visitDate 
                                    and( Price_List.StopDate>obill_recipe_master.visitDate or Price_List.StopDate is null)) ";
            // Base table of the stored query; every join condition in sLink refers back to it.
            string sFrom = "obill_recipe_detail";

            Hashtable RestParm = new Hashtable();
            RestParm.Add("subSysId", subSysId);
            RestParm.Add("sStatID", sStatID);
            RestParm.Add("sItemID", sItemID);
            RestParm.Add("sTitle", sTitle);
            RestParm.Add("sSelect", sSelect);
            RestParm.Add("sLink", sLink);
            RestParm.Add("sFrom", sFrom);
            RestParm.Add("swhere", swhere);
            RestParm.Add("sGroup", sGroup);
            // The stat_Item argument is stored under the SOrder key.
            RestParm.Add("SOrder", stat_Item);
            RestParm.Add("hospitalID", hospitalID);
            return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(RestParm);

        }

        /// <summary>
        /// 更新G_S_Stat_User数据
        /// </summary>
        /// <returns>成功,失败 </returns>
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
            // The four key values are written as quoted equality conditions with single quotes
            // doubled; an item ID a'b becomes sItemID='a''b'. Unlike the insert, the update stores
            // sSelect as sent, with no aggregate columns added and no link text.
            string[] fromWhere = new string[] {"subSysId='" + EscapeSqlValue(subSysId) + "'","sStatID='" + EscapeSqlValue(sStatID) + "'","sItemID='" + EscapeSqlValue(sItemID)+"'","hospitalID='"+EscapeSqlValue(hospitalID)+"'" };
            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(hashtable, fromWhere);
        }

        //转义SQL字符串中的单引号
        private static string EscapeSqlValue(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted literal. Null is
            // returned as null, and concatenating null into the conditions above gives an empty
            // literal such as subSysId=''.
            return value == null ? null : value.Replace("'", "''");
        }

        //获取用户分析表信息
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            // A mismatch gives null rather than an empty table, so callers must allow for null.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return null;
            // The hospital ID is passed first here, ahead of the other three keys.
            return Stat_OBill.Get_G_S_Stat_User(hospitalID, subSysId, sStatID, sItemID);
        }
        //删除用户分析表信息
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            // Passes the four key values unchanged, in the same order as received.
            return Stat_OBill.Delete_G_S_Stat_User(subSysId, sStatID, sItemID, hospitalID);
        }

        #endregion

        #endregion
    }
}

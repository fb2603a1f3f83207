/*
 * Backs an inpatient statistics page. On the first request it sets a default date range and fills
 * the filter dropdowns from BLL lookups. It also exposes four AjaxPro methods that save, change,
 * fetch and remove a stored statistic definition. Definitions are keyed by subsystem, statistic
 * name, item name and hospital, and BindData writes three of these keys into hidden fields and the
 * saved item names into DDL_SItemID. Each Ajax method does nothing unless
 * HisLogin.IsSessionHospital accepts the hospitalID it was given.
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
    public class Stat_Pat_Admission_Info : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected Web.UserCtrl.TitleTool TitleTool1;
        protected DropDownList DDL_SItemID;
        protected TextBox Txt_STitle;
        protected TextBox Txt_HospitalID;
        protected RadioButton RBL_C_AdmissionDate;
        protected RadioButton RBL_C_DischargeDate;
        protected RadioButton RBL_C_VisitDate;
        protected TextBox Txt_StartDate;
        protected TextBox Txt_StopDate;
        protected CheckBox RBL_D_In;
        protected CheckBox RBL_D_Out;
        protected DropDownList DDL_FeeType;
        protected TextBox Txt_AdmissionDept;
        protected HiddenField Hidden_AdmissionDept;
        protected AjaxControlToolkit.AutoCompleteExtender ac_AdmissionDept;
        protected TextBox Txt_AdmissionWard;
        protected HiddenField Hidden_AdmissionWard;
        protected AjaxControlToolkit.AutoCompleteExtender ac_AdmissionWard;
        protected TextBox Txt_DischargeDept;
        protected HiddenField Hidden_DischargeDept;
        protected AjaxControlToolkit.AutoCompleteExtender ac_DischargeDept;
        protected TextBox Txt_DischargeWard;
        protected HiddenField Hidden_DischargeWard;
        protected AjaxControlToolkit.AutoCompleteExtender ac_DischargeWard;
        protected TextBox Txt_Occupation;
        protected HiddenField Hidden_Occupation;
        protected AjaxControlToolkit.AutoCompleteExtender ac_Occupation;
        protected DropDownList DDL_Marriage;
        protected TextBox Txt_Nation;
        protected HiddenField Hidden_Nation;
        protected AjaxControlToolkit.AutoCompleteExtender ac_Nation;
        protected DropDownList DDL_Sex;
        protected TextBox Txt_Native;
        protected HiddenField Hidden_Native;
        protected AjaxControlToolkit.AutoCompleteExtender ac_Native;
        protected DropDownList DDL_AdmissionType;
        protected DropDownList DDL_AdmissionAim;
        protected DropDownList DDL_ADMIllnessState;
        protected DropDownList DDL_DischargeMethod;
        protected TextBox Txt_Age1;
        protected TextBox Txt_Age2;
        protected TextBox Txt_Fee1;
        protected TextBox Txt_Fee2;
        /// <summary>
        /// Hidden_HospitalID, Hidden_SubSysId and Hidden_SStatID are set only in BindData, so on
        /// postbacks their values come back with the posted form instead of being recomputed.
        /// </summary>
        protected HiddenField Hidden_HospitalID;
        protected HiddenField Hidden_SubSysId;
        protected HiddenField Hidden_SStatID;
        protected TextBox Txt_SItemID;

        /// <summary>
        /// ChkSession and the AjaxPro registration run on every request, postbacks included;
        /// registering the page type is what lets browser script call the AjaxMethod members below.
        /// Lookups are bound only on the first load, so postbacks keep the user's selections.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Pat_Admission_Info));
            TitleTool1.Add("住院人次统计", "");
            if (!IsPostBack)
            {
                BindData();
            }
        }

        /// <summary>
        /// Calls ToString on Session["HospitalID"], so it throws if that entry is absent; it is
        /// reached only after ChkSession in Page_Load.
        /// </summary>
        protected void BindData()
        {
            string hospitalID = Session["HospitalID"].ToString();//医院编号
            DateTime dt = DateTime.Now; //获取当前系统日期信息
            // The start defaults to midnight on the first of the current month and the stop to
            // today with a fixed end-of-day time, so on the 17th at 14:05 the range runs from the
            // 1st 00:00:00 to the 17th 23:59:59.
            DateTime dt1 = new DateTime(dt.Year, dt.Month, 1);//月初

            Txt_StartDate.Text = dt1.ToString("yyyy-MM-dd HH:mm:ss");
            Txt_StopDate.Text = dt.ToString("yyyy-MM-dd 23:59:59");

            Hidden_HospitalID.Value = hospitalID;
            // The same two literals are passed to Get_SItemIDFrom_G_S_Stat_User below; keep them
            // identical so the listed saved items belong to the keys stored here.
            Hidden_SubSysId.Value = "Admit";
            Hidden_SStatID.Value = "住院人次";

            //绑统统计项目
            DataTable dtItem = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("Admit", "住院人次", hospitalID);
            DDL_SItemID.DataSource = dtItem;
            // Text and value both use SItemID, so the selected value is the saved item's own name.
            // The placeholder is added after DataBind because binding clears existing items.
            DDL_SItemID.DataTextField = "SItemID";
            DDL_SItemID.DataValueField = "SItemID";
            DDL_SItemID.DataBind();
            InsertDDL(DDL_SItemID, "请选择");
            

            Txt_HospitalID.Text = hospitalID;

            DDL_FeeType.DataSource = BLL.Stat.Stat_OBill.Get_G_S_FeeType(hospitalID);
            DDL_FeeType.DataTextField = "FeeType";
            DDL_FeeType.DataValueField = "FeeType";
            DDL_FeeType.DataBind();
            InsertDDL(DDL_FeeType, "请选择");

            // Each lookup list below binds one column as both text and value, so the posted value
            // is the display name itself rather than a code.
            DDL_AdmissionType.DataSource = BLL.Stat.Stat_IDoct.GetAdmissionType();
            DDL_AdmissionType.DataTextField = "AdmissionType";
            DDL_AdmissionType.DataValueField = "AdmissionType";
            DDL_AdmissionType.DataBind();
            InsertDDL(DDL_AdmissionType, "请选择");

            DDL_AdmissionAim.DataSource = BLL.Stat.Stat_IDoct.GetAdmissionAim();
            DDL_AdmissionAim.DataTextField = "AdmissionAimName";
            DDL_AdmissionAim.DataValueField = "AdmissionAimName";
            DDL_AdmissionAim.DataBind();
            InsertDDL(DDL_AdmissionAim, "请选择");

            DDL_ADMIllnessState.DataSource = BLL.Stat.Stat_IDoct.GetADMIllnessState();
            DDL_ADMIllnessState.DataTextField = "IllnessStateName";
            DDL_ADMIllnessState.DataValueField = "IllnessStateName";
            DDL_ADMIllnessState.DataBind();
            InsertDDL(DDL_ADMIllnessState, "请选择");

            DDL_DischargeMethod.DataSource = BLL.Stat.Stat_IDoct.GetDischargeType();
            DDL_DischargeMethod.DataTextField = "DischargeTypeName";
            DDL_DischargeMethod.DataValueField = "DischargeTypeName";
            DDL_DischargeMethod.DataBind();
            InsertDDL(DDL_DischargeMethod, "请选择");

        }

        /// <summary>
        /// Puts a placeholder at index 0 with an empty value, which is how an unchosen filter reads
        /// on this page; it must run after DataBind.
        /// </summary>
        protected void InsertDDL(DropDownList ddl, string text)
        {
            ddl.Items.Insert(0, new ListItem(text, ""));
        }

        /// <summary>
        /// The caller's sSelect is replaced with an empty string, and sLink and sFrom are also sent
        /// empty, so only title, where, group, order and the keys come from the client. stat_Item
        /// is stored under the SOrder key.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            sSelect = "";
            string sLink = "";
            string sFrom = "";

            Hashtable hashtable = new Hashtable();
            hashtable.Add("subSysId", subSysId);
            hashtable.Add("sStatID", sStatID);
            hashtable.Add("sItemID", sItemID);
            hashtable.Add("sTitle", sTitle);
            hashtable.Add("sSelect", sSelect);
            hashtable.Add("sLink", sLink);
            hashtable.Add("sFrom", sFrom);
            hashtable.Add("swhere", swhere);
            hashtable.Add("sGroup", sGroup);
            hashtable.Add("SOrder", stat_Item);
            hashtable.Add("hospitalID", hospitalID);
            return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(hashtable);
        }

        /// <summary>
        /// Rewrites the editable fields of an existing definition, which is found by the four
        /// conditions built below. The key spellings differ in case from Insert's (sWhere, sgroup,
        /// Sorder), and a default Hashtable compares keys case-sensitively, so the BLL receives
        /// exactly these spellings.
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

            // EscapeSql doubles embedded quotes, so an item named a'b yields sItemID='a''b'. A
            // null argument stays null, and string concatenation turns it into an empty pair of
            // quotes.
            string[] strSql = { "subSysId='" + EscapeSql(subSysId) + "'",
                "sStatID='" + EscapeSql(sStatID) + "'",
                "sItemID='" + EscapeSql(sItemID) + "'",
                "hospitalID='" + EscapeSql(hospitalID) + "'" };
            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(hashtable, strSql);

        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            // Returns null rather than an empty table when the hospital is rejected, so callers
            // must check for null. The BLL takes hospitalID first, unlike this method's parameter
            // order.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return null;
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(hospitalID, subSysId, sStatID, sItemID);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            // The keys go to the BLL as separate arguments, not as condition strings like the ones
            // Update builds.
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(subSysId, sStatID, sItemID, hospitalID);
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted literal; null comes back
        /// as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }
}

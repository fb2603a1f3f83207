/*
 * Serves the 住院处方统计 statistics page and the AjaxPro calls that save, load, update and delete
 * statistic definitions. On every request, Page_Load checks the session, registers the AjaxPro
 * proxy and adds the title. On the first load only, it calls Bind to set the default date range,
 * the hidden subsystem and statistic values, and the saved-item and fee-type drop-downs. Each
 * AjaxMethod runs IsSessionHospital on its hospital argument before calling Stat_OBill. Insert
 * adds fixed sum columns, a join clause and a base table to the client's query text before saving.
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

namespace Web.Stat
{
    public class Stat_Pat_Recipe : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected global::Web.UserCtrl.TitleTool TitleTool1;
        protected DropDownList DDL_SItemID;
        protected TextBox Txt_STitle;
        protected TextBox Txt_HospitalID;
        protected RadioButton RBL_C_DischargeDate;
        protected RadioButton RBL_C_AdmissionDate;
        protected RadioButton RBL_C_VisitDate;
        protected TextBox Txt_StartDate;
        protected TextBox Txt_StopDate;
        protected TextBox Txt_OrderDept;
        protected HiddenField Hidden_OrderDept;
        protected AjaxControlToolkit.AutoCompleteExtender acName;
        protected TextBox Txt_OrderDoctor;
        protected HiddenField Hidden_OrderDoctor;
        protected AjaxControlToolkit.AutoCompleteExtender ac_orderDoctor;
        protected TextBox Txt_PerformDept;
        protected HiddenField Hidden_PerformDept;
        protected AjaxControlToolkit.AutoCompleteExtender ac_PerformDept;
        protected TextBox Txt_PatientID;
        protected DropDownList DDL_FeeType;
        protected DropDownList DDL_Sex;
        protected TextBox Txt_StartAge;
        protected TextBox Txt_StopAge;
        protected TextBox Txt_PriceClass;
        protected HiddenField Hidden_PriceClass;
        protected AjaxControlToolkit.AutoCompleteExtender ac_PriceClass;
        protected TextBox Txt_PriceCode;
        protected HiddenField Hidden_PriceCode;
        protected AjaxControlToolkit.AutoCompleteExtender ac_PriceCode;
        protected DropDownList DDL_RecipeFlag;
        protected TextBox Txt_Age1;
        protected TextBox Txt_Age2;
        protected TextBox Txt_Age3;
        protected TextBox Txt_Age4;
        protected TextBox Txt_G_Age1;
        protected TextBox Txt_G_Age2;
        protected TextBox Txt_G_Age3;
        protected TextBox Txt_G_Age4;
        /// <summary>
        /// Filled by Bind with the hospital ID, subsystem iBill and statistic type 住院处方, and posted
        /// back with the form.
        /// </summary>
        protected HiddenField Hidden_HospitalID;
        protected HiddenField Hidden_SubSysId;
        protected HiddenField Hidden_SStatID;
        protected TextBox Txt_SItemID;

        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Pat_Recipe));
            // Unlike the page's bindings, the title is added on every request, postbacks included.
            TitleTool1.Add("住院处方统计", "");
            if (!IsPostBack)
            {
                Bind();
            }
        }

        protected void Bind()
        {
            //初始化
            //医院ID;
            string hospitalID = Session["HospitalID"].ToString();
            // The session must hold HospitalID, read just above, or Bind throws. The default range
            // runs from midnight on the 1st through today, with 23:59:59 written as a literal in
            // the stop format.
            DateTime today = System.DateTime.Now;
            DateTime firstDayInMonth = new DateTime(today.Year, today.Month, 1);
            Txt_StartDate.Text = firstDayInMonth.ToString("yyyy-MM-dd HH:mm:ss");
            Txt_StopDate.Text = today.ToString("yyyy-MM-dd 23:59:59");
            Hidden_HospitalID.Value = hospitalID;
            Hidden_SubSysId.Value = "iBill";
            Hidden_SStatID.Value = "住院处方";
            // The subsystem and statistic literals here must match the hidden field values set
            // above, or the list would show items saved under a different key.
            DDL_SItemID.DataSource = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("iBill", "住院处方", hospitalID);
            DDL_SItemID.DataTextField = "SItemID";
            DDL_SItemID.DataValueField = "SItemID";
            DDL_SItemID.DataBind();
            // The placeholder goes in after DataBind, which rebuilds the items. Through InsertDDL
            // it takes the value -1.
            InsertDDL(DDL_SItemID, "请选择");
            Txt_HospitalID.Text = hospitalID;
            // Fee types come from Stat_OBill for this hospital, with the FeeType column as both
            // text and value.
            DDL_FeeType.DataSource = Stat_OBill.Get_G_S_FeeType(hospitalID);
            DDL_FeeType.DataTextField = "FeeType";
            DDL_FeeType.DataValueField = "FeeType";
            DDL_FeeType.DataBind();
            InsertDDL(DDL_FeeType, "请选择");
        }

        protected void InsertDDL(DropDownList ddl, string text)
        {
            // Puts the given text at index 0 with value -1, so a chosen placeholder posts -1
            // rather than an empty string.
            ddl.Items.Insert(0, new ListItem(text, "-1"));
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public Boolean Insert_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            // Appends three summed detail columns (Amount, cost and Fee), each converted to float.
            // The client's select text must end where another column can follow, for example with
            // a comma, for the combined list to be valid.
            sSelect = sSelect + @" convert(float,sum(obill_recipe_detail.Amount)) |数量|, convert(float,sum(obill_recipe_detail.cost)) |应收费用|
                        ,convert(float,sum(obill_recipe_detail.Fee)) |实收费用| ";

            // Master, payment, invoice and obill_master rows match the detail on hospitalID and
            // oBillID, and the master also matches on VisitNo and RecipeNo. A price_list row must
            // match class, code, specification and unit and be valid on the visit date. For
            // example, a row with StartDate before the visit and a null StopDate matches.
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

            // The base table is the recipe detail, so each summed row comes from a detail line
            // joined to the tables above.
            string sFrom = "obill_recipe_detail";

            // Unlike Update, the insert stores sLink and sFrom along with the key values and the
            // client's texts.
            Hashtable ht = new Hashtable();
            ht.Add("subSysId", subSysId);
            ht.Add("sStatID", sStatID);
            ht.Add("sItemID", sItemID);
            ht.Add("sTitle", sTitle);
            ht.Add("sSelect", sSelect);
            ht.Add("sLink", sLink);
            ht.Add("sFrom", sFrom);
            ht.Add("swhere", swhere);
            ht.Add("sGroup", sGroup);
            ht.Add("SOrder", stat_Item);
            ht.Add("hospitalID", hospitalID);
            return Stat_OBill.Insert_G_S_Stat_User(ht);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public Boolean Update_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            // Sets title, select, where, group and order. The join and base table stored at insert
            // are not changed here.
            Hashtable ht = new Hashtable();
            ht.Add("sTitle", sTitle);
            ht.Add("sSelect", sSelect);
            ht.Add("sWhere", swhere);
            ht.Add("sgroup", sGroup);
            ht.Add("Sorder", stat_Item);

            string[] strWheres;
            strWheres = new string[4];
            // Key values are escaped before being quoted into the row conditions. A null key
            // concatenates as an empty string, for example hospitalID=''.
            strWheres[0] = "subSysId='" + EscapeSqlValue(subSysId) + "'";
            strWheres[1] = "sStatID='" + EscapeSqlValue(sStatID) + "'";
            strWheres[2] = "sItemID='" + EscapeSqlValue(sItemID) + "'";
            strWheres[3] = "hospitalID='" + EscapeSqlValue(hospitalID) + "'";
            return Stat_OBill.Update_G_S_Stat_User(ht, strWheres);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            // Returns null instead of an empty table when the hospital check fails. The BLL
            // receives the hospital ID first.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return null;
            return Stat_OBill.Get_G_S_Stat_User(hospitalID, subSysId, sStatID, sItemID);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public Boolean Delete_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            // Returns false without deleting when IsSessionHospital rejects the hospital ID.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            return Stat_OBill.Delete_G_S_Stat_User(subSysId, sStatID, sItemID, hospitalID);
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted SQL literal: a'b becomes
        /// a''b. Null passes through as null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}

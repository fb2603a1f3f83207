/*
 * Builds the settlement statistics page and exposes AjaxPro methods that save, change, read and
 * delete user-defined statistic items under subsystem iBill. On first load, BindData fills in the
 * date range and three drop-downs from Stat_OBill, and each drop-down gets a placeholder whose
 * value is -1. Each Ajax method first checks hospitalID with HisLogin.IsSessionHospital and
 * returns false or null when that check fails. Otherwise it hands a Hashtable or the key values to
 * Stat_OBill; Insert adds fixed sum columns and join text first, while Update stores the client's
 * select text as received.
 */
using System;
using System.Collections;
using System.Data;
using System.Web.UI.WebControls;
using BLL.Stat;

namespace Web.Stat
{
    public partial class Stat_Cost_Settle : System.Web.UI.Page
    {
        #region Page_Load
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession();
            // Registering the page type lets client script call the AjaxMethod members below; this
            // runs on every request, postbacks included.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Cost_Settle));

            TitleTool1.Add("病人费用结算统计");
            // Controls are bound only on first load, so postbacks keep the user's selections and
            // the placeholder items are not inserted a second time.
            if (!IsPostBack)
            {
                BindData();
            }
        }
        #endregion

        #region 绑定数据
        protected void BindData()
        {
            string HospitalID = Session["HospitalID"].ToString();
            DateTime dt = DateTime.Now;
            // The default range starts on day 1 of the current month, whose time part is zero, so
            // the HH:mm:ss format prints 00:00:00. It ends today at 23:59:59, written as a literal
            // in the format string.
            DateTime dtStart = new DateTime(dt.Year, dt.Month, 1);
            Txt_StartDate.Text = dtStart.ToString("yyyy-MM-dd HH:mm:ss");
            Txt_StopDate.Text = dt.ToString("yyyy-MM-dd 23:59:59");

            Hidden_HospitalID.Value = HospitalID;
            Hidden_SubSysId.Value = "iBill";
            Hidden_SStatID.Value = "住院费用结算";

            DDL_SItemID.DataSource = Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("iBill", "住院费用结算", HospitalID);
            DDL_SItemID.DataTextField = "SItemID";
            DDL_SItemID.DataValueField = "SItemID";
            DDL_SItemID.DataBind();
            // InsertDDL must come after DataBind, because DataBind replaces the list's items
            // unless AppendDataBoundItems is set.
            InsertDDL(DDL_SItemID, "请选择");

            Txt_HospitalID.Text = HospitalID;

            DDL_FeeType.DataSource = Stat_OBill.Get_G_S_FeeType(HospitalID);
            DDL_FeeType.DataTextField = "FeeType";
            DDL_FeeType.DataValueField = "FeeType";
            DDL_FeeType.DataBind();
            InsertDDL(DDL_FeeType, "请选择");

            DDL_G_B_payment_type.DataSource = Stat_OBill.Get_PaymentType(HospitalID, 2);
            DDL_G_B_payment_type.DataTextField = "paymentType";
            DDL_G_B_payment_type.DataValueField = "paymentType";
            DDL_G_B_payment_type.DataBind();
            InsertDDL(DDL_G_B_payment_type, "请选择");
        }
        #endregion

        #region 插入下拉框
        /// <summary>
        /// Puts the placeholder at index 0 with value -1, so a SelectedValue of -1 means nothing
        /// was chosen.
        /// </summary>
        protected void InsertDDL(DropDownList ddl, string text)
        {
            ddl.Items.Insert(0, new ListItem(text, "-1"));
        }
        #endregion

        #region 统计项配置

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere, string sGroup, string stat_Item,string hospitalID)
        {
            // A hospitalID that HisLogin.IsSessionHospital does not accept is rejected before
            // anything is built or stored.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;

            #region sSelect拼接处理费用相关字段
            #region 1、处方明细表 数量、应收费用、实收费用
            // The three sums are appended directly after the client's sSelect, so that text must
            // end where another column can follow, for example with a comma. Each sum is converted
            // to float and given a name between | marks.
            sSelect = sSelect + @" convert(float,sum(obill_recipe_detail.Amount)) |数量|, convert(float,sum(obill_recipe_detail.cost)) |应收费用|
                        ,convert(float,sum(obill_recipe_detail.Fee)) |实收费用| ";
            #endregion

            #region 2、拼接应收费用、实收的sql
            // The joins tie each recipe detail row to its recipe master, payment, invoice and bill
            // master by hospitalID and oBillID; the recipe master also matches on VisitNo and
            // RecipeNo. The price_list row must match class, code, specification and unit, have a
            // StartDate on or before the visit date, and have a StopDate after it or empty.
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
            #endregion

            string sFrom = "obill_recipe_detail";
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

            #endregion

            return Stat_OBill.Insert_G_S_Stat_User(ht);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            // Only title, select, where, group and order are changed, and sSelect is stored as
            // received, without the sums, joins and from table that Insert adds.
            Hashtable ht = new Hashtable();
            ht.Add("sTitle", sTitle);
            ht.Add("sSelect", sSelect);
            ht.Add("sWhere", swhere);
            ht.Add("sgroup", sGroup);
            ht.Add("Sorder", stat_Item);
            // The four key columns make up the where list, and SqlText doubles quotes, so an
            // sItemID of A'B becomes sItemID='A''B'.
            string[] sWher = new string[] { "subSysId='" + SqlText(subSysId) + "'", "sStatID='" + SqlText(sStatID) + "'", "sItemID='" + SqlText(sItemID) + "'", "hospitalID='" + SqlText(hospitalID) + "'" };

            return Stat_OBill.Update_G_S_Stat_User(ht, sWher);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return null;
            return Stat_OBill.Get_G_S_Stat_User(hospitalID, subSysId, sStatID, sItemID);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            return Stat_OBill.Delete_G_S_Stat_User(subSysId, sStatID, sItemID, hospitalID);
        }
        #endregion

        /// <summary>
        /// Returns an empty string for null and doubles every single quote, so the value can sit
        /// inside a quoted SQL literal.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
    }

}

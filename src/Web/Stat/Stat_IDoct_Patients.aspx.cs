/*
 * Serves a page for inpatient history statistics. On the first request it fills the date range,
 * the hidden context fields and the lookup drop-downs. It also exposes AjaxPro methods that let
 * client script read, add, change and delete saved report definitions. Page_Load checks the
 * session and registers the type with AjaxPro before BindData reads Session, and BindData runs
 * only on the first request. Each Ajax method compares the supplied hospital ID with the session's
 * hospital and returns false or null on a mismatch before it calls the Stat_OBill business layer.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using System.Data;
using AjaxPro;

namespace Web.Stat
{
    public partial class Stat_IDoct_Patients : System.Web.UI.Page
    {

        /// <summary>
        /// Page_Load overwrites this with the ConfigFlag query value, which is null when the
        /// parameter is absent; HidConfigFlag keeps its own default of "1" in that case.
        /// </summary>
        public string ConfigFlag = "1";
        public string SItemID = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            // This runs before BindData, which calls ToString on Session["HospitalID"] and would
            // throw if that entry were missing.
            HisControl.HisLogin.ChkSession("");
            HidConfigFlag.Value = "1";
            // The hidden field is reset to "1" first and replaced only when the query string
            // carries ConfigFlag; for example, ?ConfigFlag=0 leaves "0" in it.
            ConfigFlag = Request.QueryString["ConfigFlag"];
            if (ConfigFlag != null)
            {
                HidConfigFlag.Value = ConfigFlag.ToString();
            }
            if (Request.QueryString["SItemID"] != null)
            {
                SItemID = Request.QueryString["SItemID"].ToString();
            }
            // Registration runs on every request, postbacks included, so the client proxies for
            // the AjaxMethod members are emitted each time the page renders.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_IDoct_Patients));
            TitleTool1.Add("住院史统计", "");

            // Binding only on the first request keeps the dates and selections that view state
            // restores on postback; rebinding would reset them.
            if (!IsPostBack)
            {
                BindData();
            }
            
        }

        /// <summary>
        /// 绑定数据，统计类别编号
        /// </summary>
        protected void BindData()
        {
            string strHospitalID = Session["HospitalID"].ToString();
            //系统时间
            DateTime dtToday = DateTime.Now;
            // The range runs from midnight on the first of the current month to now; at 14:30 on
            // the 15th it is the 1st 00:00:00 to the 15th 14:30:xx.
            DateTime first = new DateTime(dtToday.Year, dtToday.Month, 1);

            Txt_StartDate.Text = first.ToString("yyyy-MM-dd HH:mm:ss");
            Txt_StopDate.Text = dtToday.ToString("yyyy-MM-dd HH:mm:ss");
            Hidden_HospitalID.Value = strHospitalID;
            // These are fixed identifiers, the same ones passed to the report-item query below,
            // and they are kept in hidden fields so they travel with the page.
            Hidden_SubSysId.Value = "iDoct";
            Hidden_SStatID.Value = "住院史";
            //统计类别编号
            DDL_SItemID.DataSource = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("iDoct", "住院史", strHospitalID);
            DDL_SItemID.DataTextField = "SItemID";
            DDL_SItemID.DataValueField = "SItemID";
            DDL_SItemID.DataBind();
            // The prompt is inserted after DataBind so that it sits at index 0 above the bound
            // rows; each list below follows the same order of binding, then inserting.
            InsertDDL(DDL_SItemID, "请选择");
            Txt_HospitalID.Text = strHospitalID;
            //病人类型
            DDL_FeeType.DataSource = BLL.Stat.Stat_OBill.Get_G_S_FeeType(strHospitalID);
            DDL_FeeType.DataTextField = "FeeType";
            DDL_FeeType.DataValueField = "FeeType";
            DDL_FeeType.DataBind();
            InsertDDL(DDL_FeeType, "请选择");
            //入院病况
            DDL_AdmissionType.DataSource = BLL.Stat.Stat_OBill.Get_AdmissionType();
            DDL_AdmissionType.DataTextField = "AdmissionType";
            DDL_AdmissionType.DataValueField = "AdmissionType";
            DDL_AdmissionType.DataBind();
            InsertDDL(DDL_AdmissionType, "请选择");
            //入院疾病状态
            DDL_ADMIllnessState.DataSource = BLL.Stat.Stat_OBill.Get_ADMIllnessState();
            DDL_ADMIllnessState.DataTextField = "IllnessStateName";
            DDL_ADMIllnessState.DataValueField = "IllnessStateName";
            DDL_ADMIllnessState.DataBind();
            InsertDDL(DDL_ADMIllnessState, "请选择");
            //入院目的
            DDL_AdmissionAim.DataSource = BLL.Stat.Stat_OBill.Get_AdmissionAim();
            DDL_AdmissionAim.DataTextField = "AdmissionAimName";
            DDL_AdmissionAim.DataValueField = "AdmissionAimName";
            DDL_AdmissionAim.DataBind();
            InsertDDL(DDL_AdmissionAim, "请选择");
            //离院方式
            DDL_DischargeType.DataSource = BLL.Stat.Stat_OBill.Get_DischargeType();
            DDL_DischargeType.DataTextField = "DischargeTypeName";
            DDL_DischargeType.DataValueField = "DischargeTypeName";
            DDL_DischargeType.DataBind();
            InsertDDL(DDL_DischargeType, "请选择");
            //病历价值
            DDL_MRValue.DataSource = BLL.Stat.Stat_OBill.Get_MRValue();
            DDL_MRValue.DataTextField = "MRValueName";
            DDL_MRValue.DataValueField = "MRValueName";
            DDL_MRValue.DataBind();
            InsertDDL(DDL_MRValue, "请选择");
            //病历质量
            DDL_MRQuality.DataSource = BLL.Stat.Stat_OBill.Get_MRQuality();
            DDL_MRQuality.DataTextField = "MRQualityName";
            DDL_MRQuality.DataValueField = "MRQualityName";
            DDL_MRQuality.DataBind();
            InsertDDL(DDL_MRQuality, "请选择");
        }

        /// <summary>
        /// 下拉框选择
        /// </summary>
        /// <param name="ddl"></param>
        /// <param name="text"></param>
        protected void InsertDDL(DropDownList ddl, string text)
        {
            // Index 0 puts the prompt ahead of the bound items, and "-1" is the value the list
            // reports while the prompt is selected.
            ddl.Items.Insert(0, new ListItem(text, "-1"));
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            // Three aggregates converted to float (quantity, receivable and received amounts) are
            // placed directly after the caller's select text, with their captions between |
            // markers.
            sSelect = sSelect + @" convert(float,sum(obill_recipe_detail.Amount)) |数量|, convert(float,sum(obill_recipe_detail.cost)) |应收费用|
                        ,convert(float,sum(obill_recipe_detail.Fee)) |实收费用| ";
            // Each detail row is joined to its recipe master, payment, invoice and bill master by
            // hospital and bill keys, and to the price_list row in force at the visit. A price
            // that starts on the 1st and stops on the 10th matches visits from the 1st up to, but
            // not including, the 10th.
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
            string sFrom = "obill_recipe_detail";

            // Insert uses the keys swhere, sGroup and SOrder, while Update uses sWhere, sgroup and
            // Sorder; Hashtable keys are case-sensitive by default, so keep each spelling as it
            // is.
            Hashtable htable = new Hashtable();
            htable.Add("subSysId", subSysId);
            htable.Add("sStatID", sStatID);
            htable.Add("sItemID", sItemID);
            htable.Add("sTitle", sTitle);
            htable.Add("sSelect", sSelect);
            htable.Add("sLink", sLink);
            htable.Add("sFrom", sFrom);
            htable.Add("swhere", swhere);
            htable.Add("sGroup", sGroup);
            htable.Add("SOrder", stat_Item);
            htable.Add("hospitalID", hospitalID);
            return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(htable);

        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            // Only the title, select, where, group and order fields are sent for change; the four
            // identifying values travel separately in pStr.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            Hashtable htable = new Hashtable();
            htable.Add("sTitle", sTitle);
            htable.Add("sSelect", sSelect);
            htable.Add("sWhere", swhere);
            htable.Add("sgroup", sGroup);
            htable.Add("Sorder", stat_Item);
            // Each identifying value is escaped and wrapped as a name='value' condition; for
            // example, an item ID a'b becomes sItemID='a''b'.
            string[] pStr ={"subSysId='" + QuoteSql(subSysId) + "'", "sStatID='" + QuoteSql(sStatID) + "'", "sItemID='" + QuoteSql(sItemID) + "'", "hospitalID='" + QuoteSql(hospitalID) + "'" };
            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(htable, pStr);
        }

        private static string QuoteSql(string value)
        {
            // Null becomes an empty string and each single quote is doubled, so a'b becomes a''b;
            // all other characters pass through unchanged.
            return (value ?? "").Replace("'", "''");
        }

        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID))
            {
                return null;
            }
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(hospitalID, subSysId, sStatID, sItemID);
        }
        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID))
            {
                return false;
            }
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(subSysId, sStatID, sItemID, hospitalID);
        }


    }
}

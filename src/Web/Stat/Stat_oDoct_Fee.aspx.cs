/*
 * Serves a statistics page over billing detail rows whose report definitions are stored through
 * AjaxPro methods. Page_Load checks the session and copies the ConfigFlag and SItemID query
 * values. On the first request it fills the dates, hidden keys, saved-item list, fee types and
 * time slices. When a definition is inserted, the server appends fixed quantity and fee sums to
 * the client select and supplies a fixed source table with a join clause linking each detail row
 * to its master, payment, invoice, bill and price rows. Update, fetch and delete pass their keys
 * to Stat_OBill after the same session hospital check.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using System.Data.SqlClient;
using BLL.Stat;
using System.Data;

namespace Web.Stat
{
    public partial class Stat_oDoct_Fee : System.Web.UI.Page
    {

        /// <summary>
        /// Defaults to "1" but is overwritten by the query value on each load, so it is null when
        /// the query has no ConfigFlag.
        /// </summary>
        public string ConfigFlag = "1";
        public string SItemID = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");
            //ConfigFlag:0:外部配置，1：内部配置
            this.HidConfigFlag.Value = "1";
            // The hidden field keeps "1" unless the query supplies a value, so client script gets
            // a value even when the field above is null.
            ConfigFlag = Request.QueryString["ConfigFlag"];
            if (ConfigFlag != null)
            {
                this.HidConfigFlag.Value = ConfigFlag.ToString();
            }
            // SItemID stays empty unless the query string carries one.
            if (Request.QueryString["SItemID"] != null)
            {
                this.SItemID = Request.QueryString["SItemID"].ToString();
            }
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_oDoct_Fee));
            TitleTool1.Add("开方费用统计", "");
            if (!IsPostBack)
            {
                Bind();
                // Both binds read Session["HospitalID"], which must be set once the session check
                // has run.
                BindTimeSlice(Session["HospitalID"].ToString());
            }
        }

        /// <summary>
        /// 绑定页面初始数据
        /// </summary>
        protected void Bind()
        {
            string hospitalid = Session["HospitalID"].ToString();
            DateTime curdate = DateTime.Now;
            DateTime CurMonthFirstDay = new DateTime(curdate.Year, curdate.Month, 1);
            Txt_StartDate.Text = CurMonthFirstDay.ToString("yyyy-MM-dd HH:mm:ss");
            // The format holds a literal 23:59:59, so the range covers the whole current day: a
            // request at 09:30 still gets a stop time of 23:59:59 today.
            Txt_StopDate.Text = curdate.ToString("yyyy-MM-dd 23:59:59");
            Hidden_HospitalID.Value = hospitalid;
            Hidden_SubSysId.Value = "oDOCT";
            Hidden_SStatID.Value = "门诊医生开方费用";
            DDL_SItemID.DataSource = Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("oDOCT", "门诊医生开方费用", hospitalid);
            DDL_SItemID.DataTextField = "SItemID";
            DDL_SItemID.DataValueField = "SItemID";
            DDL_SItemID.DataBind();
            // The placeholder is added after DataBind so binding does not remove it.
            InsertDDL(DDL_SItemID, "请选择");
            TB_HospitalID.Text = hospitalid;
            DDL_FeeType.DataSource = Stat_OBill.Get_G_S_FeeType(hospitalid);
            DDL_FeeType.DataTextField = "FeeType";
            DDL_FeeType.DataValueField = "FeeType";
            DDL_FeeType.DataBind();
            InsertDDL(DDL_FeeType, "请选择");
        }

        protected void InsertDDL(DropDownList ddl, string text)
        {
            ddl.Items.Insert(0, new ListItem(text, "-1"));
        }

        /// <summary>
        /// 添加wangCode和phoneticCode
        /// </summary>
        /// <param name="ddlist">添加属性的下拉列表</param>
        /// <param name="dt">对应的data</param>
        protected void DDLAddAttr(DropDownList ddlist, DataTable dt)
        {
            //在设置属性时，DropDownList中Items的序号一定要跟查询所得到的dataTable一一对应才可以，否则就会出错
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Needs a list bound from dt with no extra items yet. The placeholder inserted
                // afterwards shifts every item down one and gets empty codes.
                ddlist.Items[i].Attributes.Add("wangCode", dt.Rows[i]["wangCode"].ToString());
                ddlist.Items[i].Attributes.Add("phoneticCode", dt.Rows[i]["phoneticCode"].ToString());
            }
            InsertDDL(ddlist, "请选择");
            ddlist.Items[0].Attributes.Add("wangCode", "");
            ddlist.Items[0].Attributes.Add("phoneticCode", "");
        }

        /// <summary>
        /// 绑定时间片
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindTimeSlice(string strHospitalID)
        {
            // Each time slice name is both text and value, and no placeholder is added to this
            // list.
            DataTable dtTimeSlice = Stat_ORegist.Get_TimeSlice(strHospitalID);
            if (dtTimeSlice != null && dtTimeSlice.Rows.Count > 0)
            {
                for (int i = 0; i < dtTimeSlice.Rows.Count; i++)
                {
                    DDL_Conditions_TimeSlice.Items.Insert(DDL_Conditions_TimeSlice.Items.Count, new ListItem(dtTimeSlice.Rows[i]["timename"].ToString(), dtTimeSlice.Rows[i]["timename"].ToString()));
                }
            }
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public    bool Insert_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            // Returns false without saving when the hospital does not match the session.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            // Quantity and both fee sums are converted to float and appended after the client's
            // select fragment, each labelled between | marks.
            sSelect += @" convert(float,sum(obill_recipe_detail.Amount)) |数量|, convert(float,sum(obill_recipe_detail.cost)) |应收费用|
                        ,convert(float,sum(obill_recipe_detail.Fee)) |实收费用| ";
            // The master, payment, invoice and bill joins each match on hospitalID and oBillID
            // (the master also on VisitNo and RecipeNo). The price row must match class, code,
            // specification and unit and be in force on the visit date: StartDate on or before it,
            // and StopDate after it or null. A price running from the 1st to the 10th matches
            // visits from the 1st up to before the 10th, and one with no StopDate matches every
            // later visit.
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
               // The source table is fixed, and the client supplies only the where, group and
               // order parts plus the start of the select.
               string sFrom = "obill_recipe_detail";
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
            return Stat_OBill.Insert_G_S_Stat_User(hashtable);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public    bool Update_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle,
                                                    string sSelect, string swhere, string sGroup, string stat_Item,
                                                    string hospitalID)
        {
            // Here sGroup comes before stat_Item, as in Insert. Only title, select, where, group
            // and order are updated.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            Hashtable hash = new Hashtable();
            hash.Add("sTitle", sTitle);
            hash.Add("sSelect", sSelect);
            hash.Add("sWhere", swhere);
            hash.Add("sgroup", sGroup);
            hash.Add("Sorder", stat_Item);
            // Keys are quoted with doubled single quotes and null read as empty, so A'B becomes
            // sItemID='A''B'.
            string[] strwhere = new string[] { "subSysId='" + (subSysId ?? "").Replace("'", "''") + "'", "sStatID='" + (sStatID ?? "").Replace("'", "''") + "'", "sItemID='" + (sItemID ?? "").Replace("'", "''") + "'", "hospitalID='" + (hospitalID ?? "").Replace("'", "''") + "'" };

            return Stat_OBill.Update_G_S_Stat_User(hash, strwhere);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            // Returns null, not an empty table, on a hospital mismatch.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return null;
            return Stat_OBill.Get_G_S_Stat_User(hospitalID, subSysId, sStatID, sItemID);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public    bool Delete_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            // Checks the supplied hospital against the session before passing it on to the delete.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            return Stat_OBill.Delete_G_S_Stat_User(subSysId, sStatID,sItemID,hospitalID);
        }


    }
}

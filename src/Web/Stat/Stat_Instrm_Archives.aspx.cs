/*
 * Serves the equipment archive statistics page. On the first load it fills the date range, the
 * hidden context fields and three drop-down lists. After that it exposes AjaxPro methods that add,
 * change, read and delete saved report definitions in G_S_Stat_User. The saved-item list and the
 * hidden fields use the same subsystem "Instrm" and statistic "设备档案", so the client works on the
 * definitions the list shows. Each Ajax method first passes the hospital ID to IsSessionHospital
 * and stops with false or null when that returns false.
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
using System.Linq;
using AjaxPro;

namespace Web.Stat
{
    public partial class Stat_Instrm_Archives : System.Web.UI.Page
    {
        /// <summary>
        /// Runs on every request in this order: session check, AjaxPro registration so the page
        /// emits the client proxies, then the title. BindData runs only on the first GET, so
        /// postbacks keep the user's selections.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");
            //注册此类
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Instrm_Archives));
           //标题栏
            TitleTool1.Add("设备档案统计", "");
            if (!IsPostBack)
            {
                BindData();
            }
        }
        protected void BindData()
        {
            // ToString is called on the raw session values, so a session without HospitalID or
            // DeptID throws here.
            string hospitalID = Session["HospitalID"].ToString();//医院ID
            Hidden_CurrentDeptID.Value = Session["DeptID"].ToString();//给当前科室赋值
            DateTime cur = System.DateTime.Now;
            // The default range runs from midnight on the first of the current month to the
            // present moment; at 14:30:05 on the 15th the boxes read the 1st 00:00:00 and the 15th
            // 14:30:05.
            DateTime first = new DateTime(cur.Year, cur.Month, 1);
            Txt_StartDate.Text = first.ToString("yyyy-MM-dd HH:mm:ss");//当前月空
            Txt_StopDate.Text = cur.ToString("yyyy-MM-dd HH:mm:ss");//结算到今天
            Hidden_HospitalID.Value = hospitalID;//给隐藏域中的医院ID赋值
            Hidden_SubSysId.Value = "Instrm";//给隐藏域中的子系统赋值
            Hidden_SStatID.Value = "设备档案";
            // Lists the saved item IDs for the same subsystem, statistic and hospital written to
            // the hidden fields, with the ID used as both text and value.
            DDL_SItemID.DataSource = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(
                                                                   "Instrm",
                                                                   "设备档案",
                                                                   hospitalID);
            DDL_SItemID.DataTextField = "SItemID";
            DDL_SItemID.DataValueField = "SItemID";
            DDL_SItemID.DataBind();
            InsertDDL(DDL_SItemID, "请选择");
            Txt_HospitalID.Text = hospitalID;
            //设备类型下拉列表
            DDL_Instrm_Class.DataSource = BLL.Stat.Stat_Instrm.Get_InstrmClass();
            DDL_Instrm_Class.DataTextField = "ClassName";
            DDL_Instrm_Class.DataValueField = "ClassCode";
            DDL_Instrm_Class.DataBind();
            InsertDDL(DDL_Instrm_Class, "请选择");
            DDL_StatClass.DataSource = BLL.Stat.Stat_Instrm.Get_StatClass(hospitalID);
            DDL_StatClass.DataTextField = "StatClass";
            DDL_StatClass.DataValueField = "StatClass";
            DDL_StatClass.DataBind();
            InsertDDL(DDL_StatClass,"请选择");
        }
        /// <summary>
        /// Puts a placeholder with value "-1" at index 0. It must follow DataBind, because a rebind
        /// replaces the items and would drop it; a selected value of -1 means the placeholder is
        /// still chosen.
        /// </summary>
        protected void InsertDDL(DropDownList ddl, string text)
        {     //方法主要是作为数据绑定以后的下拉列表的第一项，再次申明，本方法是写给DropDownList对象使用的  
            ddl.Items.Insert(0, new ListItem(text, "-1")); //-1为value值  
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal; a'b
            // becomes a''b, and null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        #region "AjaxMehods"
        /// <summary>
        /// 向G_S_Stat_User表中添加记录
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
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle
            , string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            // Appends three float aggregate columns over pat_cost_detail to the select text the
            // client sent. The client text must therefore be empty or end with a comma for the
            // combined list to be valid SQL.
            sSelect += @" convert(float,sum(pat_cost_detail.Cost)) |总费用|, convert(float,sum(pat_cost_detail.Fee)) |应交费用|,
                            convert(float,sum(pat_cost_detail.Fee)) |实交费用| ";
            // Joins the settlement master by hospital and invoice, and the price list row matching
            // class, code, specification and unit. That price row must start on or before the bill
            // date and stop after it or have no stop date. The patient master is joined by patient
            // ID.
            string sLink = @" left join Pat_Cost_Settle_Master on Pat_Cost_Settle_Master.hospitalID=pat_cost_detail.hospitalID and 
			Pat_Cost_Settle_Master.InvoiceNo=pat_cost_detail.InvoiceNo
            inner join price_list on price_list.class=pat_cost_detail.PriceClass and price_list.code=pat_cost_detail.PriceCode
			        and price_list.Specification=pat_cost_detail.Pricespec and  price_list.unit=pat_cost_detail.unit
			        and (price_list.StartDate<=pat_cost_detail.BillDate 
                    and( Price_List.StopDate>pat_cost_detail.BillDate or Price_List.StopDate is null)) 
            left join Pat_Master_Info on Pat_Master_Info.PatientID=pat_cost_detail.PatientID  ";
            string sFrom = " from pat_cost_detail ";
            // sLink and sFrom come from this method, not the client; stat_Item is stored under the
            // key SOrder.
            Hashtable hash = new Hashtable();
            hash.Add("subSysId", subSysId);
            hash.Add("sStatID", sStatID);
            hash.Add("sItemID", sItemID);
            hash.Add("sTitle", sTitle);
            hash.Add("sSelect", sSelect);
            hash.Add("sLink", sLink);
            hash.Add("sFrom", sFrom);
            hash.Add("swhere", swhere);
            hash.Add("sGroup", sGroup);
            hash.Add("SOrder", stat_Item);
            hash.Add("hospitalID", hospitalID);
            return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(hash);
        }

        /// <summary>
        /// 修改G_S_Stat_User表中的记录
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
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle
            , string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            // Only title, select, where, group and order are changed. sSelect is stored as sent,
            // without the aggregate columns or joins that the insert adds.
            Hashtable hash = new Hashtable();
            hash.Add("sTitle", sTitle);
            hash.Add("sSelect", sSelect);
            hash.Add("sWhere", swhere);
            hash.Add("sgroup", sGroup);
            hash.Add("Sorder", stat_Item);
            // Each filter is a column='value' string with quotes doubled, so an sItemID of a'b
            // yields sItemID='a''b'. The four together select rows matching this subsystem,
            // statistic, item and hospital.
            string[] strFilter = new string[]{
                "subSysId=" + "'" + EscapeSql(subSysId) + "'",
                "sStatID=" + "'" + EscapeSql(sStatID) + "'",
                "sItemID=" + "'" + EscapeSql(sItemID) + "'",
                "hospitalID=" + "'" + EscapeSql(hospitalID) + "'"
            };
            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(hash, strFilter);
        }
        /// <summary>
        /// 从Stat_User取出数据
        /// </summary>
        /// <param name="subSysId"></param>
        /// <param name="sStatID"></param>
        /// <param name="sItemID"></param>
        /// <param name="hospitalID"></param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            // Returns null rather than an empty table when the hospital check fails. The BLL takes
            // hospitalID as its first argument, unlike this method's parameter order.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return null;
            //调用取数据方法
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(hospitalID, subSysId, sStatID, sItemID);
        }
        /// <summary>
        /// 从G_S_Stat_User删除记录
        /// </summary>
        /// <param name="subSysId"></param>
        /// <param name="sStatID"></param>
        /// <param name="sItemID"></param>
        /// <param name="hospitalID"></param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            // Nothing is deleted when the hospital check fails.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID))
            {
                return false;
            }
            //调用删除部分BLL
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(subSysId, sStatID, sItemID, hospitalID);
        }
        #endregion
    }
}

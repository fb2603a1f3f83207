/*
 * Backs the outpatient billing checkout statistics page. On load it reads ConfigFlag and SItemID
 * from the query string. On the first GET with a hospital in session, it fills the default date
 * range, the saved-item list for subsystem "oBill" and statistic "门诊收费结账", and two operator lists.
 * The first operator list gets wangCode and phoneticCode attributes per item from the same
 * DataTable, which ties list positions to row positions. AjaxPro methods then read, add, change
 * and delete saved definitions in G_S_Stat_User, each returning false or null when
 * IsSessionHospital rejects the given hospital ID.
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
using AjaxPro;
namespace Web.Stat
{
    public partial class Stat_OBill_CheckOut : System.Web.UI.Page
    {
        //定义报表分类
        public string ConfigFlag = "1";
        /// <summary>
        /// Stays empty unless the query string carries SItemID, in which case it holds that text as
        /// sent.
        /// </summary>
        public String SItemID = "";//措施ID
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");
            // The hidden flag defaults to "1" and is overwritten only when ConfigFlag is present.
            // The ConfigFlag field itself becomes null when the parameter is absent, because the
            // next assignment replaces its initial "1".
            HidConfigFlag.Value = "1";//往措施表加记录时的ConfigFlag

            ConfigFlag = Request.QueryString["ConfigFlag"];
            if (ConfigFlag != null)
            {
                HidConfigFlag.Value = ConfigFlag.ToString();
            }
            if (Request.QueryString["SItemID"] != null)
            {
                SItemID = Request.QueryString["SItemID"].ToString();
            }
            //注册此类
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_OBill_CheckOut));
            //标题栏
            TitleTool1.Add("门诊收费结账统计", "");
            // BindData calls ToString on Session["HospitalID"], so it is skipped when the session
            // holds no hospital. Postbacks also skip it, so bound lists and edited dates carry
            // over through ViewState.
            if (!IsPostBack && Session["HospitalID"] != null)
            {
                BindData();
            }
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        protected void BindData()
        {
            //医院ID
            string hospitalID = Session["HospitalID"].ToString();
            DateTime cur = System.DateTime.Now;
            DateTime first = new DateTime(cur.Year, cur.Month, 1);
            Txt_StartDate.Text = first.ToString("yyyy-MM-dd HH:mm:ss");//当前月空
            // The stop time is literal text in the format string, so the default range runs from
            // midnight on the 1st to the end of today; on the 15th the boxes read the 1st 00:00:00
            // and the 15th 23:59:59.
            Txt_StopDate.Text = cur.ToString("yyyy-MM-dd 23:59:59");//截止时间
            Hidden_HospitalID.Value = hospitalID;//给隐藏域中的医院ID赋值
            Hidden_SubSysId.Value = "oBill";//给隐藏域中的子系统赋值
            Hidden_SStatID.Value = "门诊收费结账";
            // Saved item IDs for this subsystem, statistic and hospital, matching the hidden
            // fields just set.
            DDL_SItemID.DataSource = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(
                                                                   "oBill",
                                                                   "门诊收费结账",
                                                                   hospitalID);
            DDL_SItemID.DataTextField = "SItemID";
            DDL_SItemID.DataValueField = "SItemID";
            DDL_SItemID.DataBind();
            InsertDDL(DDL_SItemID, "请选择");
            Txt_HospitalID.Text = hospitalID;
            // The table is kept in a variable because DDLAddAttr needs the same rows, in the same
            // order, as the items bound from it.
            DataTable dt = null;
            dt = BLL.Stat.Stat_OBill.Get_OperatorNo(hospitalID, "B1");
            DDL_OperatorNo.DataSource = dt;
            DDL_OperatorNo.DataValueField = "WorkerID";
            DDL_OperatorNo.DataTextField = "Name";
            DDL_OperatorNo.DataBind();
            // DDLAddAttr also inserts the placeholder, which is why this list gets no separate
            // InsertDDL call, unlike DDL_TallyOperator.
            DDLAddAttr(DDL_OperatorNo, dt);//添加wangCode和phoneticCode
            DDL_TallyOperator.DataSource = BLL.Stat.Stat_OBill.Get_OperatorNo(hospitalID, "B2");
            DDL_TallyOperator.DataValueField = "WorkerID";
            DDL_TallyOperator.DataTextField = "Name";
            DDL_TallyOperator.DataBind();
            InsertDDL(DDL_TallyOperator, "请选择");
        }
        /// <summary>
        /// Inserts a "-1" placeholder at index 0. It must come after DataBind, since a rebind
        /// replaces the items and would remove it.
        /// </summary>
        protected void InsertDDL(DropDownList ddl, string text)
        {     //方法主要是作为数据绑定以后的下拉列表的第一项，再次申明，本方法是写给DropDownList对象使用的  
            ddl.Items.Insert(0, new ListItem(text, "-1")); //-1为value值  
        }

        /// <summary>
        /// 为dropdownlist添加wangCode和phoneticCode属性
        /// </summary>
        /// <param name="ddlist"></param>
        /// <param name="dt"></param>
        protected void DDLAddAttr(DropDownList ddlist, DataTable dt)
        {
            // Item i is taken to come from row i. That holds only right after DataBind and before
            // any placeholder is inserted; inserting first would shift every attribute one item
            // down. An empty table adds nothing, and a null table throws.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ddlist.Items[i].Attributes.Add("wangCode", dt.Rows[i]["wangCode"].ToString());
                ddlist.Items[i].Attributes.Add("phoneticCode", dt.Rows[i]["phoneticCode"].ToString());
            }
            // The placeholder is inserted last and given empty codes, so it carries both
            // attributes like the bound items.
            InsertDDL(ddlist, "请选择");
            ddlist.Items[0].Attributes.Add("wangCode", "");
            ddlist.Items[0].Attributes.Add("phoneticCode", "");
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote for use inside a quoted SQL literal; a'b becomes a''b, and
            // null passes through as null.
            return value == null ? null : value.Replace("'", "''");
        }

        #region "AjaxMehods"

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
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            //调用删除部分BLL
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(subSysId, sStatID, sItemID, hospitalID);
        }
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

            // stat_Item is stored under the key SOrder; subsystem, statistic, item and hospital
            // identify the new definition.
            Hashtable hash = new Hashtable();
            hash.Add("subSysId", subSysId);
            hash.Add("sStatID", sStatID);
            hash.Add("sItemID", sItemID);
            hash.Add("sTitle", sTitle);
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
            // Only title, where, group and order are changed, on the rows chosen by the filters
            // below.
            Hashtable hash = new Hashtable();
            hash.Add("sTitle", sTitle);
            hash.Add("sWhere", swhere);
            hash.Add("sgroup", sGroup);
            hash.Add("Sorder", stat_Item);
            // Each filter is a column='value' string with quotes doubled, so a hospitalID of a'b
            // yields hospitalID='a''b'.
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
            // hospitalID first, unlike this method's parameter order.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return null;
            //调用取数据方法
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(hospitalID, subSysId, sStatID, sItemID);
        }
        #endregion
    }
}

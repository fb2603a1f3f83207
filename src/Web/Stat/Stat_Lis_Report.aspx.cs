/*
 * Code-behind for a lab report statistics page. On first load it fills the date range, the hidden
 * context fields and the filter drop-downs. It also exposes AjaxPro methods that client script
 * uses to save, update, read and delete a stored statistic definition. Page_Load checks the
 * session, copies the ConfigFlag and SItemID query values, and registers the page for AjaxPro on
 * every request; it calls BindData only when the request is not a postback. Each Ajax method first
 * runs the session hospital check on the hospital ID it receives and returns false, or null for
 * the read, when that check fails; otherwise it passes the values to BLL.Stat.Stat_OBill.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections;
using Web.UserCtrl;

namespace Web.Stat
{
    /// <summary>
    /// 检验报告统计
    /// </summary>
    public partial class Stat_Lis_Report : System.Web.UI.Page
    {
        /// <summary>
        /// Public so the markup can read it. Page_Load overwrites it with the ConfigFlag query
        /// value, which is null when the key is absent.
        /// </summary>
        public string ConfigFlag = "1";//强制进行参数化分拆的统计标志,默认为1
        public string SItemID = "";


        protected void Page_Load(object sender, EventArgs e)
        {
            //验证用户是否登陆
            HisControl.HisLogin.ChkSession("");

            ////用于判断是否强制进行参数化分拆的统计,如进行参数化分拆的统计则资源代码中添加AddParam(),不进行则添加AddWhether()
            HidConfigFlag.Value = "1";
            this.ConfigFlag = Request.QueryString["ConfigFlag"];
            if (this.ConfigFlag != null)
            {
                // The hidden field carries the flag to client script. It stays "1" unless the
                // query string supplies a value; for example, ?ConfigFlag=0 gives "0".
                HidConfigFlag.Value = this.ConfigFlag.ToString();
            }
            //统计项名称(获取连接查询的统计项名称)
            if (Request.QueryString["SItemID"] != null)
            {
                this.SItemID = Request.QueryString["SItemID"].ToString();
            }
            // Runs before the postback check, so the client proxies for the AjaxMethod members
            // below are registered on every request, including postbacks.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Lis_Report));

            TitleTool1.Add("检验报告统计", "");//添加标题

            if (!IsPostBack)
            {
                // Binding only on first load lets view state keep the user's selections across
                // postbacks instead of resetting them.
                this.BindData();
            }
        }
        /// <summary>
        /// 绑定数据
        /// </summary>
        protected void BindData()
        {
            // Assumes the session holds HospitalID; a missing entry makes ToString throw a
            // NullReferenceException.
            String strhosptialID = Session["HospitalID"].ToString();
            //绑定开始、结束时间
            DateTime dtNow = System.DateTime.Now;
            DateTime newTime; ;

            // The default range runs from the first day of the current month at 00:00:00 to today
            // at 23:59:59. On day 17 that is the 1st 00:00:00 through the 17th 23:59:59.
            newTime = new System.DateTime(dtNow.Year, dtNow.Month, 1);
            Txt_StartDate.Text = newTime.ToString("yyyy-MM-dd HH:mm:ss");
            Txt_StopDate.Text = dtNow.ToString("yyyy-MM-dd 23:59:59");
            Hidden_HospitalID.Value = strhosptialID;
            // These hidden values (subsystem, statistic ID, hospital) are what client script sends
            // back to the Ajax methods to identify a stored definition.
            Hidden_SubSysId.Value = "Exam";
            Hidden_SStatID.Value = "检验报告";

            //绑定统计项目下拉列表
            DataTable dtSItem = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("Exam", "检验报告", strhosptialID);
            this.DDL_SItemID.DataSource = dtSItem;
            this.DDL_SItemID.DataTextField = "SItemID";
            this.DDL_SItemID.DataValueField = "SItemID";
            this.DDL_SItemID.DataBind();
            // Called after DataBind because DataBind replaces the item list, so a placeholder
            // inserted earlier would be lost.
            InsertDDL(DDL_SItemID, "请选择");

            this.Txt_HospitalID.Text = strhosptialID;

            //绑定费别
            this.DDL_FeeType.DataSource = BLL.Stat.Stat_OBill.Get_G_S_FeeType(strhosptialID);
            this.DDL_FeeType.DataTextField = "FeeType";
            this.DDL_FeeType.DataValueField = "FeeType";
            this.DDL_FeeType.DataBind();
            InsertDDL(DDL_FeeType, "请选择");


            //绑定国家
            this.DDL_Country.DataSource = BLL.Stat.Stat_Exam.Get_G_S_Country();
            this.DDL_Country.DataTextField = "CountryName";
            this.DDL_Country.DataValueField = "CountryCode";
            this.DDL_Country.DataBind();
            InsertDDL(DDL_Country, "请选择");

            //绑定检验类别
            this.DDL_ExamClass.DataSource = BLL.Stat.Stat_Exam.Get_ExamClass(strhosptialID, "1");
            this.DDL_ExamClass.DataTextField = "ExamClass";
            this.DDL_ExamClass.DataValueField = "ExamClass";
            this.DDL_ExamClass.DataBind();
            InsertDDL(DDL_ExamClass, "请选择");
        }
        /// <summary>
        /// 插入数据记录到下拉列表
        /// </summary>
        /// <param name="ddl"></param>
        protected void InsertDDL(DropDownList ddl, string text)
        {
            // Position 0 with an empty value means the placeholder shows first and, if left
            // selected, posts an empty string.
            ddl.Items.Insert(0, new ListItem(text, ""));
        }


        /// <summary>
        /// 插入条件列表SQL语句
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
        public bool Insert_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID))
            {
                return false;
            }
            //分班列表目前无统计项_里覆盖,请确认统计项再填写排序项及分组项
            sSelect = @"";



            string sLink = "";

            string sFrom = "";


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
            // The stat_Item argument is stored under the order key.
            ht.Add("SOrder", stat_Item);
            ht.Add("hospitalID", hospitalID);
            return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(ht);
        }
        /// <summary>
        /// 更新条件列表SQL语句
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
        public bool Update_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID))
            {
                return false;
            }
            Hashtable ht = new Hashtable();
            ht.Add("sTitle", sTitle);
            ht.Add("sSelect", sSelect);
            ht.Add("sWhere", swhere);
            ht.Add("sgroup", sGroup);
            // These key spellings differ in case from those in Insert_G_S_Stat_User. A default
            // Hashtable is case-sensitive, so the business layer receives exactly these spellings.
            ht.Add("Sorder", stat_Item);

            // Each value passes through SqlText before being quoted, so an item ID of a'b becomes
            // sItemID='a''b'. The four clauses together select the records to update.
            string[] strCondition = new string[4] { "subSysId='" + SqlText(subSysId) + "'", "sStatID='" + SqlText(sStatID) + "'", "sItemID='" + SqlText(sItemID) + "'", "hospitalID='" + SqlText(hospitalID) + "'" };

            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(ht, strCondition);
        }
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // Null becomes an empty string, and every single quote is doubled; for example, it's
            // becomes it''s.
            return value == null ? "" : value.Replace("'", "''");
        }
        /// <summary>
        /// 查询条件列表SQL语句
        /// </summary>
        /// <param name="subSysId"></param>
        /// <param name="sStatID"></param>
        /// <param name="sItemID"></param>
        /// <param name="hospitalID"></param>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            // Returns null rather than an empty table when the check fails, so client script must
            // handle a null result.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return null;
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(hospitalID, subSysId, sStatID, sItemID);
        }

        /// <summary>
        /// 删除条件列表SQL语句
        /// </summary>
        /// <param name="subSysId"></param>
        /// <param name="sStatID"></param>
        /// <param name="sItemID"></param>
        /// <param name="hospitalID"></param>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID))
            {
                return false;
            }
            // Deletion is keyed on the same four values that the update uses as its conditions.
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(subSysId, sStatID, sItemID, hospitalID);
        }
    }
}

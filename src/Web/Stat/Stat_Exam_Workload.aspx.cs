/*
 * Sets up a medical-technology workload statistics page and exposes AjaxPro methods that list,
 * add, change and delete saved statistic items for a hospital. Page_Load reads query-string flags
 * and registers the page for Ajax. On the first load it picks a title from Src, fills hidden
 * fields with the hospital, subsystem and statistic ID, binds the item list and sets default
 * dates. The Ajax methods hand their work to Stat_OBill after checking the hospital against the
 * session.
 */
#region 命名空间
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
using AjaxPro;
#endregion
namespace Web.Stat
{
    public partial class Stat_Exam_Workload : System.Web.UI.Page
    {
        public string ConfigFlag = "1";
        public string SItemID = "";
        public string strHospitalID = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");
            HidConfigFlag.Value = "1";
            // A missing ConfigFlag leaves this field null, while HidConfigFlag keeps the "1" set
            // above.
            ConfigFlag = Request.QueryString["ConfigFlag"];
            if (ConfigFlag != null)
            {
                HidConfigFlag.Value = ConfigFlag.ToString();
            }

            if (Request.QueryString["SItemID"] != null)
            {
                SItemID = Request.QueryString["SItemID"].ToString();
            }

            // This runs on every request, postbacks included, so the client proxies for the
            // AjaxMethod members below are always registered.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Exam_Workload));
            if (!IsPostBack)
            {
                string source = "";
                if (Request.QueryString["Src"] != null && Request.QueryString["Src"].ToString() != "")
                {
                    source = Request.QueryString["Src"].ToString();

                    // ToUpper makes the match case-insensitive; any other non-empty Src adds no
                    // title but still locks the performing department below.
                    if (source.ToUpper() == "EXAM")                 //检查工作量统计
                    {
                        TitleTool1.Add("检查科室工作量统计", "");
                    }
                    else if (source.ToUpper() == "LAB")             //检验工作量统计
                    {
                        TitleTool1.Add("检验科室工作量统计", "");
                    }

                    // Needs DeptName and DeptID in the session whenever Src is given.
                    Txt_PerformDept.Text = Session["DeptName"].ToString();
                    Hidden_PerformDept.Value =Session["DeptID"].ToString();
                    Txt_PerformDept.ReadOnly = true;
                }
                else
                {
                    TitleTool1.Add("医技科室工作量统计", "");
                }
                strHospitalID = Session["HospitalID"].ToString();
                Txt_HospitalID.Text = strHospitalID;
                Hidden_HospitalID.Value = Session["HospitalID"].ToString();
                // When Src is absent, source is "", and that empty value is used both here and in
                // the lookup below.
                Hidden_SubSysId.Value = source;
                Hidden_SStatID.Value = "工作量统计";
                // Items are looked up by subsystem, the fixed statistic ID "工作量统计" and hospital;
                // the hidden fields carry the same keys back to the Ajax calls.
                DDL_SItemID.DataSource = Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(source, "工作量统计", strHospitalID);
                DDL_SItemID.DataTextField = "SItemID";
                DDL_SItemID.DataValueField = "SItemID";
                DDL_SItemID.DataBind();
                // After DataBind the placeholder is inserted at index 0 with value "-1", so the
                // first entry means nothing selected.
                InsertDDL(DDL_SItemID, "请选择");

                //控制日期选择范围
                Txt_StartDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd");
                // AddMonths clamps the day, so on the 31st after a 30-day month the start date is
                // the 30th.
                Txt_StopDate.Text = DateTime.Now.ToString("yyyy-MM-dd");
            }

        }

        //添加下拉列表值
        protected void InsertDDL(DropDownList ddl, string text)
        {
            ddl.Items.Insert(0, new ListItem(text, "-1"));
        }

        /// <summary>
        /// 添加记录
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string subSysId,string sStatID, string sItemID, string sTitle, string sSelect, string swhere,
            string sGroup, string stat_Item,string hospitalID)
        {
            // On a hospital mismatch, false is returned and no data is touched.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            Hashtable hash = new Hashtable();

            hash.Add("subSysId", subSysId);
            hash.Add("sStatID", sStatID);
            hash.Add("sItemID", sItemID);
            hash.Add("sTitle", sTitle);
            hash.Add("swhere", swhere);
            hash.Add("sGroup", sGroup);
            // stat_Item is stored under the SOrder key.
            hash.Add("SOrder", stat_Item);
            hash.Add("hospitalID", hospitalID);

            return Stat_OBill.Insert_G_S_Stat_User(hash);
        }

        /// <summary>
        /// 修改记录
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect, string swhere,
            string sGroup, string stat_Item, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            Hashtable hash = new Hashtable();

            // Only title, where, group and order are changed; the four identifying keys become
            // where conditions instead.
            hash.Add("sTitle", sTitle);
            hash.Add("sWhere", swhere);
            hash.Add("sgroup", sGroup);
            hash.Add("Sorder", stat_Item);

            // Each key is a quoted literal with its quotes doubled, so "O'Brien" becomes
            // subSysId='O''Brien'.
            string[] whereCon =
            {
                "subSysId='"+EscapeSql(subSysId)+"'",
                "sStatID='"+EscapeSql(sStatID)+"'",
                "sItemID='"+EscapeSql(sItemID)+"'",
                "hospitalID='" + EscapeSql(hospitalID) + "'"
            };

            return Stat_OBill.Update_G_S_Stat_User(hash, whereCon);
        }

        private static string EscapeSql(string value)
        {
            // Null is passed through, and concatenation turns it into an empty literal such as
            // subSysId=''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取 G_S_Stat_User 数据
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            // A hospital mismatch gives null, not an empty table.
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return null;
            return Stat_OBill.Get_G_S_Stat_User(hospitalID,subSysId,sStatID,sItemID);
        }

        /// <summary>
        /// 删除 G_S_Stat_User 数据
        /// </summary>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            // The hospitalID argument is overwritten with the session's value, so a delete only
            // reaches rows of the caller's own hospital.
            hospitalID = HisControl.HisLogin.SessionHospitalID();
            if (hospitalID == null)
            {
                return false;
            }
            return Stat_OBill.Delete_G_S_Stat_User(subSysId, sStatID, sItemID, hospitalID);
        }
    }
}

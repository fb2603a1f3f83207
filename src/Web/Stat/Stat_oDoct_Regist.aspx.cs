/*
 * Drives an outpatient consultation statistics page. Each request checks the session, reads
 * ConfigFlag and SItemID from the query string, and fills the doctor and department filters from
 * the logged-in user. On first load it sets the title, a current-month date range and the hidden
 * keys, then loads the item ID, consultation number, time slice, fee type and registration type
 * lists from the data layer. The AjaxPro methods let the client insert, update, read and delete
 * saved statistic definitions through the Stat_OBill layer, keyed by subsystem, statistic ID, item
 * ID and hospital, after the hospital is checked against the session.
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
using System.Data.SqlClient;
using AjaxPro;
using BLL.Admin;
using BLL.Stat;

namespace Web.Stat
{
    public partial class Stat_oDoct_Regist : System.Web.UI.Page
    {
        public string ConfigFlag = "1";//配置统计项目权限标识 1：具有增删改权限 0：只能查询
        public string SItemID = "";//统计指标项

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registered on every request so the AjaxPro client proxies for the methods marked
            // AjaxMethod below are emitted.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_oDoct_Regist));
            string hospitalID = "";

            HisControl.HisLogin.ChkSession("");
            //统计项目权限判断
            HidConfigFlag.Value = "1";


            // The hidden field stays "1" unless ConfigFlag is given, in which case its raw value
            // reaches the client.
            ConfigFlag = Request.QueryString["ConfigFlag"];
            if (ConfigFlag != null)
            {
                HidConfigFlag.Value = ConfigFlag.ToString();
            }
            if (Request.QueryString["SItemID"] != null)//统计指标项
            {

                SItemID = Request.QueryString["SItemID"].ToString();
            }
            hospitalID = Session["HospitalID"].ToString();
            // These four assignments run on every request, postbacks included, so the doctor and
            // department filters are reset to the logged-in user each time; each one expects its
            // Session entry to be present.
            H_DoctorID.Value = Session["WorkerID"].ToString();
            TB_Conditions_Doctor.Text = Session["WorkerName"].ToString();
            H_DeptID.Value = Session["DeptID"].ToString();
            TB_Conditions_Dept.Text = Session["DeptName"].ToString();

            if (!IsPostBack)
            {
                TB_HospitalID.Text = hospitalID;
                this.TitleTool1.Add("门诊接诊统计", "");
                // The range covers the current month so far: on the 15th it runs from the 1st at
                // 00:00:00 to the 15th at 23:59:59.
                DateTime Fdate = new DateTime(System.DateTime.Now.Year, DateTime.Now.Month, 01);
                TB_StartDate.Text = Fdate.ToString("yyyy-MM-dd HH:mm:ss");
                TB_StopDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd 23:59:59");


                Hidden_HospitalID.Value = hospitalID;
                // Subsystem "oDOCT", this statistic ID and the hospital key the saved definitions;
                // BindSItemID reads them back from the hidden fields, so they must be set before
                // it runs.
                Hidden_SubSysId.Value = "oDOCT";
                Hidden_SStatID.Value = "门诊接诊";

                BindSItemID(Hidden_SubSysId.Value, Hidden_SStatID.Value, hospitalID);


                // Each Bind call appends after any items declared in the markup and leaves its
                // list unchanged when the table is null or empty.
                BindRegistID(hospitalID);

                BindTimeSlice(hospitalID);

                BindG_S_FeeType(hospitalID);

                BindRegistType(hospitalID);

            }

        }



        #region 表单配置
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // Deletion goes through the Stat_OBill layer only after the hospital check passes.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            return Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, strHospitalID);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strGroup, string strStatItem, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            // A null select text is stored as an empty string.
            if (strSelect == null)
                strSelect = "";

            // The source table name is fixed on the server rather than taken from the client.
            string strFrom = "oDoct_Consultation";

            Hashtable table = new Hashtable();
            table.Add("subSysId", strSubSysID);
            table.Add("sStatID", strSStatID);
            table.Add("sItemID", strSItemID);
            table.Add("sTitle", strSTitle);
            table.Add("sSelect", strSelect);
            table.Add("sFrom", strFrom);
            table.Add("swhere", strWhere);
            table.Add("sGroup", strGroup);
            // The stat item value is stored under the SOrder key.
            table.Add("SOrder", strStatItem);
            table.Add("hospitalID", strHospitalID);
            return Stat_OBill.Insert_G_S_Stat_User(table);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strStatItem, string strGroup, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            Hashtable table = new Hashtable();
            table.Add("sTitle", strSTitle);
            // Unlike Insert, strSelect is stored exactly as passed, with no null-to-empty step.
            table.Add("sSelect", strSelect);
            table.Add("sWhere", strWhere);
            table.Add("sgroup", strGroup);
            table.Add("Sorder", strStatItem);
            // Key values are quoted into where clauses after EscapeSql doubles single quotes, e.g.
            // a'b becomes 'a''b'.
            string[] wherestring = { "subSysId='" + EscapeSql(strSubSysID) + "'", "sStatID='" + EscapeSql(strSStatID) + "'", "sItemID='" + EscapeSql(strSItemID) + "'", "hospitalID='" + EscapeSql(strHospitalID) + "'" };
            return Stat_OBill.Update_G_S_Stat_User(table, wherestring);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // Returns null on a hospital mismatch, so callers must handle a null table.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return null;
            return Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);

        }

        /// <summary>
        /// Doubles single quotes for use in a quoted SQL literal; null stays null, and
        /// concatenation turns it into an empty literal.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion

        /// <summary>
        /// 绑定出诊类别（常规，专家门诊等）
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindRegistType(string strHospitalID)
        {
            // The registtype column supplies both the text and the value, and rows are appended in
            // table order.
            DataTable dt = Stat_ORegist.Get_RegistType(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_RegistType.Items.Insert(DDL_RegistType.Items.Count, new ListItem(dt.Rows[i]["registtype"].ToString(), dt.Rows[i]["registtype"].ToString()));
                }

            }
        }

        /// <summary>
        /// 绑定结算类型（买保险没买。。）
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindG_S_FeeType(string strHospitalID)
        {
            // Only the first table of the returned set is read; FeeType supplies both the text and
            // the value.
            DataSet ds = Person.Get_G_B_Fee_Type(strHospitalID);
            if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    DDL_Conditions_FeeType.Items.Insert(DDL_Conditions_FeeType.Items.Count, new ListItem(ds.Tables[0].Rows[i]["FeeType"].ToString(), ds.Tables[0].Rows[i]["FeeType"].ToString()));
                }
            }
        }

        /// <summary>
        /// 绑定门诊时段
        /// </summary>
        private void BindTimeSlice(string strHospitalID)
        {
            // The timename column supplies both the text and the value of each time slice item.
            DataTable dt = Stat_ORegist.Get_TimeSlice(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_TimeSlice.Items.Insert(DDL_Conditions_TimeSlice.Items.Count, new ListItem(dt.Rows[i]["timename"].ToString(), dt.Rows[i]["timename"].ToString()));
                }

            }
        }

        /// <summary>
        /// 绑定指标项
        /// </summary>
        /// <param name="strSubSysId"></param>
        /// <param name="strSStatID"></param>
        /// <param name="strHospitalID"></param>
        private void BindSItemID(string strSubSysId, string strSStatID, string strHospitalID)
        {

            // Lists the item IDs saved for this subsystem, statistic and hospital; each ID is both
            // the text and the value.
            DataTable dt = Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(strSubSysId, strSStatID, strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_SItemID.Items.Insert(DDL_SItemID.Items.Count, new ListItem(dt.Rows[i]["SItemID"].ToString(), dt.Rows[i]["SItemID"].ToString()));
                }
            }

        }

        /// <summary>
        /// 绑定诊号
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindRegistID(string strHospitalID)
        {
            // The registid column supplies both the text and the value of each consultation number
            // item.
            DataTable dt = Stat_ORegist.Get_RegistID(strHospitalID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_RegistID.Items.Insert(DDL_Conditions_RegistID.Items.Count, new ListItem(dt.Rows[i]["registid"].ToString(), dt.Rows[i]["registid"].ToString()));
                }
            }

        }

        #region 控制返回DropDownLIst的itemattr添加属性值


        /// <summary>
        /// Rows map to items by index, so the list needs at least as many items as dt has rows;
        /// item 0 then receives empty code attributes, and no placeholder is inserted.
        /// </summary>
        protected void DDLAddAttr(DropDownList ddlist, DataTable dt)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ddlist.Items[i].Attributes.Add("wangCode", dt.Rows[i]["wangCode"].ToString());
                ddlist.Items[i].Attributes.Add("phoneticCode", dt.Rows[i]["phoneticCode"].ToString());
            }
            ddlist.Items[0].Attributes.Add("wangCode", "");
            ddlist.Items[0].Attributes.Add("phoneticCode", "");
        }
        #endregion


    }
}

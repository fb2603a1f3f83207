/*
 * Code-behind for the inpatient surgery statistics page. Page_Load reads ConfigFlag and SItemID
 * from the query string on every request. On first load it sets the title, a one-month date range,
 * the hidden subsystem and statistic keys, the saved statistic items and each condition drop-down
 * from lookup tables. Every binder appends rows after any items already in its list and does
 * nothing when its table is null or empty. The AJAX methods insert, update, fetch and delete saved
 * statistic definitions: Insert and Delete replace the hospital argument with the session
 * hospital, while Update and Get reject a hospital that differs from the session.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using AjaxPro;
using BLL.Stat;
using BLL.Admin;

namespace Web.Stat
{
    public partial class Stat_IDoct_Operation : System.Web.UI.Page
    {
        public string ConfigFlag = "1";
        public string SItemID = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            Web.HisControl.HisLogin.ChkSession("");
            this.HidConfigFlag.Value = "1";
            // The field's default of 1 is overwritten with the raw query value, so the field is
            // null when the parameter is absent, while HidConfigFlag keeps 1.
            this.ConfigFlag = Request.QueryString["ConfigFlag"];
            if (this.ConfigFlag != null)
            {
                this.HidConfigFlag.Value = this.ConfigFlag.ToString();
            }
            // SItemID keeps its empty default unless the query string supplies one.
            if (Request.QueryString["SItemID"] != null)
            {
                this.SItemID = Request.QueryString["SItemID"].ToString();
            }
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_IDoct_Operation));
            string strHospitalID = "";
            strHospitalID = Session["HospitalID"].ToString();
            if (!IsPostBack)
            {

                // The session hospital is shown here and also stored in Hidden_HospitalID below.
                this.TXT_HospitalID.Text = strHospitalID;
                this.TitleTool1.Add("住院病人手术统计", "");
                //设置核算日期段：一个月前至今
                TXT_StartDate.Text = System.DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd HH:mm:ss");
                // Both ends carry the current time of day. A load on the 20th at 10:30 covers the
                // 20th of the previous month at 10:30 through now. AddMonths clamps to a shorter
                // month's last day, so a load on the 31st starts on that last day.
                TXT_StopDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                Hidden_HospitalID.Value = strHospitalID;
                // The same subsystem and statistic keys are passed to BindSItemID and kept in
                // hidden fields on the page.
                Hidden_SubSysId.Value = "iDOCT";
                Hidden_SStatID.Value = "病人手术";

                //绑定统计项复选框列表
                BindSItemID(Hidden_SubSysId.Value, Hidden_SStatID.Value, strHospitalID);

                //绑定查询条件的下拉框
                BindG_S_FeeType(strHospitalID);
                BindOccupation();
                BindAdmissionType();
                BindADMIllnessState();
                BindAdmissionAim();
                BindDischargeType();
                BindIncisionGrade();
                BindG_S_HealingGrade();           
                BindG_S_AnaesthesiaMethod();
            }           
           
        }

        #region 绑定手术级别下拉框
        private void BindIncisionGrade()
        {
            System.Data.DataTable dt = Stat_Operation.GetIncisionGrade();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Inserting at Items.Count appends, so options declared in markup stay on top
                    // and database rows follow in table order; the IncisionGrade column serves as
                    // both text and value.
                    ddlIncisionGrade.Items.Insert(ddlIncisionGrade.Items.Count, new ListItem(dt.Rows[i]["IncisionGrade"].ToString(), dt.Rows[i]["IncisionGrade"].ToString()));
                }
            }
        }
        #endregion

        #region 绑定愈合等级下拉框
        private void BindG_S_HealingGrade()
        {
            System.Data.DataTable dt = Stat_Operation.GetG_S_HealingGrade();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Same append pattern, with HealingGrade as both text and value.
                    ddlHealingGrade.Items.Insert(ddlHealingGrade.Items.Count, new ListItem(dt.Rows[i]["HealingGrade"].ToString(), dt.Rows[i]["HealingGrade"].ToString()));
                }
            }
        }
        #endregion

        #region 绑定麻醉方式下拉框
        private void BindG_S_AnaesthesiaMethod()
        {
            System.Data.DataTable dt = Stat_Operation.GetG_S_AnaesthesiaMethod();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Same append pattern, with AnaesthesiaMethod as both text and value.
                    ddlAnaesthesiaMethod.Items.Insert(ddlAnaesthesiaMethod.Items.Count, new ListItem(dt.Rows[i]["AnaesthesiaMethod"].ToString(), dt.Rows[i]["AnaesthesiaMethod"].ToString()));
                }
            }
        }
        #endregion


        #region 绑定出院方式下拉框
        private void BindDischargeType()
        {
            // The admission and discharge lookups come from Stat_IDoct, while the surgery grades
            // come from Stat_Operation; each binds its name column as both text and value.
            System.Data.DataTable dt = Stat_IDoct.GetDischargeType();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_DischargeType.Items.Insert(DDL_Conditions_DischargeType.Items.Count, new ListItem(dt.Rows[i]["DischargeTypeName"].ToString(), dt.Rows[i]["DischargeTypeName"].ToString()));
                }
            }
        }
        #endregion
        #region 绑定入院目的下拉框
        private void BindAdmissionAim()
        {
            System.Data.DataTable dt = Stat_IDoct.GetAdmissionAim();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_AdmissionAim.Items.Insert(DDL_Conditions_AdmissionAim.Items.Count, new ListItem(dt.Rows[i]["AdmissionAimName"].ToString(), dt.Rows[i]["AdmissionAimName"].ToString()));
                }
            }
        }
        #endregion
        #region 绑定入院时病情下拉框
        private void BindADMIllnessState()
        {
            System.Data.DataTable dt = Stat_IDoct.GetADMIllnessState();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_ADMIllnessState.Items.Insert(DDL_Conditions_ADMIllnessState.Items.Count, new ListItem(dt.Rows[i]["IllnessStateName"].ToString(), dt.Rows[i]["IllnessStateName"].ToString()));
                }
            }
        }
        #endregion
        #region 绑定入院途径DropDownList
        /// <summary>
        /// 绑定入院途径DropDownList
        /// </summary>
        private void BindAdmissionType()
        {
            System.Data.DataTable dt = Stat_IDoct.GetAdmissionType();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_Conditions_AdmissionType.Items.Insert(DDL_Conditions_AdmissionType.Items.Count, new ListItem(dt.Rows[i]["AdmissionType"].ToString(), dt.Rows[i]["AdmissionType"].ToString()));
                }
            }

        }
        #endregion

        #region 绑定职业

        private void BindOccupation()
        {
            System.Data.DataTable dt = Stat_IDoct.GetOccupation();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Unlike the other binders, occupation shows the name but submits the code.
                    DDL_Conditions_Occupation.Items.Insert(DDL_Conditions_Occupation.Items.Count, new ListItem(dt.Rows[i]["OccupationName"].ToString(), dt.Rows[i]["OccupationCode"].ToString()));
                }
            }
        }
        #endregion

        #region 绑定统计项复选框列表
        /// <summary>
        /// 绑定可统计项目列表
        /// </summary>
        private void BindSItemID(string strSubSysId, string strSStatID, string strHospitalID)
        {
            // Lists the saved statistic item names for the given subsystem, statistic and
            // hospital, each name serving as both text and value.
            System.Data.DataTable dt = Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(strSubSysId, strSStatID, strHospitalID);

            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DDL_SItemID.Items.Insert(DDL_SItemID.Items.Count, new ListItem(dt.Rows[i]["SItemID"].ToString(), dt.Rows[i]["SItemID"].ToString()));
                }
            }
        }

        #endregion

        #region 绑定费用性质下拉框
        private void BindG_S_FeeType(string strHospitalID)
        {
            // Only the first table of the returned set is read.
            System.Data.DataSet ds = Person.Get_G_B_Fee_Type(strHospitalID);
            if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    DDL_Conditions_FeeType.Items.Insert(DDL_Conditions_FeeType.Items.Count, new ListItem(ds.Tables[0].Rows[i]["FeeType"].ToString(), ds.Tables[0].Rows[i]["FeeType"].ToString()));
                }
            }
        }
        #endregion
        #region 删除手术统计项到G_S_Stat_User表
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // The hospital argument is discarded and the session hospital is used, so deletion is
            // always scoped to the session's hospital.
            strHospitalID = HttpContext.Current.Session["HospitalID"].ToString();
            return Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, strHospitalID);
        }
        #endregion
        #region 将手术统计项插入到G_S_Stat_User表
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strGroup, string strStatItem, string strHospitalID)
        {
            // As in Delete, the passed hospital is replaced by the session hospital before the row
            // is built.
            strHospitalID = HttpContext.Current.Session["HospitalID"].ToString();

            // A null select clause is stored as an empty string.
            if (strSelect == null)
            {
                strSelect = "";
            }
            // sFrom is always set to this fixed table name, whatever the subsystem argument.
            string strStatTable = "oDoct_Consultation";
            Hashtable hsAddValue = new Hashtable();
            hsAddValue.Add("subSysId", strSubSysID);
            hsAddValue.Add("sStatID", strSStatID); ;
            hsAddValue.Add("sItemID", strSItemID);
            hsAddValue.Add("sTitle", strSTitle);
            hsAddValue.Add("sSelect", strSelect);
            hsAddValue.Add("sFrom", strStatTable);
            hsAddValue.Add("swhere", strWhere);
            hsAddValue.Add("sGroup", strGroup);
            hsAddValue.Add("SOrder", strStatItem);
            hsAddValue.Add("hospitalID", strHospitalID);


            return Stat_OBill.Insert_G_S_Stat_User(hsAddValue);
        }
        #endregion

        #region 修改手术统计项到G_S_Stat_User表
        /// <summary>
        /// Parameter order: strStatItem comes before strGroup here, the reverse of Insert, so
        /// callers must pass them in this order.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strStatItem, string strGroup, string strHospitalID)
        {
            // Unlike Insert, this checks the passed hospital against the session and returns false
            // on a mismatch instead of substituting it.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            Hashtable updateValue = new Hashtable();
            updateValue.Add("sTitle", strSTitle);
            updateValue.Add("sSelect", strSelect);
            updateValue.Add("sWhere", strWhere);
            updateValue.Add("sgroup", strGroup);
            updateValue.Add("Sorder", strStatItem);
            // Rows are matched on all four key columns with quoted values; sSelect is written as
            // given, including null.
            string[] strWhereList = { "subSysId='" + Quote(strSubSysID) + "'", "sStatID='" + Quote(strSStatID) + "'", "sItemID='" + Quote(strSItemID) + "'", "hospitalID='" + Quote(strHospitalID) + "'" };
            return Stat_OBill.Update_G_S_Stat_User(updateValue, strWhereList);
        }

        /// <summary>
        /// Doubles single quotes so a'b becomes a''b inside the SQL literal; null stays null.
        /// </summary>
        private static string Quote(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion

        #region 获取指定医院的某子系统下的某项功能下的某统计项的统计项设计
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public System.Data.DataTable Get_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // Returns null on a hospital mismatch; otherwise returns the stored definition rows
            // for the item.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return null;
            System.Data.DataTable dt = Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);

            return dt;
        }

        #endregion
    }
}

/*
 * Serves the outpatient registration appointment statistics page and lets client script manage
 * saved statistic definitions. Page_Load registers the class with AjaxPro, checks the session and
 * reads the hospital ID on every request. Only on the first load does it set default dates and
 * hidden fields, then call four binders that append database rows to dropdowns. The AjaxMethod
 * members first compare the given hospital ID with the session hospital. On a mismatch they return
 * false or null; otherwise they forward to Stat_OBill with oDoct_Consultation as the stored base
 * table.
 */
using AjaxPro;
using BLL.Admin;
using BLL.Stat;
using HisControl;
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Web.Stat
{
    public class Stat_REGIST_RegistAppoint : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected Web.UserCtrl.TitleTool TitleTool1;
        protected DropDownList DDL_SItemID;
        protected TextBox TB_STitle;
        protected TextBox TB_HospitalID;
        protected RadioButton RB_Conditions_AppointDate;
        protected RadioButton RB_Conditions_VisitDate;
        protected TextBox TB_StartDate;
        protected TextBox TB_StopDate;
        protected DropDownList DDL_Conditions_RegistID;
        protected DropDownList DDL_Conditions_FeeType;
        protected DropDownList DDL_Conditions_Sex;
        protected TextBox TB_Conditions_SmallAge;
        protected TextBox TB_Conditions_BigAge;
        protected DropDownList DDL_Conditions_TimeSlice;
        protected TextBox TB_Conditions_Doctor;
        /// <summary>
        /// Each of the doctor, department and booking-person lookups is a text box, a hidden ID
        /// field and an AutoCompleteExtender; none of them is read on the server here.
        /// </summary>
        protected HiddenField H_DoctorID;
        protected AjaxControlToolkit.AutoCompleteExtender ACT_Doctor;
        protected TextBox TB_Conditions_Dept;
        protected HiddenField H_DeptID;
        protected AjaxControlToolkit.AutoCompleteExtender ACT_Dept;
        protected TextBox TB_Conditions_AppointRegistPerson;
        protected HiddenField H_AppointRegistPersonID;
        protected AjaxControlToolkit.AutoCompleteExtender ACT_AppointRegistPerson;
        /// <summary>
        /// The age item and group text boxes are declared here but not read or set anywhere in this
        /// class.
        /// </summary>
        protected TextBox TB_Item_Age1;
        protected TextBox TB_Item_Age2;
        protected TextBox TB_Item_Age3;
        protected TextBox TB_Item_Age4;
        protected TextBox TB_Group_Age1;
        protected TextBox TB_Group_Age2;
        protected TextBox TB_Group_Age3;
        protected TextBox TB_Group_Age4;
        protected TextBox TB_SItemID;
        protected HiddenField Hidden_HospitalID;
        protected HiddenField Hidden_SubSysId;
        protected HiddenField Hidden_SStatID;

        #region 页面加载

        protected void Page_Load(object sender, EventArgs e)
        {
            #region AjaxPro调用

            // Registered on every request, before the session check, so it happens even on
            // postbacks.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_REGIST_RegistAppoint));

            #endregion

            #region 登陆验证

            HisLogin.ChkSession("");

            #endregion

            string strHospitalId = "";

            #region 获取登陆医院的信息

            // Read outside the IsPostBack check, so every request needs a HospitalID in the
            // session, or ToString throws.
            strHospitalId = Session["HospitalID"].ToString();
            #endregion

            #region 页面赋值

            if (!IsPostBack)
            {
                #region 绑定下拉列表数据

                TB_HospitalID.Text = strHospitalId;

                TitleTool1.Add("门诊挂号预约统计", "");

                #region 时间控件默认值

                DateTime dtNow = System.DateTime.Now;

                // The year comes from dtNow and the month from a new read of the clock; the day is
                // fixed at 1 and the time at midnight.
                DateTime dtFirstMonth = new DateTime(dtNow.Year, System.DateTime.Now.Month, 1);

                TB_StartDate.Text = dtFirstMonth.ToString("yyyy-MM-dd HH:mm:ss");
                // The literal time in the format string keeps today's date at 23:59:59, so the
                // default range covers all of today.
                TB_StopDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd 23:59:59");

                #endregion

                #region 赋初值

                Hidden_HospitalID.Value = strHospitalId;
                Hidden_SubSysId.Value = "REGIST";
                Hidden_SStatID.Value = "门诊挂号预约";
                #endregion

                #region 绑定统计字段

                // Reads back the hidden fields set just above, so those assignments have to come
                // first.
                BindSItemID(Hidden_SubSysId.Value, Hidden_SStatID.Value, strHospitalId);

                #endregion

                #region 绑定挂号类别

                BindRegistID(strHospitalId);

                #endregion

                #region 绑定费用类型

                BindG_S_FeeType(strHospitalId);

                #endregion

                #region 绑定时间段

                BindTimeSlice(strHospitalId);

                #endregion

                #endregion

            }
            #endregion

        }

        #endregion

        #region 绑定统计字段

        //绑定时间段
        private void BindTimeSlice(string strHospitalID)
        {
            // Each binder below appends one item per row after any items already in the list, and
            // adds nothing when the table is null or empty. None of them inserts a placeholder
            // item.
            DataTable tabTimeSlice = Stat_ORegist.Get_TimeSlice(strHospitalID);

            if (tabTimeSlice != null && tabTimeSlice.Rows.Count > 0)
            {
                for (int i = 0; i < tabTimeSlice.Rows.Count; i++)
                {
                    // Inserting at Items.Count appends at the end, so items keep the row order of
                    // the table; text and value are both timename.
                    DDL_Conditions_TimeSlice.Items.Insert(DDL_Conditions_TimeSlice.Items.Count, new ListItem(tabTimeSlice.Rows[i]["timename"].ToString(), tabTimeSlice.Rows[i]["timename"].ToString()));
                }
            }
        }

        //绑定费用类型
        private void BindG_S_FeeType(string strHospitalID)
        {
            // Tables[0] is read with no check on the DataSet or its table count, so the call must
            // return a DataSet holding at least one table.
            DataSet tabG_S_FeeType = Person.Get_G_B_Fee_Type(strHospitalID);
            if (tabG_S_FeeType.Tables[0] != null && tabG_S_FeeType.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < tabG_S_FeeType.Tables[0].Rows.Count; i++)
                {
                    // Text and value both come from the FeeType column of the first table.
                    DDL_Conditions_FeeType.Items.Insert(DDL_Conditions_FeeType.Items.Count, new ListItem(tabG_S_FeeType.Tables[0].Rows[i]["FeeType"].ToString(), tabG_S_FeeType.Tables[0].Rows[i]["FeeType"].ToString()));
                }
            }
        }

        //绑定统计字段
        private void BindSItemID(string strSubSysId, string strSStatID, string strHospitalID)
        {
            // Same Stat_OBill lookup of saved item IDs, here with the REGIST subsystem and
            // statistic name from the hidden fields.
            DataTable tabSItemID = Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(strSubSysId, strSStatID, strHospitalID);

            if (tabSItemID != null && tabSItemID.Rows.Count > 0)
            {
                for (int i = 0; i < tabSItemID.Rows.Count; i++)
                {
                    DDL_SItemID.Items.Insert(DDL_SItemID.Items.Count, new ListItem(tabSItemID.Rows[i]["SItemID"].ToString(), tabSItemID.Rows[i]["SItemID"].ToString()));
                }
            }
        }

        //绑定挂号类别
        private void BindRegistID(string strHospitalID)
        {
            // Each registration type row fills both the text and the value of one item from its
            // registid column.
            DataTable tabRegistID = Stat_ORegist.Get_RegistID(strHospitalID);

            if (tabRegistID != null && tabRegistID.Rows.Count > 0)
            {
                for (int i = 0; i < tabRegistID.Rows.Count; i++)
                {
                    DDL_Conditions_RegistID.Items.Insert(DDL_Conditions_RegistID.Items.Count, new ListItem(tabRegistID.Rows[i]["registid"].ToString(), tabRegistID.Rows[i]["registid"].ToString()));
                }
            }
        }

        //DropDownList添加Attributes
        protected void DDLAddAttr(DropDownList ddlist, DataTable dt)
        {
            // Copies wangCode and phoneticCode from row i onto item i. The list therefore needs at
            // least as many items as the table has rows, aligned by position.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ddlist.Items[i].Attributes.Add("wangCode", dt.Rows[i]["wangCode"].ToString());
                ddlist.Items[i].Attributes.Add("phoneticCode", dt.Rows[i]["phoneticCode"].ToString());
            }
            // Item 0 is given empty codes last, after the loop has run. Item 0 must exist even
            // when the table has no rows.
            ddlist.Items[0].Attributes.Add("wangCode", "");
            ddlist.Items[0].Attributes.Add("phoneticCode", "");
        }

        #region StatItem操作

        //删除G_S_Stat_User信息
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            // Passes the four key values unchanged, in the same order as received.
            return Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, strHospitalID);
        }


        //插入G_S_Stat_User信息
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strGroup, string strStatItem, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            // A null select list is stored as an empty string. No aggregate columns and no sLink
            // entry are added on this page.
            if (strSelect == null)
                strSelect = "";
            string strFrom = "oDoct_Consultation";

            // Key names such as swhere and SOrder are passed to Stat_OBill exactly as written.
            Hashtable hashtable = new Hashtable();
            hashtable.Add("subSysId", strSubSysID);
            hashtable.Add("sStatID", strSStatID);
            hashtable.Add("sItemID", strSItemID);
            hashtable.Add("sTitle", strSTitle);
            hashtable.Add("sSelect", strSelect);
            hashtable.Add("sFrom", strFrom);
            hashtable.Add("swhere", strWhere);
            hashtable.Add("sGroup", strGroup);
            hashtable.Add("SOrder", strStatItem);
            hashtable.Add("hospitalID", strHospitalID);
            return Stat_OBill.Insert_G_S_Stat_User(hashtable);

        }


        //更新G_S_Stat_User信息
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strStatItem, string strGroup, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            Hashtable hashtable = new Hashtable();

            hashtable.Add("sTitle", strSTitle);
            hashtable.Add("sSelect", strSelect);
            hashtable.Add("sWhere", strWhere);
            hashtable.Add("sgroup", strGroup);
            hashtable.Add("Sorder", strStatItem);

            // The four key values become quoted equality conditions with single quotes doubled; a
            // department key O'Neil is written as O''Neil.
            string[] fromWhere = new string[] { "subSysId='" + EscapeSqlValue(strSubSysID) + "'", "sStatID='" + EscapeSqlValue(strSStatID) + "'", "sItemID='" + EscapeSqlValue(strSItemID) + "'", "hospitalID='" + EscapeSqlValue(strHospitalID) + "'" };

            return Stat_OBill.Update_G_S_Stat_User(hashtable, fromWhere);
        }

        //转义SQL字符串中的单引号
        private static string EscapeSqlValue(string value)
        {
            // Null passes through, and concatenated into a condition it gives an empty literal
            // such as sItemID=''.
            return value == null ? null : value.Replace("'", "''");
        }


        //获取G_S_Stat_User表
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // Returns null rather than an empty table on a hospital mismatch; the hospital ID goes
            // first in the Stat_OBill call.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return null;
            return Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);
        }

        #endregion
        #endregion
    }
}

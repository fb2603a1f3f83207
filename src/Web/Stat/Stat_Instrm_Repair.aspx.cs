/*
 * Builds the condition form for the equipment repair statistic and serves AJAX calls that read and
 * maintain saved statistic definitions in the G_S_Stat_User table. Page_Load checks the login and
 * stores the session hospital ID in a field. On the first request only, it runs BindData to set
 * the date range and the hidden keys (subsystem "INSTRM", statistic "设备维修"). BindData also fills
 * the data-bound dropdowns, each topped with a "请选择" placeholder. The delete and update methods
 * replace the caller's hospital ID with the session value, while insert and get check the supplied
 * ID with IsSessionHospital.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;

namespace Web.Stat
{
    public partial class Stat_Instrm_Repair : System.Web.UI.Page
    {
        #region 全局变量
        // 全局变量 
        string strHospitalID = "";
        #endregion
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");  //判断登录状态

            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Instrm_Repair));//注册Ajax
            strHospitalID = Session["HospitalID"].ToString();

            // Called on every request, postbacks included, unlike the bindings in BindData.
            TitleTool1.Add("设备维修统计", "");
            if (!IsPostBack)
            {
                // Runs only on the first request, so postbacks do not rebind the lists or reset
                // the dates.
                BindData();
            }

        }

        #region 绑定下拉框数据源
        /// <summary>
        ///  绑定下拉框数据源
        /// </summary>
        public void BindData()
        {
            DateTime date1;
            //开始日期为当月1日
            var date = DateTime.Now;
            // Built from a single DateTime.Now read, so year and month come from the same moment;
            // on the 17th the range starts at the 1st, 00:00:00.
            date1 = new DateTime(date.Year, date.Month, 1);
            TB_StartDate.Text = date1.ToString("yyyy-MM-dd HH:mm:ss");
            //结束日期为当前日期
            TB_StopDate.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            //隐藏域
            Hidden_HospitalID.Value = strHospitalID;
            // Copies the session department ID into a hidden field for the page.
            Hidden_CurrentDeptID.Value = Session["deptId"].ToString();//当前科室登录ID
            Hidden_SubSysId.Value = "INSTRM";
            Hidden_SStatID.Value = "设备维修";

            //绑定统计项
            DDL_SItemID.DataSource = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("INSTRM", "设备维修", strHospitalID);
            DDL_SItemID.DataTextField = "SItemID";
            DDL_SItemID.DataValueField = "SItemID";
            // DataBind replaces the list's items, so the placeholder has to be inserted after it
            // or it would be dropped.
            DDL_SItemID.DataBind();
            InsertDDL(DDL_SItemID, "请选择");

            //设备厂家
            ddl_Manuf.DataSource = BLL.Stat.Stat_Instrm.Get_Instrm_Manufacturer(strHospitalID, 1);
            ddl_Manuf.DataTextField = "ManufacturerName";
            ddl_Manuf.DataValueField = "ManufacturerID";
            ddl_Manuf.DataBind();
            InsertDDL(ddl_Manuf, "请选择");

            //供应商
            DDL_Conditions_Manufacturer.DataSource = BLL.Stat.Stat_Instrm.Get_Instrm_Manufacturer(strHospitalID, 2);
            DDL_Conditions_Manufacturer.DataTextField = "ManufacturerName";
            DDL_Conditions_Manufacturer.DataValueField = "ManufacturerID";
            DDL_Conditions_Manufacturer.DataBind();
            InsertDDL(DDL_Conditions_Manufacturer, "请选择");

            //本账本维修商
            ddl_MaintainFlag.DataSource = BLL.Stat.Stat_Instrm.Get_Maintain_Manufacturer(strHospitalID);
            ddl_MaintainFlag.DataTextField = "ManufacturerName";
            ddl_MaintainFlag.DataValueField = "ManufacturerID";
            ddl_MaintainFlag.DataBind();
            InsertDDL(ddl_MaintainFlag, "请选择");

            //设备分类
            ddl_instrmClass.DataSource = BLL.Stat.Stat_Instrm.Get_InstrmClass();
            ddl_instrmClass.DataTextField = "ClassName";
            ddl_instrmClass.DataValueField = "ClassCode";
            ddl_instrmClass.DataBind();
            InsertDDL(ddl_instrmClass, "请选择");

            //绑定统计分类
            ddl_statClass.DataSource = BLL.Stat.Stat_Instrm.Get_StatClass(strHospitalID);
            ddl_statClass.DataTextField = "StatClass";
            ddl_statClass.DataValueField = "StatClass";
            ddl_statClass.DataBind();
            InsertDDL(ddl_statClass, "请选择");
        }

        /// <summary>
        /// 给下拉框第一项插入“请选择”
        /// </summary>
        /// <param name="ddl"></param>
        /// <param name="text"></param>
        protected void InsertDDL(DropDownList ddl, String text)
        {
            // Index 0 puts the placeholder ahead of all bound items and gives it the value "-1".
            ddl.Items.Insert(0, new ListItem(text, "-1"));
        }


        #endregion

        #region 自定义统计方法
        #region 设置表 G_S_Stat_User
        //【Define_Stat.aspx】
        // 从设置表 G_S_Stat_User 删除一条记录
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // The supplied hospital ID is overwritten with the session value, so the delete
            // targets the logged-in hospital; an empty or missing session value returns false.
            strHospitalID = Convert.ToString(HttpContext.Current.Session["HospitalID"]);
            if (string.IsNullOrEmpty(strHospitalID)) return false;
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, strHospitalID);
        }

        //【Define_Stat.aspx】
        // 从设置表 G_S_Stat_User 插入一条记录   
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strGroup, string strStatItem, string strHospitalID)
        {
            // Unlike delete and update, this method keeps the caller's hospital ID and checks it
            // against the session.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            strSelect = "";
            // The keys name the columns written by the BLL insert, whose return value is passed
            // straight back.
            Hashtable nstrKeyValues = new Hashtable();
            nstrKeyValues.Add("subSysId", strSubSysID);
            nstrKeyValues.Add("sStatID", strSStatID);
            nstrKeyValues.Add("sItemID", strSItemID);
            nstrKeyValues.Add("sTitle", strSTitle);
            nstrKeyValues.Add("swhere", strWhere);
            nstrKeyValues.Add("sGroup", strGroup);
            nstrKeyValues.Add("SOrder", strStatItem);
            nstrKeyValues.Add("hospitalID", strHospitalID);

            return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(nstrKeyValues);
        }

        //【Define_Stat.aspx】
        // 从设置表 G_S_Stat_User 更新一条记录   
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strStatItem, string strGroup, string strHospitalID)
        {
            // As in Delete_G_S_Stat_User, the session hospital ID replaces the argument, and an
            // empty value stops the update.
            strHospitalID = Convert.ToString(HttpContext.Current.Session["HospitalID"]);
            if (string.IsNullOrEmpty(strHospitalID)) return false;
            Hashtable nstrKeyValues = new Hashtable();
            nstrKeyValues.Add("sTitle", strSTitle);
            nstrKeyValues.Add("sSelect", strSelect);
            nstrKeyValues.Add("sWhere", strWhere);
            nstrKeyValues.Add("sgroup", strGroup);
            nstrKeyValues.Add("Sorder", strStatItem);

            // Every key value is passed through SqlQuote before it is placed in a quoted SQL
            // fragment; a'b becomes sStatID='a''b'.
            string[] nstrIdentifyConditions = { "subSysId='" + SqlQuote(strSubSysID) + "'", "sStatID='" + SqlQuote(strSStatID) + "'", "sItemID='" + SqlQuote(strSItemID) + "'", "hospitalID='" + SqlQuote(strHospitalID) + "'" };
            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(nstrKeyValues, nstrIdentifyConditions);
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlQuote(string value)
        {
            // Doubling single quotes keeps each value inside its quoted literal; null turns into
            // an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

        //【Choose_Stat.aspx】
        // 从设置表 G_S_Stat_User 得到一条记录   
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // Returns null on a failed check; the BLL call takes the hospital ID as its first
            // argument.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return null;
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);
        }
        #endregion
        #endregion
    }
}

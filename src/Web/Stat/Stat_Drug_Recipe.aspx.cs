/*
 * Builds the filter form for a drug prescription dispensing statistics page and exposes AjaxPro
 * methods that read and write saved report definitions. Page_Load checks the session, reads
 * ConfigFlag and SItemID from the query string and registers the page for AjaxPro on every
 * request. Only on the first load does it fill the dropdowns and the default date range, and set
 * Hidden_Acount when getAccess returns rows. BindData writes the literal keys "Drug" and the stat
 * name into hidden fields, which the client can pass back to the Ajax methods. Each Ajax method
 * first checks the hospital ID against the session and returns false or null without calling the
 * BLL if it does not match.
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

namespace Web.Stat
{
    public partial class Stat_Drug_Recipe : System.Web.UI.Page
    {
        public string ConfigFlag = "1";
        public string SItemID = "";
     
 
        #region 页面加载
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");
            HidConfigFlag.Value = "1";
            // When the query string has no ConfigFlag, this sets the public field to null,
            // replacing its "1" initializer, while the hidden field keeps the "1" set just above.
            ConfigFlag = Request.QueryString["ConfigFlag"];
            if (ConfigFlag != null)
            {
                HidConfigFlag.Value = ConfigFlag.ToString();
            }
            if (Request.QueryString["SItemID"] != null)
            {
                SItemID = Request.QueryString["SItemID"].ToString();
            }
            // This runs on postbacks too, so client script can call the AjaxMethod members after
            // any request.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Drug_Recipe));
            TitleTool1.Add("药品处方发药统计", "");
            if (!IsPostBack)
            {
                BindData();
                BindEssentialFlag();
                string accountID = "";
                if (Session["AccountID"] != null)
                {
                    accountID = HttpContext.Current.Session["AccountID"].ToString().Trim();
                }
                // This needs HospitalID in the session; Hidden_Acount stays unchanged unless
                // getAccess returns at least one row.
                DataTable dt = BLL.Stat.Stat_OBill.getAccess(accountID, Session["HospitalID"].ToString());
                if (dt.Rows.Count > 0)
                {
                    Hidden_Acount.Value = "1";
                }
            }
        }

        public void BindEssentialFlag()
        {
            DataTable data = BLL.Drug.Drug_System.Get_EssentialFlag();
            DDL_Essentialflag.DataSource = data;
            DDL_Essentialflag.DataTextField = "text";
            DDL_Essentialflag.DataValueField = "value";
            DDL_Essentialflag.DataBind();
            // The placeholder is inserted after DataBind so that it ends up first; its value is
            // "", unlike the "-1" that InsertDDL uses.
            DDL_Essentialflag.Items.Insert(0, new ListItem("请选择", ""));
        }
        #endregion

        #region 控件初始化
        /// <summary>
        /// 收费类别、药品类别、药理分类、毒性分类
        /// </summary>
        protected void BindData()
        {
            string hospitalID = Session["HospitalID"].ToString() ;
            string Flag = "";
            //出库科室
            if (Request.QueryString["Flag"] != null)
            {
                Flag = Request.QueryString["Flag"].ToString();
                BLL.Admin.UserPower up = new BLL.Admin.UserPower();
                string accountID = "";
                if (Session["AccountID"] != null)
                {
                    accountID = HttpContext.Current.Session["AccountID"].ToString().Trim();
                }
                // The rights string is searched for an entry wrapped in commas, so only a whole
                // comma-delimited entry matches, not part of a longer one.
                string rights = up.getSysRights(accountID, Flag, hospitalID);
                if (rights.IndexOf(",科室统计,") >= 0)
                {
                    // With that right, every department from Get_StockDept_Recipe is listed;
                    // without it, only the user's own session department is offered.
                    DataTable dt = BLL.Stat.Stat_Drug.Get_StockDept_Recipe(hospitalID);
                    DDL_StockDept.DataSource = dt;
                    DDL_StockDept.DataTextField = "stockdeptName";
                    DDL_StockDept.DataValueField = "stockdept";
                    DDL_StockDept.DataBind();
                }
                else
                {
                    DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(Session["DeptName"].ToString(), Session["DeptID"].ToString()));
                }
            }
            else
            {
                // Without a Flag query value no rights check is made, and every returned row is
                // appended in order, using deptname as the text and deptid as the value.
                DataTable dt = BLL.Stat.Stat_Drug.Get_StockDept(hospitalID);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(dt.Rows[i]["deptname"].ToString(), dt.Rows[i]["deptid"].ToString()));
                    }
                }
            }
            // This is inserted after both branches fill the list, so the empty-valued placeholder
            // is always at index 0.
            DDL_StockDept.Items.Insert(0, new ListItem("请选择", ""));

            DateTime dtnow = DateTime.Now;
            // The default range runs from midnight on the 1st of the current month to the end of
            // today; at 10:30 on the 15th, it gives the 1st at 00:00:00 and the 15th at 23:59:59.
            DateTime dtStart = new DateTime(dtnow.Year, dtnow.Month, 1);
            Txt_StartDate.Text = dtStart.ToString("yyyy-MM-dd HH:mm:ss");
            Txt_StopDate.Text = dtnow.ToString("yyyy-MM-dd 23:59:59");

            Hidden_HospitalID.Value = hospitalID;
            Hidden_SubSysId.Value = "Drug";
            Hidden_SStatID.Value = "药品处方发药";
            // The same "Drug" and stat-name literals stored in the hidden fields above are used
            // here, so the saved item IDs listed match the keys the Ajax methods later receive.
            DDL_SItemID.DataSource = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User("Drug", "药品处方发药", hospitalID);
            DDL_SItemID.DataTextField = "SItemID";
            DDL_SItemID.DataValueField = "SItemID";
            DDL_SItemID.DataBind();
            InsertDDL(DDL_SItemID, "请选择");
            DDL_FeeType.DataSource = BLL.Stat.Stat_OBill.Get_G_S_FeeType(hospitalID);
            DDL_FeeType.DataTextField = "FeeType";
            DDL_FeeType.DataValueField = "FeeType";
            DDL_FeeType.DataBind();
            InsertDDL(DDL_FeeType, "请选择");
            DDL_DrugClass.DataSource = BLL.Stat.Stat_Drug.Get_DrugClass();
            DDL_DrugClass.DataTextField = "className";
            DDL_DrugClass.DataValueField = "classCode";
            DDL_DrugClass.DataBind();
            InsertDDL(DDL_DrugClass, "请选择");
            DDL_Pharmacology_Class.DataSource = BLL.Stat.Stat_Drug.Get_Pharmacology(hospitalID);
            DDL_Pharmacology_Class.DataTextField = "ClassName";
            DDL_Pharmacology_Class.DataValueField = "ClassCode";
            DDL_Pharmacology_Class.DataBind();
            InsertDDL(DDL_Pharmacology_Class, "请选择");
            DDL_Drug_Toxin.DataSource = BLL.Stat.Stat_Drug.Get_DrugToxin(hospitalID);
            DDL_Drug_Toxin.DataTextField = "toxinName";
            DDL_Drug_Toxin.DataValueField = "toxincode";
            DDL_Drug_Toxin.DataBind();
            InsertDDL(DDL_Drug_Toxin, "请选择");
        }

        protected void InsertDDL(DropDownList ddl, string text)
        {
            // The placeholder value "-1" lets a caller tell "nothing chosen" apart from a real
            // code on these lists.
            ddl.Items.Insert(0, new ListItem(text, "-1"));
        }

        /// <summary>
        /// 更新、保存、删除自定义报表
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect,
            string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            Hashtable ht = new Hashtable();
            ht.Add("subSysId", subSysId);
            ht.Add("sStatID", sStatID);
            ht.Add("sItemID", sItemID);
            ht.Add("sTitle", sTitle);
            ht.Add("swhere", swhere);
            ht.Add("sGroup", sGroup);
            // stat_Item is stored under the SOrder key.
            ht.Add("SOrder", stat_Item);
            ht.Add("hospitalID", hospitalID);
            return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(ht);
        }

        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string sTitle, string sSelect,
            string swhere, string sGroup, string stat_Item, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            Hashtable ht = new Hashtable();
            // Only the title, filter, grouping and order columns are set; the four identifying
            // values go into the WHERE conditions below instead.
            ht.Add("sTitle", sTitle);
            ht.Add("sWhere", swhere);
            ht.Add("sgroup", sGroup);
            ht.Add("Sorder", stat_Item);

            // Each key value is quoted, with embedded single quotes doubled by EscapeSql, before
            // being joined into a condition.
            string[] sWhereArr = {"subSysId='" + EscapeSql(subSysId) + "'" ,"sStatID='" + EscapeSql(sStatID) + "'","sItemID='" + EscapeSql(sItemID) + "'","hospitalID='" + EscapeSql(hospitalID) + "'"};
            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(ht, sWhereArr);
        }

        private static string EscapeSql(string value)
        {
            // Doubles every single quote, so a'b becomes a''b; a null input is returned as null
            // rather than an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return null;
            // The BLL call takes hospitalID first, unlike this method's parameter order.
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(hospitalID,subSysId,sStatID,sItemID);
        }

        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string subSysId, string sStatID, string sItemID, string hospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(hospitalID)) return false;
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(subSysId, sStatID, sItemID,hospitalID);
        }

        #endregion
    }
}

/*
 * Runs the inpatient consultation statistics query page. On first load it fills the date range and
 * the filter drop-downs (saved stat items, doctors, titles, fee types) and puts the hospital,
 * subsystem and statistic IDs in hidden fields. The class is registered with AjaxPro, so page
 * script can call its four Ajax methods, which read, add, change and delete saved statistic
 * definitions through BLL.Stat.Stat_OBill. Each of these methods first checks that the hospital ID
 * it receives matches the session's hospital, and returns false or null if it does not.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using AjaxPro;
using BLL.Stat;
using HisControl;

namespace Web.Stat
{
    public class Stat_IDoct_Consultation : System.Web.UI.Page
    {
        protected HiddenField HidConfigFlag;
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected Web.UserCtrl.TitleTool TitleTool1;
        protected DropDownList DDL_SItemID;
        protected TextBox TB_STitle;
        protected RadioButton RB_Conditions_C_FeeDate;
        protected RadioButton RB_Conditions_VisitDate;
        protected TextBox TB_StartDate;
        protected TextBox TB_StopDate;
        protected DropDownList DDL_SDoctor;
        protected DropDownList DDL_Conditions_Title;
        protected DropDownList DDL_Conditions_FeeType;
        protected DropDownList DDL_Conditions_Sex;
        protected TextBox TB_Conditions_SmallAge;
        protected TextBox TB_Conditions_BigAge;
        protected TextBox TB_Conditions_ConsultationDoctor;
        protected HiddenField H_ConsultationDoctorID;
        protected AjaxControlToolkit.AutoCompleteExtender ACT_ConsultationDoctor;
        protected TextBox TB_Conditions_ConsultationDept;
        protected HiddenField H_ConsultationDeptID;
        protected AjaxControlToolkit.AutoCompleteExtender ACT_ConsultationDept;
        protected TextBox TXT_Item_Age1;
        protected TextBox TXT_Item_Age2;
        protected TextBox TXT_Item_Age3;
        protected TextBox TXT_Item_Age4;
        protected TextBox TXT_Group_Age1;
        protected TextBox TXT_Group_Age2;
        protected TextBox TXT_Group_Age3;
        protected TextBox TXT_Group_Age4;
        protected TextBox TB_SItemID;
        protected HiddenField Hidden_HospitalID;
        protected HiddenField Hidden_SubSysId;
        protected HiddenField Hidden_SStatID;

        public string ConfigFlag = "1";
        public string SItemID = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            

            HisControl.HisLogin.ChkSession("");

            HidConfigFlag.Value = "1";  ///默认进入系统后一直存储过程执行统计,为0时,不存储过程执行统计
            // When the ConfigFlag key is absent, this field becomes null and HidConfigFlag keeps
            // its default "1".
            ConfigFlag = Request.QueryString["ConfigFlag"];
            if (ConfigFlag != null)
            {
                HidConfigFlag.Value = ConfigFlag.ToString();
            }

            if (Request.QueryString["SItemID"] != null)
            {
                SItemID = Request.QueryString["SItemID"].ToString();
            }

            // Registration runs on every request, postbacks included, so the AjaxMethod members
            // below stay callable from page script.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_IDoct_Consultation));
            String HospitalID = "";
            HospitalID = Session["HospitalID"].ToString();
            if (!IsPostBack)
            {
                this.TitleTool1.Add("住院会诊统计", "");
                //默认统计月一号到今天
                DateTime startdate;
                // The default range runs from midnight on the first of the current month to the
                // current moment. For example, a load at 14:05 on the 17th gives the 1st 00:00:00
                // to the 17th 14:05.
                startdate = new DateTime(DateTime.Now.Year, System.DateTime.Now.Month, 1);
                this.TB_StartDate.Text = startdate.ToString("yyyy-MM-dd HH:mm:ss");
                this.TB_StopDate.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                Hidden_HospitalID.Value = HospitalID;
                Hidden_SubSysId.Value = "iDOCT";
                Hidden_SStatID.Value = "住院会诊";
                // Drop-downs are filled only on the first request; later postbacks rely on view
                // state to keep their items.
                BindSItemID(Hidden_SubSysId.Value, Hidden_SStatID.Value, HospitalID);

                BindDoctor(HospitalID);
                BindG_S_Title();
                BindG_S_FeeType(HospitalID);

            }
        }
        private void BindDoctor(String strHospitalID)
        {
            //权限标识
            BLL.Admin.UserPower up = new BLL.Admin.UserPower();
            String accid = "";
            if (Session["AccountID"] != null)
            {
                accid = Session["AccountID"].ToString().Trim();
            }
            String userPower = up.getSysRights(accid, "iDOCT", strHospitalID); //权限判断
            // The search includes the surrounding commas, so only the whole ",科室统计," entry
            // matches, not a longer right containing the same text. Holders of that right see
            // every doctor of the hospital. Everyone else sees only their own Session
            // WorkerName/WorkerID.
            if (userPower.IndexOf(",科室统计,") >= 0)
            {
                System.Data.DataTable dt = BLL.Stat.Stat_IDoct.Get_Doctor(strHospitalID);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Inserting at Items.Count appends, so these items follow any that the
                        // markup declares. Each shows the name and posts back the workid.
                        DDL_SDoctor.Items.Insert(DDL_SDoctor.Items.Count, new ListItem(dt.Rows[i]["name"].ToString(), dt.Rows[i]["workid"].ToString()));
                    }
                }
            }
            else
            {
                DDL_SDoctor.Items.Insert(DDL_SDoctor.Items.Count, new ListItem(Session["WorkerName"].ToString(), Session["WorkerID"].ToString()));
            }

        }
        private void BindSItemID(String strSubSysId, String strSStatID, String strHospitalID)
        {
            DataTable Datat = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(strSubSysId, strSStatID, strHospitalID);
            if (Datat != null && Datat.Rows.Count > 0)
            {
                for (int i = 0; i < Datat.Rows.Count; i++)
                {
                    // Each saved stat item uses its SItemID as both the shown text and the value.
                    DDL_SItemID.Items.Insert(DDL_SItemID.Items.Count, new ListItem(Datat.Rows[i]["SItemID"].ToString(), Datat.Rows[i]["SItemID"].ToString()));
                }
            }
        }
        /// <summary>
        /// 绑定费用
        /// </summary>
        /// <param name="strHospitalID"></param>
        private void BindG_S_FeeType(String strHospitalID)
        {
            DataSet ds = BLL.Admin.Person.Get_G_B_Fee_Type(strHospitalID);
            if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    DDL_Conditions_FeeType.Items.Insert(DDL_Conditions_FeeType.Items.Count, new ListItem(ds.Tables[0].Rows[i]["FeeType"].ToString(), ds.Tables[0].Rows[i]["FeeType"].ToString()));
                }
            }
        }
        /// <summary>
        /// 绑定职称
        /// </summary>
        protected void BindG_S_Title()
        {
            DataSet ds = BLL.Admin.Person.Get_G_S_Title();
            if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    // Titles show TitleName but post back TitleCode.
                    DDL_Conditions_Title.Items.Insert(DDL_Conditions_Title.Items.Count, new ListItem(ds.Tables[0].Rows[i]["TitleName"].ToString(), ds.Tables[0].Rows[i]["TitleCode"].ToString()));
                }
            }
        }
        /// <summary>
        /// 拼音码
        /// </summary>
        /// <param name="ddlist"></param>
        /// <param name="dt"></param>
        protected void DDLAddAttr(DropDownList ddlist, System.Data.DataTable dt)
        {
            // Item i gets the codes from row i as option attributes. The list must keep the same
            // order as dt and hold at least as many items as dt has rows.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ddlist.Items[i].Attributes.Add("wangCode", dt.Rows[i]["wangCode"].ToString());
                ddlist.Items[i].Attributes.Add("phoneticCode", dt.Rows[i]["phoneticCode"].ToString());
            }
            // Item 0 is then given empty codes, whatever row 0 held.
            ddlist.Items[0].Attributes.Add("wangCode", "");
            ddlist.Items[0].Attributes.Add("phoneticCode", "");
        }
        /// <summary>
        /// 删统计项
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(String strSubSysId, String strStatID, String strItemID, String strHospitalID)
        {
            // Refuses the delete when strHospitalID is not the session's hospital, so a caller can
            // change only its own hospital's items.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID))
            {
                return false;
            }
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, strHospitalID);
        }
        /// <summary>
        /// 增加统计项
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(String strSubSysID, String strSStatID, String strSItemID, String strSTitle, String strSelect, String strWhere, String strGroup, String strStatItem, String strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            // Appends a fixed list of aggregate columns, each alias written between | marks. Only
            // a space joins them to the caller's text, so a non-empty strSelect must end with its
            // own comma, e.g. "DeptName," gives "DeptName, count(*) |结账次数|, ...".
            strSelect = strSelect + " count(*) |结账次数|,sum(InvoiceNum) |发票张数|,sum(RefundNum) |退费发票张数|,\r\n                              sum(RefundFee) |退费金额|,sum(NoInvoiceNum) |未打发票张数|,sum(NoInvoiceCost) |未打票费用|,\r\n                        sum(NoInvoiceFee) |未打票收入|,sum(Cost) |总费用|,sum(Fee) |总收入|,sum(PrnInvoiceNum) |补打发票张数|,\r\n                        sum(PrnInvoiceFee) |补打票收入| ";
            // The source is always oDoct_Consultation. strStatItem is stored under the SOrder key.
            String sFrom = "oDoct_Consultation";
            Hashtable hashtable = new Hashtable();
            hashtable.Add("subSysId", strSubSysID);
            hashtable.Add("sStatID", strSStatID);
            hashtable.Add("sItemID", strSItemID);
            hashtable.Add("sTitle", strSTitle);
            hashtable.Add("sSelect", strSelect);
            hashtable.Add("sFrom", sFrom);
            hashtable.Add("swhere", strWhere);
            hashtable.Add("sGroup", strGroup);
            hashtable.Add("SOrder", strStatItem);
            hashtable.Add("hospitalID", strHospitalID);

            return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(hashtable);
        }
        /// <summary>
        /// 修改统计项
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(String strSubSysID, String strSStatID, String strSItemID, String strSTitle, String strSelect, String strWhere, String strStatItem, String strGroup, String strHospitalID)
        {
            // Update takes strStatItem before strGroup, the reverse of Insert, so client calls
            // must follow each signature. strSelect is stored as given, without the aggregate list
            // that Insert appends.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            Hashtable hashtable = new Hashtable();
            hashtable.Add("sTitle", strSTitle);
            hashtable.Add("sSelect", strSelect);
            hashtable.Add("sWhere", strWhere);
            hashtable.Add("sgroup", strGroup);
            hashtable.Add("Sorder", strStatItem);

            // The key conditions are built as column='value' text, with quotes doubled by
            // EscapeSqlValue. Together they select the row by subsystem, statistic, item and
            // hospital.
            String[] keyValue = { "subSysId='" + EscapeSqlValue(strSubSysID) + "'", "sStatID='" + EscapeSqlValue(strSStatID) + "'",
                                    "sItemID='" + EscapeSqlValue(strSItemID) + "'","hospitalID='" + EscapeSqlValue(strHospitalID) + "'"};

            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(hashtable, keyValue);
        }
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static String EscapeSqlValue(String value)
        {
            // Doubles every single quote so the value stays inside its quoted SQL literal, e.g.
            // a'b becomes a''b. A null value becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }
        /// <summary>
        /// 读取统计项
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(String strSubSysId, String strStatID, String strItemID, String strHospitalID)
        {
            // On a hospital mismatch this returns null rather than an empty table, so callers must
            // handle a missing result. The business call takes the hospital ID first, unlike this
            // method's parameter order.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return null;
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID); ;
        }
    }
}

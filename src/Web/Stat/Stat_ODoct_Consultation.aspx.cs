/*
 * Code-behind for an outpatient consultation statistics page. On first load it sets the hospital
 * ID, the title, a current-month date range and the hidden context fields. It then fills the
 * statistic-item, title and fee-type drop-downs from business-layer queries. Its AjaxPro methods
 * let client script save, update, read and delete a stored statistic definition keyed by
 * subsystem, statistic ID, item ID and hospital. Insert, update and read first run the session
 * hospital check on the hospital ID passed in, while delete replaces that ID with the session's
 * own hospital ID.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BLL.Stat;
using System.Collections;
using BLL;

namespace Web.Stat
{
    /// <summary>
    /// 门诊会诊统计
    /// </summary>
    public partial class Stat_ODoct_Consultation : System.Web.UI.Page
    {
        /// <summary>
        /// Overwritten in Page_Load with the ConfigFlag query value, which leaves it null when the
        /// key is absent.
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
                // Only a supplied query value replaces the hidden default "1"; for example,
                // ?ConfigFlag=0 leaves "0" for client script.
                HidConfigFlag.Value = this.ConfigFlag.ToString();
            }
            //统计项名称
            if (Request.QueryString["SItemID"] != null)
            {
                this.SItemID = Request.QueryString["SItemID"].ToString();
            }
            // Registered on every request, postbacks included, so the AjaxMethod proxies below are
            // always emitted.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_ODoct_Consultation));
            string hospitalID = "";
            // Read outside the postback check, so every request needs HospitalID in the session; a
            // missing entry makes ToString throw.
            hospitalID = Session["HospitalID"].ToString();
            if (!IsPostBack)
            {
                this.TB_HospitalID.Text = hospitalID;
                TitleTool1.Add("门诊会诊统计", "");//添加标题

                //计算本月开始时间
                System.DateTime newTime;
                System.DateTime dtNow = System.DateTime.Now;
                // Start is midnight on the first day of the current month and stop is 23:59:59
                // today. On day 9 the range is the 1st 00:00:00 to the 9th 23:59:59.
                newTime = new System.DateTime(dtNow.Year, DateTime.Now.Month, 1);
                TB_StartDate.Text = newTime.ToString("yyyy-MM-dd HH:mm:ss");
                TB_StopDate.Text = DateTime.Now.ToString("yyyy-MM-dd 23:59:59");

                Hidden_HospitalID.Value = hospitalID;
                Hidden_SubSysId.Value = "oDOCT";
                Hidden_SStatID.Value = "门诊会诊";

                //绑定统计名称项
                this.BindSItemID(Hidden_SubSysId.Value, Hidden_SStatID.Value, hospitalID);
                //绑定职务类别
                this.BindG_S_Title();
                //绑定费别
                this.BindG_S_FeeType(hospitalID);
            }
        }

        /// <summary>
        /// 绑定统计项名称
        /// </summary>
        private void BindSItemID(string strSubSysId, string strSStatID, string strHospitalID)
        {
            DataTable dt = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(strSubSysId, strSStatID, strHospitalID);
            // A null or empty table leaves the list as the markup declared it. Otherwise each
            // row's SItemID becomes both the text and the value of an item.
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Inserting at Items.Count appends, which keeps the rows in table order after
                    // any items declared in the markup.
                    this.DDL_SItemID.Items.Insert(this.DDL_SItemID.Items.Count, new ListItem(dt.Rows[i]["SItemID"].ToString(), dt.Rows[i]["SItemID"].ToString()));
                }
            }
        }
        /// <summary>
        /// 绑定费别
        /// </summary>
        private void BindG_S_FeeType(string strHospitalID)
        {
            DataSet ds = BLL.Admin.Person.Get_G_B_Fee_Type(strHospitalID);
            // Only the first table of the set is used, and FeeType serves as both the text and the
            // value.
            if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    this.DDL_Conditions_FeeType.Items.Insert(this.DDL_Conditions_FeeType.Items.Count, new ListItem(ds.Tables[0].Rows[i]["FeeType"].ToString(), ds.Tables[0].Rows[i]["FeeType"].ToString()));
                }
            }
        }
        /// <summary>
        /// 绑定职务类别
        /// </summary>
        protected void BindG_S_Title()
        {
            DataSet ds = BLL.Admin.Person.Get_G_S_Title();
            if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    // The item shows TitleName while its selected value is TitleCode.
                    this.DDL_Conditions_Title.Items.Insert(DDL_Conditions_Title.Items.Count, new ListItem(ds.Tables[0].Rows[i]["TitleName"].ToString(), ds.Tables[0].Rows[i]["TitleCode"].ToString()));
                }
            }
        }
        /// <summary>
        /// 为下拉列表添加attr
        /// </summary>
        /// <param name="ddlist"></param>
        /// <param name="dt"></param>
        protected void DDLAddAttr(DropDownList ddlist, DataTable dt)
        {
            // Item i gets the wangCode and phoneticCode of row i. The list must therefore have at
            // least as many items as the table has rows, matched by position.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ddlist.Items[i].Attributes.Add("wangCode", dt.Rows[i]["wangCode"].ToString());
                ddlist.Items[i].Attributes.Add("phoneticCode", dt.Rows[i]["phoneticCode"].ToString());
            }
            // Clears item 0's attributes afterwards, overwriting whatever row 0 set. An empty list
            // makes this index throw.
            ddlist.Items[0].Attributes.Add("wangCode", "");
            ddlist.Items[0].Attributes.Add("phoneticCode", "");
        }

        /// <summary>
        /// 删除条件列表SQL语句
        /// </summary>
        /// <param name="strSubSysId"></param>
        /// <param name="strStatID"></param>
        /// <param name="strItemID"></param>
        /// <param name="strHospitalID"></param>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // The client-supplied hospital ID is discarded in favor of the session's. A null
            // session value returns false without deleting.
            strHospitalID = HisControl.HisLogin.SessionHospitalID();
            if (strHospitalID == null)
            {
                return false;
            }
            return Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, strHospitalID);
        }
        /// <summary>
        /// 插入条件列表SQL语句
        /// </summary>
        /// <param name="strSubSysID"></param>
        /// <param name="strSStatID"></param>
        /// <param name="strSItemID"></param>
        /// <param name="strSTitle"></param>
        /// <param name="strSelect"></param>
        /// <param name="strWhere"></param>
        /// <param name="strGroup"></param>
        /// <param name="strStatItem"></param>
        /// <param name="strHospitalID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strGroup, string strStatItem, string strHospitalID)
        {
            // A failed check returns false before any select text is built.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            //分班列表目前无统计项_里覆盖,请确认统计项再填写排序项及分组项
            strSelect += " count(*) |结账次数|,sum(InvoiceNum) |发票张数|,sum(RefundNum) |退费发票张数|,\r\n"
                       + "                              sum(RefundFee) |退费金额|,sum(NoInvoiceNum) |未打发票张数|,sum(NoInvoiceCost) |未打票费用|,\r\n"
                       + "                        sum(NoInvoiceFee) |未打票收入|,sum(Cost) |总费用|,sum(Fee) |总收入|,sum(PrnInvoiceNum) |补打发票张数|,\r\n"
                       + "                        sum(PrnInvoiceFee) |补打票收入| ";

            // The from part is fixed here, while the select and where parts come from the client.
            string strFrom = "oDoct_Consultation";
            Hashtable ht = new Hashtable();
            ht.Add("subSysId", strSubSysID);
            ht.Add("sStatID", strSStatID);
            ht.Add("sItemID", strSItemID);
            ht.Add("sTitle", strSTitle);
            ht.Add("sSelect", strSelect);
            ht.Add("sFrom", strFrom);
            ht.Add("swhere", strWhere);
            ht.Add("sGroup", strGroup);
            // strStatItem is stored under the order key.
            ht.Add("SOrder", strStatItem);
            ht.Add("hospitalID", strHospitalID);
            return Stat_OBill.Insert_G_S_Stat_User(ht);
        }
        /// <summary>
        /// 更新条件列表SQL语句
        /// </summary>
        /// <param name="strSubSysID"></param>
        /// <param name="strSStatID"></param>
        /// <param name="strSItemID"></param>
        /// <param name="strSTitle"></param>
        /// <param name="strSelect"></param>
        /// <param name="strWhere"></param>
        /// <param name="strStatItem"></param>
        /// <param name="strGroup"></param>
        /// <param name="strHospitalID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect, string strWhere, string strStatItem, string strGroup, string strHospitalID)
        {
            // Unlike Insert_G_S_Stat_User, strStatItem comes before strGroup in the parameter
            // list, so client calls must match this order.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            Hashtable ht = new Hashtable();
            ht.Add("sTitle", strSTitle);
            ht.Add("sSelect", strSelect);
            ht.Add("sWhere", strWhere);
            // These keys differ in case from the insert keys, and a default Hashtable is
            // case-sensitive, so the business layer receives exactly these spellings.
            ht.Add("sgroup", strGroup);
            ht.Add("Sorder", strStatItem);

            // Each value is quote-doubled by SqlText, so an item ID of a'b yields sItemID='a''b'.
            // The four clauses select the records to update.
            string[] strCondition = new string[4] { "subSysId='" + SqlText(strSubSysID) + "'", "sStatID='" + SqlText(strSStatID) + "'", "sItemID='" + SqlText(strSItemID) + "'", "hospitalID='" + SqlText(strHospitalID) + "'" };
            return Stat_OBill.Update_G_S_Stat_User(ht, strCondition);
        }
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // Null maps to an empty string, so a null ID produces a clause such as subSysId=''.
            return value == null ? "" : value.Replace("'", "''");
        }
        /// <summary>
        /// 查询条件列表SQL语句
        /// </summary>
        /// <param name="strSubSysId"></param>
        /// <param name="strStatID"></param>
        /// <param name="strItemID"></param>
        /// <param name="strHospitalID"></param>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // Returns null, not an empty table, when the check fails.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return null;
            return Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);
        }
    }
}

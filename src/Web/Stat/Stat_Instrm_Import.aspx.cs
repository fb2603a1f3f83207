/*
 * Sets up a statistics page. The first load writes the title, a default date range and the hidden
 * context fields, then fills six filter drop-downs by appending rows in the order the tables
 * return them. Which stock departments appear depends on the Flag query string and the user's
 * rights. The hidden fields are set before the binders run, because BindStockDept reads
 * Hidden_HospitalID and BindSItemID is passed the hidden fields' values. The Ajax methods read,
 * add, change and delete saved statistic definitions, and each refuses a hospital ID that
 * IsSessionHospital rejects.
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

namespace Web.Stat
{
    public partial class Stat_Instrm_Import : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registering the type lets client script call the AjaxMethod members below.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Stat_Instrm_Import));
            string hospitalID = "";
            //Check
            HisControl.HisLogin.ChkSession("");
            // Throws if the session holds no HospitalID.
            hospitalID = Session["HospitalID"].ToString();
            // This block runs only on the first request, so a postback keeps the user's dates and
            // selections.
            if (!this.IsPostBack)
            {
                TitleTool1.Add("设备入库统计", "");

                // The default range runs from midnight on day 1 of the current month to now; on
                // the 9th at 08:30:00 the boxes show day 1 00:00:00 and day 9 08:30:00.
                TB_StartDate.Text = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).ToString("yyyy-MM-dd HH:mm:ss");
                TB_StopDate.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                // These must be set before the binders run: BindStockDept reads
                // Hidden_HospitalID.Value, and BindSItemID is passed the next two fields.
                Hidden_HospitalID.Value = hospitalID;
                Hidden_SubSysId.Value = "INSTRM";
                Hidden_SStatID.Value = "设备入库";
                BindStockDept(hospitalID);
                BindSItemID(Hidden_SubSysId.Value, Hidden_SStatID.Value, hospitalID);
                BindImportClass(hospitalID);
                BindManufacturer(hospitalID);
                BindDrugClass();
                BindStoreHouse(hospitalID);
            }
        }

        private void BindStockDept(string strHospitalID)
        {
            // With a Flag in the query string, the list depends on the user's rights for that
            // menu; without one, every stock department is listed.
            string menuFlag = "";
            if (Request.QueryString["Flag"] != null)
            {
                menuFlag = Request.QueryString["Flag"].ToString();
                BLL.Admin.UserPower up = new BLL.Admin.UserPower();
                // Stays empty when AccountID is absent, and both rights lookups then run with an
                // empty user ID.
                string userId = "";
                if (Session["AccountID"] != null)
                {
                    userId = Session["AccountID"].ToString().Trim();
                }
                string deptIDINStockflag = up.getSysRights(userId, menuFlag, strHospitalID);
                // The literal is searched with a comma on each side, so it matches a whole
                // comma-separated entry rather than part of a longer one. Either that entry or a
                // true QueryFlag grants the full department list.
                if (deptIDINStockflag.IndexOf(",科室统计,") >= 0 || BLL.Stat.Stat_Materl.QueryFlag(userId, strHospitalID))
                {
                    DataTable dtStockDept = BLL.Stat.Stat_Instrm.Get_StockDept(Hidden_HospitalID.Value);
                    if (dtStockDept.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtStockDept.Rows.Count; i++)
                        {
                            // Inserting at Items.Count appends, so the departments keep the
                            // table's order.
                            DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(dtStockDept.Rows[i]["deptname"].ToString(), dtStockDept.Rows[i]["deptid"].ToString()));
                        }
                    }
                }
                else
                {
                    // Without either right, the only choice is the user's own department from the
                    // session; this throws if DeptName or DeptID is missing.
                    DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(Session["DeptName"].ToString(), Session["DeptID"].ToString()));
                }
            }
            else
            {
                DataTable dtStockDept = BLL.Stat.Stat_Instrm.Get_StockDept(Hidden_HospitalID.Value);
                // A null or empty table leaves the list unchanged.
                if (dtStockDept != null && dtStockDept.Rows.Count > 0)
                {
                    for (int i = 0; i < dtStockDept.Rows.Count; i++)
                    {
                        DDL_StockDept.Items.Insert(DDL_StockDept.Items.Count, new ListItem(dtStockDept.Rows[i]["deptname"].ToString(), dtStockDept.Rows[i]["deptid"].ToString()));
                    }
                }
            }
        }

        private void BindStoreHouse(string strHospitalID)
        {
            DataTable dtStoreHouse = BLL.Stat.Stat_Instrm.Get_StoreHouse(strHospitalID);
            if (dtStoreHouse != null && dtStoreHouse.Rows.Count > 0)
            {
                for (int i = 0; i < dtStoreHouse.Rows.Count; i++)
                {
                    // The storehouse name is both the text and the value, so the selection carries
                    // the name itself.
                    DDL_Conditions_StoreHouse.Items.Insert(DDL_Conditions_StoreHouse.Items.Count, new ListItem(dtStoreHouse.Rows[i]["StoreHouse"].ToString(), dtStoreHouse.Rows[i]["StoreHouse"].ToString()));
                }
            }
        }

        private void BindDrugClass()
        {
            // Instrument classes fill the DrugFlag list, which shows ClassName and submits
            // ClassCode.
            DataTable dtInstrmClass = BLL.Stat.Stat_Instrm.Get_InstrmClass();
            if (dtInstrmClass != null && dtInstrmClass.Rows.Count > 0)
            {
                for (int i = 0; i < dtInstrmClass.Rows.Count; i++)
                {
                    DDL_Conditions_DrugFlag.Items.Insert(DDL_Conditions_DrugFlag.Items.Count, new ListItem(dtInstrmClass.Rows[i]["ClassName"].ToString(), dtInstrmClass.Rows[i]["ClassCode"].ToString()));
                }
            }
        }

        private void BindManufacturer(string strHospitalID)
        {
            DataTable dtManufacturer = BLL.Stat.Stat_Instrm.Get_Manufacturer(strHospitalID);
            if (dtManufacturer != null && dtManufacturer.Rows.Count > 0)
            {
                for (int i = 0; i < dtManufacturer.Rows.Count; i++)
                {
                    DDL_Conditions_Manufacturer.Items.Insert(DDL_Conditions_Manufacturer.Items.Count, new ListItem(dtManufacturer.Rows[i]["ManufacturerName"].ToString(), dtManufacturer.Rows[i]["ManufacturerID"].ToString()));
                }
            }
        }

        private void BindImportClass(string strHospitalID)
        {
            DataTable dtStatClass = BLL.Stat.Stat_Instrm.Get_ImportClass(strHospitalID);

            if (dtStatClass != null && dtStatClass.Rows.Count > 0)
            {
                for (int i = 0; i < dtStatClass.Rows.Count; i++)
                {
                    DDL_Conditions_ImportClass.Items.Insert(DDL_Conditions_ImportClass.Items.Count, new ListItem(dtStatClass.Rows[i]["ImportClass"].ToString(), dtStatClass.Rows[i]["ImportClass"].ToString()));
                }
            }
        }

        private void BindSItemID(string strSubSysId, string strSStatID, string strHospitalID)
        {
            // Item IDs already saved for this subsystem, statistic and hospital; each serves as
            // both text and value.
            DataTable dtDrugSItemID = BLL.Stat.Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(strSubSysId, strSStatID, strHospitalID);
            if (dtDrugSItemID != null && dtDrugSItemID.Rows.Count > 0)
            {
                for (int i = 0; i < dtDrugSItemID.Rows.Count; i++)
                {
                    DDL_SItemID.Items.Insert(DDL_SItemID.Items.Count, new ListItem(dtDrugSItemID.Rows[i]["SItemID"].ToString(), dtDrugSItemID.Rows[i]["SItemID"].ToString()));
                }
            }
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Delete_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // A hospital ID that does not match the session returns false without calling the
            // business layer.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID))
            {
                return false;
            }
            return BLL.Stat.Stat_OBill.Delete_G_S_Stat_User(strSubSysId, strStatID, strItemID, strHospitalID);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Insert_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect,
                                         string strWhere, string strGroup, string strStatItem, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            strSelect = "";
            Hashtable ht = new Hashtable();
            ht.Add("subSysId", strSubSysID);
            ht.Add("sStatID", strSStatID);
            ht.Add("sItemID", strSItemID);
            ht.Add("sTitle", strSTitle);
            ht.Add("swhere", strWhere);
            ht.Add("sGroup", strGroup);
            ht.Add("SOrder", strStatItem);
            ht.Add("hospitalID", strHospitalID);

            return BLL.Stat.Stat_OBill.Insert_G_S_Stat_User(ht);
        }

        /// <summary>
        /// This method takes strStatItem before strGroup, the reverse of Insert, so the client must
        /// pass arguments in this order.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public bool Update_G_S_Stat_User(string strSubSysID, string strSStatID, string strSItemID, string strSTitle, string strSelect,
                                         string strWhere, string strStatItem, string strGroup, string strHospitalID)
        {
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return false;
            Hashtable ht = new Hashtable();
            ht.Add("sTitle", strSTitle);
            ht.Add("sSelect", strSelect);
            ht.Add("sWhere", strWhere);
            ht.Add("sgroup", strGroup);
            ht.Add("Sorder", strStatItem);

            // Only the four IDs, escaped and quoted, form the conditions that select the row to
            // update; the title and the other fields are the values written.
            string[] key = {  "subSysId='" + EscapeSql(strSubSysID) + "'",
                            "sStatID='" + EscapeSql(strSStatID) + "'",
                            "sItemID='" + EscapeSql(strSItemID) + "'",
                            "hospitalID='" + EscapeSql(strHospitalID) + "'" };
            return BLL.Stat.Stat_OBill.Update_G_S_Stat_User(ht, key);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public DataTable Get_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            // Returns null rather than an empty table when the hospital check fails, so callers
            // must test for null.
            if (!HisControl.HisLogin.IsSessionHospital(strHospitalID)) return null;
            return BLL.Stat.Stat_OBill.Get_G_S_Stat_User(strHospitalID, strSubSysId, strStatID, strItemID);
        }

        private static string EscapeSql(string value)
        {
            // Doubles each single quote, so A'B becomes A''B; null becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}

/*
 * Saves, deletes and reads the statistic definitions for the drug invoice and payment reports, and
 * turns a saved definition into report SQL. Insert reads the definition first and throws if one
 * exists. GetStatUserSQL reads one row, wraps its FROM text and fixed condition, and lets
 * StatSql.SubTotal build the grouped query. That query keeps WhereMark where the page later places
 * its own conditions.
 */
using System;
using System.Data;
using DAL;

namespace BLL.Stat
{
    /// <summary>
    /// 药品采购发票、药品付款统计的统计定义（G_S_Stat_User）。一条定义记：sSelect 汇总列、sFrom 表与连接、sWhere 固定条件、
    /// sGroup 分组列、SOrder 统计项目列（均为 "表达式 |标题|" 的写法，可空）。
    /// </summary>
    public static partial class Stat_ORegist
    {
        /// <summary>统计 SQL 中放页面条件的位置：页面把它换成 " and ..." 条件（不换时为注释）</summary>
        public const string WhereMark = "/*where*/";

        /// <summary>保存统计定义；同名定义已存在时抛出 "提示$详情" 形式的异常</summary>
        public static void Insert_DrugStockInvoice(string strSubSysID, string strStatID, string strItemName, string strTitle, string strSelect, string strFrom,
            string strWhere, string strGroup, string strOrder, string strHospitalID)
        {
            // The existence check uses the same four keys that the insert writes, so a definition
            // is unique per subsystem, statistic, name and hospital.
            if (GetDrugStockInvoice(strSubSysID, strStatID, strItemName, strHospitalID).Rows.Count > 0)
            {
                throw new ApplicationException("统计名称已存在$" + strStatID + ":" + strItemName);
            }
            CBase.ExecuteSql("insert into G_S_Stat_User(subSysId, sStatID, sItemID, sTitle, sSelect, sFrom, sWhere, sGroup, SOrder, hospitalID)"
                + " values(@SubSys, @Stat, @Item, @Title, @Select, @From, @Where, @Group, @Order, @HospitalID)",
                "@SubSys", strSubSysID, "@Stat", strStatID, "@Item", strItemName, "@Title", strTitle, "@Select", strSelect, "@From", strFrom,
                "@Where", strWhere, "@Group", strGroup, "@Order", strOrder, "@HospitalID", strHospitalID);
        }

        /// <summary>删除统计定义（strFrom 不参与查找）</summary>
        public static void StockInvoiceDelete(string strSubSysID, string strStatID, string strFrom, string strItemName, string strHospitalID)
        {
            CBase.ExecuteSql("delete from G_S_Stat_User where subSysId=@SubSys and sStatID=@Stat and sItemID=@Item and hospitalID=@HospitalID",
                "@SubSys", strSubSysID, "@Stat", strStatID, "@Item", strItemName, "@HospitalID", strHospitalID);
        }

        /// <summary>统计定义的整行</summary>
        public static DataTable GetDrugStockInvoice(string strSubSysID, string strStatID, string strItemName, string strHospitalID)
        {
            return CBase.myDataTable("select * from G_S_Stat_User where subSysId=@SubSys and sStatID=@Stat and sItemID=@Item and hospitalID=@HospitalID",
                "@SubSys", strSubSysID, "@Stat", strStatID, "@Item", strItemName, "@HospitalID", strHospitalID);
        }

        /// <summary>
        /// 保存的统计的 SQL（一行：sTitle、SQL）：按分组与统计项目汇总 sSelect，带小计与合计，|标题| 成为带引号的列名。
        /// 条件为 sWhere 加 WhereMark（页面条件的位置）。
        /// </summary>
        public static DataTable GetStatUserSQL(string strStatID, string ItemID, string strHosptialID)
        {
            // The lookup does not filter on subSysId. When several subsystems saved the same
            // statistic and name, only the first returned row is used.
            DataTable row = CBase.myDataTable("select sTitle, sSelect, sFrom, sWhere, sGroup, SOrder from G_S_Stat_User where sStatID=@Stat and sItemID=@Item and hospitalID=@HospitalID",
                "@Stat", strStatID, "@Item", ItemID, "@HospitalID", strHosptialID);
            DataTable dt = new DataTable("UserSQL");
            dt.Columns.Add("sTitle");
            dt.Columns.Add("SQL");
            if (row.Rows.Count > 0)
            {
                DataRow r = row.Rows[0];
                string from = " from " + r["sFrom"] + " where 1=1 " + r["sWhere"] + " " + WhereMark;
                // Convert.ToString turns null group, item and measure columns into empty strings
                // before StatSql.SubTotal. When no definition matches, the table keeps both
                // columns and has no rows.
                dt.Rows.Add(r["sTitle"], StatSql.SubTotal(Convert.ToString(r["sGroup"]), Convert.ToString(r["SOrder"]), Convert.ToString(r["sSelect"]), from));
            }
            return dt;
        }
    }
}

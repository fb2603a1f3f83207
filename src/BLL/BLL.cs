/*
 * Shared lookups and helpers: a DataTable-to-JSON converter and dictionary queries for
 * departments, diagnosis types and payment types. The department and payment queries build their
 * where clause through Where, which wraps each caller condition in parentheses and joins them with
 * and. Each table query is sent through CBase.myDataTable.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web.Script.Serialization;
using DAL;

namespace BLL
{
    /// <summary>公用查询</summary>
    public static class BLL
    {
        /// <summary>表转 JSON：{"表名":[{"列":值,...},...]}</summary>
        public static string DataTable2Json(DataTable dtStat)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            foreach (DataRow dr in dtStat.Rows)
            {
                Dictionary<string, object> row = new Dictionary<string, object>();
                foreach (DataColumn dc in dtStat.Columns)
                {
                    // DBNull is mapped to null so the cell is written as JSON null.
                    row[dc.ColumnName] = dr[dc] == System.DBNull.Value ? null : dr[dc];
                }
                rows.Add(row);
            }
            Dictionary<string, object> json = new Dictionary<string, object>();
            // The table name becomes the single top-level key, and its value is the list of row
            // dictionaries in row order.
            json[dtStat.TableName] = rows;
            return new JavaScriptSerializer().Serialize(json);
        }

        /// <summary>科室：条件各项（给定的 SQL 条件）加括号后以 and 相连</summary>
        public static DataTable GetDeptInfo(ArrayList arrStr)
        {
            return CBase.myDataTable("select DeptID, DeptName from G_B_Dept" + Where(arrStr) + " order by DeptID");
        }

        /// <summary>诊断类型</summary>
        public static DataTable GetDiagnosisType()
        {
            return CBase.myDataTable("select DiagTypeCode, DiagTypeName from G_S_DiagnosisType order by DiagTypeCode");
        }

        /// <summary>付款方式；flag 为付款方式的使用范围（G_B_payment_type.UseFlag）</summary>
        public static DataTable GetPayType(ArrayList lg_al, int flag)
        {
            // Copies the caller's list, so adding the UseFlag condition leaves the caller's list
            // unchanged.
            ArrayList where = new ArrayList(lg_al);
            where.Add("UseFlag=" + flag);
            return CBase.myDataTable("select PaymentType from G_B_payment_type" + Where(where) + " order by PaymentType");
        }

        /// <summary>
        /// Turns a list of SQL condition fragments into a where clause. Each item is turned into
        /// text by string concatenation.
        /// </summary>
        internal static string Where(ArrayList arrStr)
        {
            List<string> parts = new List<string>();
            foreach (object o in arrStr)
            {
                parts.Add("(" + o + ")");
            }
            // An empty list gives "", so the query has no where. For example, "a=1" and "b=2 or
            // c=3" give " where (a=1) and (b=2 or c=3)". The parentheses keep each or inside its
            // own condition.
            return parts.Count == 0 ? "" : " where " + string.Join(" and ", parts.ToArray());
        }
    }
}

/*
 * Builds in memory, with no database query, a fixed two-row text/value table of the essential-drug
 * flag values "1" and "0".
 */
using System.Data;

namespace BLL.Drug
{
    /// <summary>药品系统字典</summary>
    public static class Drug_System
    {
        /// <summary>基本药物标志（text, value）：drug_Info.Essentialflag 的取值</summary>
        public static DataTable Get_EssentialFlag()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("text");
            dt.Columns.Add("value");
            dt.Rows.Add("基本药物", "1");
            dt.Rows.Add("非基本药物", "0");
            return dt;
        }
    }
}

/*
 * Builds the surgery statistics from operation records, operation applications and operation fees,
 * along with the dictionaries that fill their filter lists. Each dictionary returns only values
 * that appear in registrations or applications. The worker and department lists keep only IDs used
 * in a given column of either table. The three public statistics methods each give Master a
 * measure list and a FROM clause. Master maps the page's item and group keys through Columns to
 * select expressions, builds the query with StatSql.SubTotal, returns the result and passes back
 * through strSql a copy of the SQL with the hospital ID written in.
 */
using System.Collections;
using System.Data;
using DAL;

namespace BLL.Stat
{
    /// <summary>
    /// 手术统计：手术申请 Surgry_OperationApply、手术登记 Surgry_Operation（别名 a）、手术收费 Surgry_OperationFee（别名 f）。
    /// 病人 p（Pat_Master_Info），申请科室 d1、手术科室 d2，手术（申请）医生 w1、麻醉医生 w2、手术护士 w3，收费项目 pl（price_list）。
    /// </summary>
    public static partial class Stat_Surgry
    {
        #region 字典

        // 手术登记与手术申请中出现过的某列的取值
        private static string Used(string column)
        {
            // Returns subquery text, not rows. Both halves reuse the caller's @HospitalID
            // parameter, and union removes repeats, so a value used in both tables appears once.
            // The column is pasted into the SQL as text, so it must be a column that exists in
            // both tables.
            return "select " + column + " from Surgry_Operation where HospitalID=@HospitalID"
                + " union select " + column + " from Surgry_OperationApply where HospitalID=@HospitalID";
        }

        /// <summary>
        /// Keeps only workers whose ID appears in the given column of either surgery table. A
        /// worker in G_B_Worker who never held that role is left out.
        /// </summary>
        private static DataTable Workers(string strHospitalID, string column)
        {
            return CBase.myDataTable("select WorkerID as workerID, Name as name from G_B_Worker where HospitalID=@HospitalID"
                + " and WorkerID in (" + Used(column) + ") order by WorkerID", "@HospitalID", strHospitalID);
        }

        /// <summary>手术等级（OperationGrade）</summary>
        public static DataTable GetOperationGrade()
        {
            // Takes no hospital ID, so grades from all hospitals' records are merged into one
            // list. Nulls are dropped and union removes repeats.
            return CBase.myDataTable("select OperationGrade from Surgry_Operation where OperationGrade is not null"
                + " union select OperationGrade from Surgry_OperationApply where OperationGrade is not null order by OperationGrade");
        }

        /// <summary>麻醉方法（Anaesthesiamethod）</summary>
        public static DataTable Get_Anaesthesiamethod()
        {
            // The first select's alias gives the union's result column the name Anaesthesiamethod,
            // and the trailing order by sorts the whole union by that name.
            return CBase.myDataTable("select AnesthesiaMethod as Anaesthesiamethod from Surgry_Operation where AnesthesiaMethod is not null"
                + " union select AnesthesiaMethod from Surgry_OperationApply where AnesthesiaMethod is not null order by Anaesthesiamethod");
        }

        /// <summary>麻醉医生（workerID, name）</summary>
        public static DataTable Get_AnesthesiaDoctor(string strHospitalID)
        {
            return Workers(strHospitalID, "AnesthesiaDoctor");
        }

        /// <summary>手术护士（workerID, name）</summary>
        public static DataTable Get_OperationNurse(string strHospitalID)
        {
            return Workers(strHospitalID, "Nurse");
        }

        /// <summary>血库值班医生（workerID, name）</summary>
        public static DataTable Get_BloodDoctor(string strHospitalID)
        {
            return Workers(strHospitalID, "BloodDoctor");
        }

        /// <summary>手术科室（deptcode, deptname）</summary>
        public static DataTable GetOperationDept(string strHospitalID)
        {
            // Like Workers, but for departments: only departments that appear as OperationDept in
            // a registration or application are listed.
            return CBase.myDataTable("select DeptID as deptcode, DeptName as deptname from G_B_Dept where HospitalID=@HospitalID"
                + " and DeptID in (" + Used("OperationDept") + ") order by DeptID", "@HospitalID", strHospitalID);
        }

        #endregion

        #region 统计

        /// <summary>
        /// Maps an upper-cased item or group key from the page to a select expression, with the
        /// column caption between bars in the same form as the measures. The aliases refer to the
        /// joins in Joins. PRICEITEM uses pl, which only the fee query joins.
        /// </summary>
        private static readonly Hashtable Columns = new Hashtable
        {
            { "ORDERDEPT", "d1.DeptName |申请科室|" },
            { "OPERATIONDEPT", "d2.DeptName |手术科室|" },
            { "DOCTOR", "w1.Name |医生|" },
            { "ANESTHESIADOCTOR", "w2.Name |麻醉医生|" },
            { "NURSE", "w3.Name |手术护士|" },
            { "ANESTHESIAMETHOD", "a.AnesthesiaMethod |麻醉方法|" },
            { "OPERATIONGRADE", "a.OperationGrade |手术等级|" },
            { "OPERATIONNAME", "a.OperationName |手术名称|" },
            { "OPERATIONTYPE", "a.OperationType |手术类型|" },
            { "FEETYPE", "p.FeeType |费别|" },
            { "SEX", "p.Sex |性别|" },
            { "PRICEITEM", "pl.Name |收费项目|" },
        };

        /// <summary>
        /// Left joins keep operations whose patient, department or worker is missing; their name
        /// columns come out null. Each join matches on HospitalID as well as the ID, so the base
        /// table must be aliased a and carry those columns.
        /// </summary>
        private const string Joins = " left join Pat_Master_Info p on p.hospitalID=a.HospitalID and p.PatientID=a.PatientID"
            + " left join G_B_Dept d1 on d1.HospitalID=a.HospitalID and d1.DeptID=a.OrderDept"
            + " left join G_B_Dept d2 on d2.HospitalID=a.HospitalID and d2.DeptID=a.OperationDept"
            + " left join G_B_Worker w1 on w1.HospitalID=a.HospitalID and w1.WorkerID=a.Doctor"
            + " left join G_B_Worker w2 on w2.HospitalID=a.HospitalID and w2.WorkerID=a.AnesthesiaDoctor"
            + " left join G_B_Worker w3 on w3.HospitalID=a.HospitalID and w3.WorkerID=a.Nurse";

        // 统计项目（默认 defaultItem）与分组（no 或未知为不分组）汇总 measures，带小计与合计
        private static DataTable Master(string strHospitalID, string strCon, string strItem, string strGroup, string defaultItem,
            string measures, string from, ref string strSql)
        {
            // Unknown or null item keys fall back to defaultItem. For example, "nurse" is
            // upper-cased to NURSE and gives w3.Name, while "xyz" gives the default's expression.
            string item = (string)Columns[(strItem ?? "").ToUpper()] ?? (string)Columns[defaultItem];
            string group = (string)Columns[(strGroup ?? "").ToUpper()] ?? "";
            // strCon is appended as raw SQL after the hospital filter, so it must be empty or
            // start with a connective such as and. It may use the aliases a, p, d1, d2, w1, w2,
            // w3, and in the fee query also f and pl.
            string sql = StatSql.SubTotal(group, item, measures, from + " where a.HospitalID=@HospitalID " + strCon);
            // The query itself still runs with a parameter; only the text returned through strSql
            // has the hospital ID written in as a quoted literal, so it can be run again later.
            strSql = CBase.Inline(sql, "@HospitalID", strHospitalID);
            return CBase.myDataTable(sql, "@HospitalID", strHospitalID);
        }

        /// <summary>手术统计：手术例数、急诊例数、手术时长（分钟）</summary>
        public static DataTable Get_Surgry_Operation_Master(string hospitalID, string con, string sitem, string group, ref string strSql)
        {
            // Defaults to grouping rows by operation department. Only EmergencyFlag '1' counts as
            // an emergency. Duration is summed as stored, and sum skips rows whose Duration is
            // null.
            return Master(hospitalID, con, sitem, group, "OPERATIONDEPT",
                "count(*) |手术例数|, sum(case when a.EmergencyFlag='1' then 1 else 0 end) |急诊例数|, sum(a.Duration) |手术时长|",
                " from Surgry_Operation a" + Joins, ref strSql);
        }

        /// <summary>手术申请统计：申请例数、急诊例数、取消例数</summary>
        public static DataTable Get_Surgry_OperationApply_Master(string strHospitalID, string strCon, string strItem, string strGroup, ref string strSql)
        {
            // Defaults to the ordering department. Cancelled applications are still included in
            // 申请例数; the cancel column counts them a second time, separately.
            return Master(strHospitalID, strCon, strItem, strGroup, "ORDERDEPT",
                "count(*) |申请例数|, sum(case when a.EmergencyFlag='1' then 1 else 0 end) |急诊例数|, sum(case when a.CancelFlag='1' then 1 else 0 end) |取消例数|",
                " from Surgry_OperationApply a" + Joins, ref strSql);
        }

        /// <summary>手术收费统计：数量、应收费用、实收费用；收费项目名称取记账日有效的价表</summary>
        public static DataTable Get_Surgry_OperationFee_Master(string strHospitalID, string strCon, string strItem, string strGroup, ref string strSql)
        {
            // Fee rows drive the counts. The inner join drops fees that have no matching
            // operation, and each fee takes its operation's patient, departments and staff for
            // grouping. A price entry matches when StartDate ≤ BillDate < StopDate, and a null
            // StopDate means open-ended. Price periods for one class and code must not overlap, or
            // a fee row would be counted once per matching entry.
            return Master(strHospitalID, strCon, strItem, strGroup, "PRICEITEM",
                "sum(f.Amount) |数量|, sum(f.Cost) |应收费用|, sum(f.Fee) |实收费用|",
                " from Surgry_OperationFee f inner join Surgry_Operation a on a.HospitalID=f.HospitalID and a.OperationNo=f.OperationNo" + Joins
                + " left join price_list pl on pl.class=f.PriceClass and pl.code=f.PriceCode and pl.StartDate<=f.BillDate"
                + " and (pl.StopDate is null or pl.StopDate>f.BillDate)", ref strSql);
        }

        #endregion
    }
}

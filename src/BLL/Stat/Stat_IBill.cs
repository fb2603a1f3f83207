/*
 * Builds inpatient admission statistics from Pat_Admission_Info: counts per department or per
 * requesting doctor within a date range, with one column for each value of a chosen category, plus
 * the detail list behind those counts. DateColumn and TypeColumn turn the caller's date and
 * category choices into fixed column expressions, and both public methods use them.
 * Get_asylumPatient builds a FROM clause and a flat name/value parameter list, then hands both to
 * StatSql.PivotColumns and StatSql.SubTotal before running the query. Get_asylumPatientList uses
 * the same date column and category, and filters by the codes the summary shows.
 */
using System.Collections.Generic;
using System.Data;
using DAL;

namespace BLL.Stat
{
    /// <summary>
    /// 住院病人统计（按科室 / 按申请医生）：住院记录 Pat_Admission_Info（a）在入院或出院日期段内按科室或申请住院的医生计人次，
    /// 所选分类（费别、入院途径、入院目的、出院方式）的各值各为一列；及其明细。
    /// </summary>
    public static partial class Stat_IBill
    {
        private static string DateColumn(string Date)
        {
            // The match ignores case, and null or any other text falls back to the admission date.
            // For example "dischargedate" gives a.DischargeDate, while "" or "x" gives
            // a.AdmissionDate.
            return (Date ?? "").ToUpper() == "DISCHARGEDATE" ? "a.DischargeDate" : "a.AdmissionDate";
        }

        /// <summary>分类列与标题：FeeType、AdmissionType、AdmissionAim、DischargeMethod（或 DischargeType）</summary>
        private static string[] TypeColumn(string Type)
        {
            // Returns the column expression and then its title. Null or an unknown key falls back
            // to fee type, and both DischargeMethod and DischargeType map to a.DischargeType.
            switch ((Type ?? "").ToUpper())
            {
                case "ADMISSIONTYPE": return new[] { "a.AdmissionType", "入院途径" };
                case "ADMISSIONAIM": return new[] { "a.AdmissionAim", "入院目的" };
                case "DISCHARGEMETHOD":
                case "DISCHARGETYPE": return new[] { "a.DischargeType", "出院方式" };
                default: return new[] { "a.FeeType", "费别" };
            }
        }

        /// <summary>
        /// 各科室（Flag 0：入院日期时为入院科室，出院日期时为出院科室）或各申请医生（Flag 1）的住院人次：
        /// 名称、代码（页面隐藏，明细以之为条件）、所选分类各值的人次、合计；末行为合计
        /// </summary>
        public static DataTable Get_asylumPatient(string Date, string StartDate, string StopDate, string Type, string Flag, string HospitalID)
        {
            string date = DateColumn(Date);
            string[] type = TypeColumn(Type);
            string item, join;
            // Only the exact string "1" groups by requesting doctor; null or any other value
            // groups by department.
            if (Flag == "1")
            {
                item = "w.Name |申请医生|, a.VisitDoctor |医生代码|";
                join = " left join G_B_Worker w on w.HospitalID=a.hospitalID and w.WorkerID=a.VisitDoctor";
            }
            else
            {
                // The department follows the date column, so a discharge-date range counts by
                // discharge department and otherwise by admission department.
                string dept = date == "a.DischargeDate" ? "a.DischargeDept" : "a.AdmissionDept";
                item = "d.DeptName |科室|, " + dept + " |科室代码|";
                join = " left join G_B_Dept d on d.HospitalID=a.hospitalID and d.DeptID=" + dept;
            }
            string from = " from Pat_Admission_Info a" + join
                + " where a.hospitalID=@HospitalID and " + date + ">=@StartDate and " + date + "<=@StopDate";
            // The list holds names and values in turn. The same list goes to PivotColumns and then
            // to the final query.
            List<object> parms = new List<object> { "@HospitalID", HospitalID, "@StartDate", StartDate, "@StopDate", StopDate };
            // The per-value columns come from the same FROM clause and filters. The count(*) total
            // is appended after them, so it is always the last measure column.
            List<string> measures = StatSql.PivotColumns(type[0], "1", from, parms);
            measures.Add("count(*) |合计|");
            return CBase.myDataTable(StatSql.SubTotal("", item, string.Join(", ", measures.ToArray()), from), parms.ToArray());
        }

        /// <summary>明细：日期段内的住院记录，按申请医生、入院科室、出院科室中给出的各项筛选，带所选分类</summary>
        public static DataTable Get_asylumPatientList(string date, string startdate, string stopdate, string visitdoctor, string admissiondept, string dischargedept, string type, string hospitalid)
        {
            string col = DateColumn(date);
            string[] t = TypeColumn(type);
            string sql = "select a.VisitID as " + StatSql.Quote("住院号") + ", a.PatientID as " + StatSql.Quote("病人ID") + ", p.Name as " + StatSql.Quote("姓名")
                + ", p.Sex as " + StatSql.Quote("性别") + ", a.AdmissionDate as " + StatSql.Quote("入院日期") + ", ad.DeptName as " + StatSql.Quote("入院科室")
                + ", a.DischargeDate as " + StatSql.Quote("出院日期") + ", dd.DeptName as " + StatSql.Quote("出院科室") + ", w.Name as " + StatSql.Quote("申请医生")
                + ", " + t[0] + " as " + StatSql.Quote(t[1])
                + " from Pat_Admission_Info a" + Inpatient.Joins
                + " left join G_B_Worker w on w.HospitalID=a.hospitalID and w.WorkerID=a.VisitDoctor"
                + " where a.hospitalID=@HospitalID and " + col + ">=@StartDate and " + col + "<=@StopDate";
            // Each optional filter is appended only when a value is given. All six parameters are
            // still passed, and unused ones are simply not referenced by the text.
            if (!string.IsNullOrEmpty(visitdoctor)) sql += " and a.VisitDoctor=@VisitDoctor";
            if (!string.IsNullOrEmpty(admissiondept)) sql += " and a.AdmissionDept=@AdmissionDept";
            if (!string.IsNullOrEmpty(dischargedept)) sql += " and a.DischargeDept=@DischargeDept";
            return CBase.myDataTable(sql + " order by " + col + ", a.VisitID", "@HospitalID", hospitalid, "@StartDate", startdate, "@StopDate", stopdate,
                "@VisitDoctor", visitdoctor, "@AdmissionDept", admissiondept, "@DischargeDept", dischargedept);
        }
    }
}

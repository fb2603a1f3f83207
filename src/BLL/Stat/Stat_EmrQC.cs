/*
 * Computes medical-record quality-control statistics from inspection records and their defect
 * rows. Each report picks its row expression from the shared Columns table and builds a FROM over
 * EmrQC_Record with the department, doctor and checker joins. It then passes this to
 * StatSql.SubTotal. Get_EmrQCInfo first queries the distinct check periods and then turns each
 * into parameterised conditional counts.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using DAL;

namespace BLL.Stat
{
    /// <summary>
    /// 病历质控统计：质控记录 EmrQC_Record（别名 r：病历类型、科室、医生、质控类型、等级、检查人、检查日期）、
    /// 缺陷条目 EmrQC_Defect（别名 d）、缺陷分类 EmrQC_ThemeClass（别名 tc）。科室 dp，医生 w，检查人 wc。
    /// </summary>
    public static partial class Stat_EmrQC
    {
        /// <summary>病历类型下的缺陷分类（ThemeClass, ThemeClassName）</summary>
        public static DataTable GetMrThemeClassByMrClass(string MrClass, string HospitalID)
        {
            return CBase.myDataTable("select ThemeClass, ThemeClassName from EmrQC_ThemeClass where HospitalID=@HospitalID and MrClass=@MrClass order by ThemeClass",
                "@HospitalID", HospitalID, "@MrClass", MrClass);
        }

        /// <summary>
        /// The keys are upper case, and callers upper-case the requested code before looking it up.
        /// </summary>
        private static readonly Hashtable Columns = new Hashtable
        {
            { "DEPT", "dp.DeptName |科室|" },
            { "DOCTOR", "w.Name |医生|" },
            { "CHECKER", "wc.Name |检查人|" },
            { "MRCLASS", "r.MrClass |病历类型|" },
            { "THEMECLASS", "tc.ThemeClassName |缺陷分类|" },
            { "DEFECT", "d.DefectName |缺陷项目|" },
        };

        private const string Joins = " left join G_B_Dept dp on dp.HospitalID=r.HospitalID and dp.DeptID=r.DeptID"
            + " left join G_B_Worker w on w.HospitalID=r.HospitalID and w.WorkerID=r.DoctorID"
            + " left join G_B_Worker wc on wc.HospitalID=r.HospitalID and wc.WorkerID=r.Checker";

        /// <summary>病历缺陷：病历数、缺陷数、扣分，带小计与合计；strMrType 为 All（或空）时不限病历类型</summary>
        public static DataTable Get_EmrDefectsInfo(string txt_HospitalID, string txt_Con, string txt_SItem, string txt_Group, string strMrType)
        {
            string item = (string)Columns[(txt_SItem ?? "").ToUpper()] ?? (string)Columns["DEPT"];
            // The Hashtable indexer returns null for a missing key, so an unknown or null group
            // code gives an empty group.
            string group = (string)Columns[(txt_Group ?? "").ToUpper()] ?? "";
            bool all = string.IsNullOrEmpty(strMrType) || strMrType == "All";
            // The inner join counts only records that have defects. The class join also matches
            // MrClass, so a ThemeClass code under another record type is not matched.
            string from = " from EmrQC_Defect d inner join EmrQC_Record r on r.HospitalID=d.HospitalID and r.RecordNo=d.RecordNo" + Joins
                + " left join EmrQC_ThemeClass tc on tc.HospitalID=d.HospitalID and tc.MrClass=r.MrClass and tc.ThemeClass=d.ThemeClass"
                + " where r.HospitalID=@HospitalID " + (all ? "" : "and r.MrClass=@MrType ") + txt_Con;
            // @MrType is bound even when the text does not use it. Example: one record with three
            // defects scoring 2, 1 and 1 gives 1 record, 3 defects and 4 points.
            return CBase.myDataTable(StatSql.SubTotal(group, item, "count(distinct r.RecordNo) |病历数|, count(*) |缺陷数|, sum(d.Score) |扣分|", from),
                "@HospitalID", txt_HospitalID, "@MrType", strMrType);
        }

        /// <summary>
        /// 病历质量：各统计周期（Group：DAY/MONTH/YEAR，按检查日期）内的病历数（小计）及甲、乙、丙级数，末列合计；末行合计。
        /// strDateColumn 为各周期与“合计”，以逗号分隔。
        /// </summary>
        public static DataTable Get_EmrQCInfo(string strHospitalID, string Con, string SItem, string Group, ref string strDateColumn)
        {
            string g = (Group ?? "").ToUpper();
            // Style 120 formats as yyyy-mm-dd hh:mi:ss, so varchar(10) keeps the day, 7 the year
            // and month, and 4 the year. Any Group other than DAY or YEAR means month.
            string period = "convert(varchar(" + (g == "DAY" ? "10" : g == "YEAR" ? "4" : "7") + "), r.CheckDate, 120)";
            string from = " from EmrQC_Record r" + Joins + " where r.HospitalID=@HospitalID " + Con;
            List<object> parms = new List<object> { "@HospitalID", strHospitalID };
            List<string> heads = new List<string>();
            string measures = "";
            // This query is bound with only @HospitalID, so Con must not refer to other
            // parameters.
            foreach (DataRow row in CBase.myDataTable("select distinct " + period + " as p" + from + " order by p", "@HospitalID", strHospitalID).Rows)
            {
                // Each period becomes its own parameter, @P0, @P1 and so on, and adds a subtotal
                // column and counts for grades 甲, 乙 and 丙. A record with any other grade counts
                // only in the subtotal.
                string p = row[0].ToString(), name = "@P" + heads.Count, when = "isnull(sum(case when " + period + "=" + name;
                heads.Add(p);
                parms.Add(name);
                parms.Add(p);
                measures += when + " then 1 else 0 end),0) |" + p + "小计|, ";
                foreach (string grade in new[] { "甲", "乙", "丙" })
                    measures += when + " and r.Grade='" + grade + "' then 1 else 0 end),0) |" + p + grade + "|, ";
            }
            heads.Add("合计");
            strDateColumn = string.Join(",", heads.ToArray());
            string item = (string)Columns[(SItem ?? "").ToUpper()] ?? (string)Columns["DOCTOR"];
            // With no periods, measures is empty and only 合计 is computed.
            return CBase.myDataTable(StatSql.SubTotal("", item, measures + "count(*) |合计|", from), parms.ToArray());
        }

        /// <summary>质控工作量：各检查人的检查例次与问题条目数，末行合计；QcType 1 环节、2 科室、3 终末，其他为全部</summary>
        public static DataTable Get_EmrQCWorkloadInfo(string QcType, string StartDate, string EndDate, string HospitalID)
        {
            // Any other QcType, null included, applies no type filter, though @QcType is still
            // bound.
            bool typed = QcType == "1" || QcType == "2" || QcType == "3";
            // The left join keeps records without defects, and count(d.DefectNo) skips their null
            // defect numbers. Counting distinct RecordNo offsets the row repetition from the join.
            string from = " from EmrQC_Record r" + Joins
                + " left join EmrQC_Defect d on d.HospitalID=r.HospitalID and d.RecordNo=r.RecordNo"
                + " where r.HospitalID=@HospitalID and r.CheckDate>=@StartDate and r.CheckDate<=@EndDate" + (typed ? " and r.QcType=@QcType" : "");
            // A 10-character EndDate such as yyyy-mm-dd is extended to 23:59:59, so records
            // checked later that day are included.
            return CBase.myDataTable(StatSql.SubTotal("", "wc.Name |检查人|", "count(distinct r.RecordNo) |检查例次|, count(d.DefectNo) |问题条目数|", from),
                "@HospitalID", HospitalID, "@StartDate", StartDate, "@EndDate", EndDate != null && EndDate.Length == 10 ? EndDate + " 23:59:59" : EndDate,
                "@QcType", QcType);
        }
    }
}

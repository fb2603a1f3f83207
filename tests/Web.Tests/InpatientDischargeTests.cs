/*
 * Checks the discharge, archiving-workload and inpatient-count statistics, seeding one hospital
 * code per test and comparing each report as pipe-joined rows. Most tests fill stays with
 * Discharges(h). The inpatient-count test writes its own rows under hospital "1" because its
 * bottom page counts the session's hospital. Some reports are read through Show or bottom pages
 * after the query page is loaded in the same session; others call Stat_Operation and Stat_IBill
 * directly. The last test checks that reports with no data still end with a total row.
 */
using System.Linq;
using BLL.Stat;
using Xunit;
using static Web.Tests.Inpatient;

namespace Web.Tests
{
    /// <summary>出院病人、归档工作量、住院病人统计(按科室 / 按申请医生) with its drill-down; reports without rows.</summary>
    [Collection("site")]
    public class InpatientDischargeTests
    {
        private readonly Site site;
        public InpatientDischargeTests(Site site) { this.site = site; }

        /// <summary>
        /// V1 (外科, 治愈, 29 days; 阑尾炎 and 高血压, an appendectomy; asked for by 张医生), V2 (in hospital, 李医生),
        /// V3 (王一 again, 内科, 好转, 5 days; 高血压; 张医生). V1 and V3 are archived by 李医生.
        /// </summary>
        private static void Discharges(string h)
        {
            Admissions(h);
            Insert("Pat_Admission_Info", "hospitalID,VisitID,PatientID,Age,FeeType,AdmissionDept,DischargeDept,AdmissionDate,DischargeDate",
                R(h, "V3", "P1", 40, "自费", "D1", "D1", "2024-03-10 08:00:00", "2024-03-15 10:00:00"));
            // V2 gets no CatalogDate, so although every stay has Cataloger W2, only V1 and V3
            // count as archived; W2 shows as 李医生.
            TestDb.Exec(@"update Pat_Admission_Info set InDays=case VisitID when 'V1' then 29 else 5 end, DischargeType=case VisitID when 'V1' then '治愈' else '好转' end,
                VisitDoctor=case VisitID when 'V2' then 'W2' else 'W1' end, Cataloger='W2', CatalogDate=case VisitID when 'V1' then '2024-03-25 09:00:00' when 'V3' then '2024-03-26 09:00:00' end
                where hospitalID=@h", "@h", h);
            // V1 has two diagnoses of type 3, which later tests use to show that a stay is counted
            // once.
            Insert("Pat_Diagnosis", "hospitalID,VisitID,DiagnosisType,DiagnosisNo,DiagnosisCode,DiagnosisName",
                R(h, "V1", "3", 1, "K35", "阑尾炎"), R(h, "V1", "3", 2, "I10", "高血压"), R(h, "V3", "3", 1, "I10", "高血压"));
            Insert("Pat_Operation", "hospitalID,VisitID,OperationNo,OperationCode,OperationName", R(h, "V1", 1, "47.09", "阑尾切除术"));
        }

        /// <summary>
        /// Covers the discharges of V1 and V3; V2 is still in hospital.
        /// </summary>
        private const string MarchDischarges = " and a.DischargeDate >= '2024-03-01 00:00:00' and a.DischargeDate <= '2024-03-31 23:59:59'";

        [Fact]
        public void DischargesWithOneDiagnosisByDepartment()
        {
            Discharges("IX1");
            using (var b = site.Open("IX1"))
            {
                Assert.Contains("Stat_Case_OutHosPersion_Show.aspx", b.Get("Stat/Stat_Case_OutHosPersion.aspx"));
                // The autocomplete handler for the diagnosis box returns code/name pairs, and the
                // expected pair is I10 高血压.
                var found = b.Get("AutoComplete.axd?page=%7e%2fStat%2fStat_Case_OutHosPersion.aspx&id=acName_Diag&q=%E9%AB%98%E8%A1%80");
                Assert.Contains("[\"I10\",\"高血压\"]", found);
                // I10 is on both V1 and V3, so both March discharges remain; the group is "no", so
                // there are no 小计 rows.
                var rows = Show(b, "Stat_Case_OutHosPersion_Show.aspx", "tb_Form_", "IX1", MarchDischarges + " and g.DiagnosisCode = 'I10'", "DISCHARGEDEPT", "no");
                // 内科 is V3 with 5 days and 外科 is V1 with 29, giving a total of 2 stays and 34
                // days.
                Assert.Equal(new[] { "出院科室|出院人次|住院天数", "内科|1|5", "外科|1|29", "合计|2|34" }, rows);
            }
        }

        [Fact]
        public void DischargesCountEachStayOnceWhateverItsDiagnosesAndOperations()
        {
            Discharges("IX2");
            string sql;
            // Type 3 matches both of V1's diagnoses, yet V1 still appears once: 治愈|1|29.
            var t = Stat_Operation.Get_OutHosInfo("IX2", " and g.DiagnosisType = '3'", "DISCHARGETYPE", "no", out sql);
            Assert.Equal(new[] { "出院方式|出院人次|住院天数", "好转|1|5", "治愈|1|29", "|2|34" }, TestDb.Lines(t));
            // Only V1 had operation 47.09; rows are by sex within discharge department.
            t = Stat_Operation.Get_OutHosInfo("IX2", " and o.OperationCode = '47.09'", "SEX", "DISCHARGEDEPT", out sql);
            // The group subtotal row leaves the sex blank (外科||1|29), and the total row leaves
            // both labels blank.
            Assert.Equal(new[] { "出院科室|性别|出院人次|住院天数", "外科|男|1|29", "外科||1|29", "||1|29" }, TestDb.Lines(t));
        }

        [Fact]
        public void ArchivingByArchivistGroupedByDepartment()
        {
            Discharges("IW1");
            using (var b = site.Open("IW1"))
            {
                Assert.Contains("Stat_Case_WorkLoad_Show.aspx", b.Get("Stat/Stat_Case_WorkLoad.aspx"));
                // Filtered on archive date rather than discharge date; rows are by archivist
                // within discharge department.
                var rows = Show(b, "Stat_Case_WorkLoad_Show.aspx", "tb_Form_", "IW1", " and a.CatalogDate >= '2024-03-01 00:00:00'", "CATALOGER", "DISCHARGEDEPT");
                // One archived stay per department (V3 in 内科, V1 in 外科), both by 李医生.
                Assert.Equal(new[] { "出院科室|归档人|归档份数", "内科|李医生|1", "小计|1", "外科|李医生|1", "小计|1", "|合计|2" }, rows);
            }
        }

        [Fact]
        public void ArchivingOfStaysWithOneDiagnosis()
        {
            Discharges("IW2");
            // There is no date filter, and K35 is only on V1, so one record is counted.
            var t = Stat_Operation.Get_WorkLoadInfo("IW2", " and g.DiagnosisCode = 'K35'", "CATALOGER", "no");
            Assert.Equal(new[] { "归档人|归档份数", "李医生|1", "|1" }, TestDb.Lines(t));
        }

        [Fact]
        public void InpatientsByRequestingDoctorAndTheirList()
        {
            // the bottom page counts the session's hospital, "1"
            Insert("G_B_Dept", "HospitalID,DeptID,DeptName", R("1", "IYD1", "肾内科"));
            Insert("G_B_Worker", "HospitalID,WorkerID,Name", R("1", "IYW1", "孙医生"), R("1", "IYW2", "周医生"));
            Insert("Pat_Master_Info", "hospitalID,PatientID,Name,Sex", R("1", "IYP1", "钱一", "男"), R("1", "IYP2", "吴二", "女"));
            // Three admissions fall in May 2019; IYV4 is in June, outside the range used below.
            Insert("Pat_Admission_Info", "hospitalID,VisitID,PatientID,FeeType,AdmissionDept,AdmissionDate,VisitDoctor",
                R("1", "IYV1", "IYP1", "自费", "IYD1", "2019-05-02 08:00:00", "IYW1"), R("1", "IYV2", "IYP2", "医保", "IYD1", "2019-05-03 08:00:00", "IYW2"),
                R("1", "IYV3", "IYP1", "自费", "IYD1", "2019-05-20 08:00:00", "IYW1"), R("1", "IYV4", "IYP2", "自费", "IYD1", "2019-06-20 08:00:00", "IYW2"));
            using (var b = site.Open())
            {
                // The query page with Flag=1 is requested first in the session, before its bottom
                // page and the list page.
                b.Get("Stat/Stat_asylumPatient.aspx?Flag=1");
                const string range = "StartDate=2019-05-01%2000:00:00&StopDate=2019-05-31%2023:59:59&Type=FeeType";
                // Type=FeeType makes one column per fee type found in the range, and Date selects
                // AdmissionDate as the date field.
                var rows = Site.Rows(b.Get("Stat/Stat_asylumPatient_Bottom.aspx?Date=AdmissionDate&" + range + "&Flag=1"), "sgv1");
                // 周医生 has IYV2 (医保) and 孙医生 has IYV1 and IYV3 (自费); the 合计 row gives 1, 2 and 3.
                Assert.Equal(new[] { "申请医生|医生代码|医保|自费|合计", "周医生|IYW2|1|0|1", "孙医生|IYW1|0|2|2", "合计||1|2|3" }, rows);
                // The drill-down for one doctor lists that doctor's stays; only columns 0, 2, 5, 8
                // and 9 are compared.
                var list = Site.Grid(b.Get("Stat/Pat_asylumPatient_Show.aspx?Date=AdmissionDate&" + range + "&VisitDoctor=IYW1"), "sgv1")
                    .Select(r => string.Join("|", r[0], r[2], r[5], r[8], r[9])).ToArray();
                // IYV2 belongs to the other doctor and IYV4 is in June, so only two rows remain.
                Assert.Equal(new[] { "住院号|姓名|入院科室|申请医生|费别", "IYV1|钱一|肾内科|孙医生|自费", "IYV3|钱一|肾内科|孙医生|自费" }, list);
            }
        }

        [Fact]
        public void DischargesByDepartmentPerDischargeMethod()
        {
            Discharges("IY2");
            // Counts March discharges per department, with one column per discharge method.
            var t = Stat_IBill.Get_asylumPatient("DischargeDate", "2024-03-01 00:00:00", "2024-03-31 23:59:59", "DischargeMethod", "0", "IY2");
            // V3 好转 is in 内科 and V1 治愈 is in 外科; the last row has a blank name and code.
            Assert.Equal(new[] { "科室|科室代码|好转|治愈|合计", "内科|D1|1|0|1", "外科|D2|0|1|1", "||1|1|2" }, TestDb.Lines(t));
            // The list for department D2 returns V1 only, with its discharge method.
            var list = Stat_IBill.Get_asylumPatientList("DischargeDate", "2024-03-01 00:00:00", "2024-03-31 23:59:59", "", "", "D2", "DischargeMethod", "IY2");
            Assert.Single(list.Rows);
            Assert.Equal("V1", list.Rows[0]["住院号"]);
            Assert.Equal("治愈", list.Rows[0]["出院方式"]);
        }

        [Fact]
        public void ReportsWithoutRowsShowTheirTotalRow()
        {
            using (var b = site.Open("IZ1"))
            {
                b.Get("Stat/Stat_Case_WorkLoad.aspx");
                // Hospital IZ1 has no rows, but the workload report still ends with 合计|0.
                Assert.Equal(new[] { "归档人|归档份数", "合计|0" }, Show(b, "Stat_Case_WorkLoad_Show.aspx", "tb_Form_", "IZ1", "", "CATALOGER", "no"));
                // With no data in 1990 there are no fee-type columns, and the total row shows 0.
                Assert.Equal(new[] { "申请医生|医生代码|合计", "||0" },
                    Site.Rows(b.Get("Stat/Stat_asylumPatient_Bottom.aspx?Date=AdmissionDate&StartDate=1990-01-01&StopDate=1990-01-02&Type=FeeType&Flag=1"), "sgv1"));
            }
        }
    }
}

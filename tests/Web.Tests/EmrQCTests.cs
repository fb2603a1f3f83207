/*
 * Drives the EMR quality-control statistics pages against rows seeded under a per-test HospitalID.
 * It covers defect counts by theme class and department with their chart, grade counts per doctor
 * and month, and checker workload per control type. Each test seeds, opens a browser for that
 * hospital and loads the query page to confirm it links to the show page. It then posts to or gets
 * the show page and compares the grid rows read by ExamTests.Rows.
 */
using System.Linq;
using System.Net;
using Xunit;

namespace Web.Tests
{
    /// <summary>病历缺陷统计、病历质量统计（各有图表）、质控工作量统计（环节/科室/终末）.</summary>
    [Collection("site")]
    public class EmrQCTests
    {
        private readonly Site site;
        public EmrQCTests(Site site) { this.site = site; }

        /// <summary>
        /// R1 and R2 are 内科 records of QcType 1 checked by C1; R3 (门诊病历, QcType 3) and R4 (QcType
        /// 2) are 外科 records checked by C2. Only R1, R2 and R3 carry defects, so R4 counts as a
        /// checked record but adds no defect or score.
        /// </summary>
        private static void Seed(string h)
        {
            TestDb.Exec("insert into G_B_Dept(HospitalID, DeptID, DeptName) values(@h, 'N', '内科'), (@h, 'S', '外科')", "@h", h);
            TestDb.Exec("insert into G_B_Worker(HospitalID, WorkerID, Name) values(@h, 'D1', '张医'), (@h, 'D2', '李医'), (@h, 'C1', '检查甲'), (@h, 'C2', '检查乙')", "@h", h);
            TestDb.Exec("insert into EmrQC_ThemeClass(HospitalID, MrClass, ThemeClass, ThemeClassName) values(@h, '住院病历', 'T1', '首页'), (@h, '住院病历', 'T2', '病程'), (@h, '门诊病历', 'T9', '门诊记录')", "@h", h);
            TestDb.Exec(@"insert into EmrQC_Record(HospitalID, RecordNo, MrClass, DeptID, DoctorID, QcType, Grade, Checker, CheckDate) values
                (@h, 'R1', '住院病历', 'N', 'D1', '1', '甲', 'C1', '2024-03-05 10:00:00'), (@h, 'R2', '住院病历', 'N', 'D2', '1', '乙', 'C1', '2024-03-06 10:00:00'),
                (@h, 'R3', '门诊病历', 'S', 'D1', '3', '丙', 'C2', '2024-04-02 10:00:00'), (@h, 'R4', '住院病历', 'S', 'D2', '2', '甲', 'C2', '2024-04-03 10:00:00')", "@h", h);
            TestDb.Exec(@"insert into EmrQC_Defect(HospitalID, DefectNo, RecordNo, ThemeClass, DefectName, Score) values
                (@h, 'F1', 'R1', 'T1', '缺主诉', 2), (@h, 'F2', 'R2', 'T2', '记录不及时', 5), (@h, 'F3', 'R2', 'T1', '缺主诉', 2), (@h, 'F4', 'R3', 'T9', '缺诊断', 10)", "@h", h);
        }

        /// <summary>
        /// Alternating field name/value pairs for the show page; the fixed date condition keeps all
        /// four records, whose earliest check is 2024-03-05.
        /// </summary>
        private static string[] Form(string h, string item, string group, params string[] more)
        {
            return new[] { "Txt_Form_Stitle", "", "Txt_Form_HospitalID", h, "Txt_Form_Con", " and r.CheckDate >= '2024-03-01'", "Txt_Form_SItem", item,
                "Txt_Form_Group", group, "Txt_Form_TxtCon", "", "h_itemName", "科室", "h_groupName", "" }.Concat(more).ToArray();
        }

        [Fact]
        public void DefectsByThemeClassGroupedByDeptForAllOrOneRecordClassWithTheirChart()
        {
            Seed("EQ1");
            // Stored under HospitalID '1' with its own MrClass; the ajax lookup below names both.
            TestDb.Exec("insert into EmrQC_ThemeClass(HospitalID, MrClass, ThemeClass, ThemeClassName) values('1', '门诊病历EQ', 'EQT', '门诊EQ')");
            using (var b = site.Open("EQ1"))
            {
                Assert.Contains("Stat_EMRQC_MrDefects_Show.aspx", b.Get("Stat/Stat_EMRQC_MrDefects.aspx"));
                Assert.Contains("\"ThemeClass\":\"EQT\",\"ThemeClassName\":\"门诊EQ\"",
                    b.Ajax("Web.Stat.Stat_EMRQC_MrDefects", "GetMrThemeClass", "{\"MrClass\":\"门诊病历EQ\",\"HospitalID\":\"1\"}"));
                // Without a record-class filter, 内科's 病程 comes from R2 alone (score 5) and 首页 from
                // R1 and R2 (2+2). The subtotal counts distinct records, 2 rather than 1+2, with 3
                // defects and score 9; 外科 shows only R3, since R4 has no defects.
                var html = b.Post("Stat/Stat_EMRQC_MrDefects_Show.aspx", Form("EQ1", "THEMECLASS", "DEPT", "h_MrType", "All"));
                Assert.Equal(new[]
                {
                    "科室|缺陷分类|病历数|缺陷数|扣分",
                    "内科|病程|1|1|5",
                    "首页|2|2|4",
                    "小计|2|3|9",
                    "外科|门诊记录|1|1|10",
                    "小计|1|1|10",
                    "|合计|3|4|19",
                }, ExamTests.Rows(html));
                Assert.Contains("<doctorname>合计</doctorname><s1 name=\"缺陷分类\"></s1><s2 name=\"病历数\">3</s2>", WebUtility.HtmlDecode(html));
                Assert.Contains("value=\"缺陷数\"", PostBack.Click(b, html, "", "btn_Chart", "图表"));

                // h_MrType 门诊病历 leaves only R3, hence a single 外科 row.
                Assert.Equal(new[] { "科室|病历数|缺陷数|扣分", "外科|1|1|10", "合计|1|1|10" },
                    ExamTests.Rows(b.Post("Stat/Stat_EMRQC_MrDefects_Show.aspx", Form("EQ1", "DEPT", "no", "h_MrType", "门诊病历"))));
            }
        }

        [Fact]
        public void QualityGradesPerMonthForEachDoctor()
        {
            Seed("EQ2");
            using (var b = site.Open("EQ2"))
            {
                Assert.Contains("Stat_EMRQC_MrQuality_Insert.aspx", b.Get("Stat/Stat_EMRQC_MrQuality.aspx"));
                // Each month spans four cells: the record count, then the 甲, 乙 and 丙 counts. 张医
                // had R1 (March, 甲) and R3 (April, 丙), giving 1|1|0|0, then 1|0|0|1 and a total of
                // 2.
                var html = b.Post("Stat/Stat_EMRQC_MrQuality_Insert.aspx", Form("EQ2", "DOCTOR", "MONTH"));
                var rows = ExamTests.Rows(html);
                Assert.Equal("医生|2024-03|2024-04|合计", rows[0]);
                Assert.Equal(new[] { "张医|1|1|0|0|1|0|0|1|2", "李医|1|0|1|0|1|1|0|0|2", "合计|2|1|1|0|2|1|0|1|4" }, rows.Skip(rows.Length - 3));
                // The chart node sums grades over both months: 甲 from R1 and R4 is 2, 乙 1, 丙 1,
                // out of 4 records.
                Assert.Contains("<result><doctorname>合计</doctorname><s0>2</s0><s1>1</s1><s2>1</s2><s3>4</s3></result>", WebUtility.HtmlDecode(html));
            }
        }

        [Fact]
        public void WorkloadOfEachCheckerForTheChosenControlType()
        {
            Seed("EQ3");
            using (var b = site.Open("EQ3"))
            {
                Assert.Contains("Stat_EMRQC_Workload_Show.aspx", b.Get("Stat/Stat_EMRQC_Workload.aspx"));
                string url = "Stat/Stat_EMRQC_Workload_Show.aspx?StartDate=2024-03-01&EndDate=2024-04-30&HospitalID=EQ3&QcType=";
                var first = b.Get(url + "1");
                Assert.Contains("环节质控工作量统计报表", first);
                // QcType 1 matches R1 and R2, both checked by 检查甲, with 1 + 2 = 3 defects.
                Assert.Equal(new[] { "检查人|检查例次|问题条目数", "检查甲|2|3", "合计|2|3" }, ExamTests.Rows(first));
                var last = b.Get(url + "3");
                Assert.Contains("终末质控工作量统计报表", last);
                Assert.Equal(new[] { "检查人|检查例次|问题条目数", "检查乙|1|1", "合计|1|1" }, ExamTests.Rows(last));
                var all = b.Get(url);
                Assert.Contains("<span id=\"Lb_Title\">质控工作量统计报表</span>", all);
                // With QcType empty every type counts: 检查乙 has R3 and R4 but only R3's one defect.
                Assert.Equal(new[] { "检查人|检查例次|问题条目数", "检查乙|2|1", "检查甲|2|3", "合计|4|4" }, ExamTests.Rows(all));
            }
            // Opened without EQ3, this browser gets only a zero total, although the query string
            // names EQ3.
            using (var other = site.Open())
            {
                Assert.Equal(new[] { "检查人|检查例次|问题条目数", "合计|0|0" }, ExamTests.Rows(other.Get("Stat/Stat_EMRQC_Workload_Show.aspx?StartDate=2024-03-01&EndDate=2024-04-30&HospitalID=EQ3&QcType=")));
            }
        }
    }
}

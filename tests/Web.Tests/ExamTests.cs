/*
 * Checks the exam statistics pages. These are applies by perform dept and exam class under item
 * and apply conditions, preliminary versus confirmed reports with positive rate, and the workload
 * report. The workload checks cover its chart, item list, per-dept and per-doctor drill-down, and
 * the lock to the user's dept for exam or lab sources. Most tests seed Exam_Apply and
 * Exam_Apply_Item rows and compare grid rows through Rows. The last test calls Stat_Exam directly,
 * and Rows is shared with EmrQCTests.
 */
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using BLL.Stat;
using Xunit;

namespace Web.Tests
{
    /// <summary>检查统计、检查报告统计、医技科室工作量统计（图表、明细）.</summary>
    [Collection("site")]
    public class ExamTests
    {
        private readonly Site site;
        public ExamTests(Site site) { this.site = site; }

        /// <summary>
        /// Each grid row of sgv1 becomes its cells joined with '|', with empty rows dropped. Header
        /// rows stay, so multi-row headers appear as the leading entries.
        /// </summary>
        public static string[] Rows(string html)
        {
            return Site.Grid(html, "sgv1").Where(r => r.Length > 0).Select(r => string.Join("|", r)).ToArray();
        }

        /// <summary>
        /// The seeds use R and U as perform depts and S and G as requesting depts, with D1 and D2
        /// as requesting doctors.
        /// </summary>
        private static void Depts(string h)
        {
            TestDb.Exec("insert into G_B_Dept(HospitalID, DeptID, DeptName) values(@h, 'R', '放射科'), (@h, 'U', '超声科'), (@h, 'S', '普外科'), (@h, 'G', '骨科')", "@h", h);
            TestDb.Exec("insert into G_B_Worker(HospitalID, WorkerID, Name) values(@h, 'D1', '赵医'), (@h, 'D2', '钱医')", "@h", h);
        }

        // 申请：(申请号, 检查/检验, 类别, 申请科室, 申请医生, 执行科室, 状态, 结果, 检查日期)；项目：(申请号, 代码, 数量, 费用, 应收费用)
        private static void Apply(string h, string no, string flag, string cls, string req, string doctor, string perform, string status, string result, string date)
        {
            TestDb.Exec(@"insert into Exam_Apply(HospitalID, ApplyNo, ExamFlag, ExamClass, ReqDept, ReqDoctor, PerformDept, Status, ResultFlag, ReqDate, ExamDate)
                values(@h, @no, @f, @c, @r, @d, @p, @s, @res, @dt, @dt)", "@h", h, "@no", no, "@f", flag, "@c", cls, "@r", req, "@d", doctor,
                "@p", perform, "@s", status, "@res", result, "@dt", date);
        }

        /// <summary>
        /// PriceClass is fixed at 'E'; the reports below sum Cost as 费用 and Fee as 应收费用.
        /// </summary>
        private static void Item(string h, string no, string code, decimal amount, decimal cost, decimal fee)
        {
            TestDb.Exec("insert into Exam_Apply_Item(HospitalID, ApplyNo, PriceClass, PriceCode, Amount, Cost, Fee) values(@h, @no, 'E', @c, @a, @cost, @fee)",
                "@h", h, "@no", no, "@c", code, "@a", amount, "@cost", cost, "@fee", fee);
        }

        /// <summary>
        /// Labels are fixed to 执行科室 and 月 whatever item and group are posted; more appends further
        /// name/value pairs.
        /// </summary>
        private static string[] Form(string h, string con, string item, string group, params string[] more)
        {
            return new[] { "Txt_Form_Stitle", "", "Txt_Form_HospitalID", h, "Txt_Form_Con", con, "Txt_Form_SItem", item, "Txt_Form_Group", group,
                "Txt_Form_TxtCon", "", "h_itemName", "执行科室", "h_groupName", "月" }.Concat(more).ToArray();
        }

        [Fact]
        public void AppliesByPerformDeptGroupedByClassUnderGeneralItemAndApplyConditions()
        {
            Depts("EX1");
            Apply("EX1", "A1", "0", "CT", "S", "D1", "R", "3", "1", "2024-03-02 09:00:00");
            Item("EX1", "A1", "CT1", 1, 200, 180);
            Item("EX1", "A1", "FILM", 2, 20, 20);
            Apply("EX1", "A2", "0", "CT", "S", "D1", "R", "2", "0", "2024-03-03 09:00:00");
            Item("EX1", "A2", "CT1", 1, 200, 180);
            Apply("EX1", "A3", "0", "超声", "G", "D2", "U", "3", "0", "2024-03-04 09:00:00");
            Item("EX1", "A3", "US1", 1, 100, 90);
            Apply("EX1", "A4", "0", "超声", "G", "D2", "U", "1", "0", "2024-03-05 09:00:00");
            Item("EX1", "A4", "US1", 1, 100, 90);
            Apply("EX1", "A5", "1", "生化", "G", "D2", "U", "3", "0", "2024-03-05 09:00:00");
            Item("EX1", "A5", "LAB1", 1, 100, 90);
            Apply("EX1", "A6", "0", "CT", "S", "D1", "R", "3", "0", "2024-02-05 09:00:00");
            Item("EX1", "A6", "CT1", 1, 200, 180);
            using (var b = site.Open("EX1"))
            {
                Assert.Contains("Stat_Exam_Apply_Show___________.aspx", b.Get("Stat/Stat_Exam_Apply_________.aspx"));
                // Three filters act at once: ReqDate drops A6 from February, the item condition
                // drops A1's FILM line (fee 20), and the apply condition drops A4 (status 1). A5,
                // flagged '1', shows in no row.
                var html = b.Post("Stat/Stat_Exam_Apply_Show___________.aspx", Form("EX1", " and a.ReqDate >= '2024-03-01'", "PERFORMDEPT", "EXAMCLASS",
                    "Txt_Form_ConItem", " and i.Fee >= '90'", "Txt_Form_ConApply", " and a.Status in ('2','3')"));
                // CT in 放射科 keeps A1 and A2, each one CT1 line of cost 200 and fee 180. That gives
                // 2 persons, 2 units, 400 and 360; 超声 keeps A3 alone.
                Assert.Equal(new[]
                {
                    "类别|执行科室|人次|数量|费用|应收费用",
                    "CT|放射科|2|2|400|360",
                    "小计|2|2|400|360",
                    "超声|超声科|1|1|100|90",
                    "小计|1|1|100|90",
                    "|合计|3|3|500|450",
                }, Rows(html));
            }
        }

        [Fact]
        public void ReportsSplitIntoInitialConfirmedAndTotalWithPositiveRate()
        {
            Depts("EX2");
            Apply("EX2", "A1", "0", "CT", "S", "D1", "R", "2", "1", "2024-03-02 09:00:00");
            Item("EX2", "A1", "CT1", 1, 200, 180);
            Apply("EX2", "A2", "0", "CT", "S", "D1", "R", "3", "0", "2024-03-03 09:00:00");
            Item("EX2", "A2", "CT1", 1, 300, 270);
            Item("EX2", "A2", "CT2", 1, 100, 90);
            Apply("EX2", "A3", "0", "超声", "G", "D2", "U", "3", "1", "2024-03-04 09:00:00");
            Item("EX2", "A3", "US1", 1, 80, 80);
            Apply("EX2", "A4", "0", "超声", "G", "D2", "U", "1", "1", "2024-03-05 09:00:00");
            Item("EX2", "A4", "US1", 1, 80, 80);
            using (var b = site.Open("EX2"))
            {
                Assert.Contains("Stat_Exam_Report_Show.aspx", b.Get("Stat/Stat_Exam_Report.aspx"));
                // Status 2 counts as a preliminary report and 3 as confirmed, while A4 with status
                // 1 appears in neither.
                var rows = Rows(b.Post("Stat/Stat_Exam_Report_Show.aspx", Form("EX2", "", "PERFORMDEPT", "no")));
                Assert.Equal("执行科室|初步报告|确认报告|合计|阳性人次|阳性率", rows[0]);
                // In 放射科, A1 (status 2, cost 200, fee 180) is preliminary and A2 (status 3,
                // 300+100 and 270+90) is confirmed. Only A1 is positive, so the rate is 1 of 2 =
                // 50%; the total rate is 2 of 3, shown as 66.67%.
                Assert.Equal(new[]
                {
                    "放射科|1|200|180|1|400|360|2|600|540|1|50%",
                    "超声科|0|0|0|1|80|80|1|80|80|1|100%",
                    "合计|1|200|180|2|480|440|3|680|620|2|66.67%",
                }, rows.Skip(rows.Length - 3));
            }
        }

        /// <summary>
        /// Three applies over two months and two perform depts, with A3 a lab apply (flag '1',
        /// status 2); price codes carry h as a prefix.
        /// </summary>
        private static void Workload(string h)
        {
            Depts(h);
            Apply(h, "A1", "0", "CT", "S", "D1", "R", "3", "0", "2024-01-10 09:00:00");
            Item(h, "A1", h + "CT", 1, 200, 180);
            Apply(h, "A2", "0", "CT", "G", "D2", "R", "3", "0", "2024-02-10 09:00:00");
            Item(h, "A2", h + "CT", 2, 400, 360);
            Apply(h, "A3", "1", "生化", "G", "D1", "U", "2", "0", "2024-02-11 09:00:00");
            Item(h, "A3", h + "LAB", 3, 30, 30);
            // The insert sets no HospitalID, so names and codes include h to keep each test's rows
            // apart; || is SQL string concatenation.
            TestDb.Exec("insert into price_list(class, code, Name, StartDate) values('E', @h || 'CT', 'CT平扫' || @h, '2000-01-01 00:00:00'), ('E', @h || 'LAB', '血常规' || @h, '2000-01-01 00:00:00')", "@h", h);
        }

        [Fact]
        public void WorkloadPerMonthWithTotalsItsChartAndTheItemDrillDown()
        {
            Workload("EX3");
            using (var b = site.Open("EX3"))
            {
                var query = b.Get("Stat/Stat_Exam_Workload.aspx");
                Assert.Contains("Stat_Exam_Workload_Show.aspx", query);
                Assert.Contains("<span>医技科室工作量统计</span>", query);
                // 放射科 has A1 in January (1 unit, cost 200) and A2 in February (2, 400). 超声科 has
                // lab apply A3 in February (3, 30), so February totals 5 and 430 and the grand
                // total is 6 and 630.
                var html = b.Post("Stat/Stat_Exam_Workload_Show.aspx", Form("EX3", " and a.ExamDate >= '2024-01-01'", "PERFORMDEPT", "MONTH"));
                Assert.Equal(new[] { "执行科室|2024-01|2024-02|合计", "数量|费用|数量|费用|数量|费用", "放射科|1|200|2|400|3|600", "超声科|0|0|3|30|3|30", "合计|1|200|5|430|6|630" }, Rows(html));
                Assert.Contains("<doctorname>合计</doctorname>", WebUtility.HtmlDecode(html));
                // The chart node lists a dept's total cost before its total amount.
                Assert.Contains("<result><doctorname>放射科</doctorname><s0>600</s0><s1>3</s1></result>", WebUtility.HtmlDecode(html));

                // Posting back from lb_Chart returns the chart page, whose series are named by
                // month plus measure.
                var chart = PostBack.Click(b, html, "lb_Chart");
                Assert.Contains("医技科室工作量统计图表", chart);
                Assert.Contains("value=\"2024-01数量\"", chart);

                // Grouped by price item per year, each code is a row under class E, named from
                // price_list. The total row leaves two leading cells blank.
                var items = b.Post("Stat/Stat_Exam_Workload_Show.aspx", Form("EX3", "", "Item", "YEAR"));
                Assert.Equal(new[] { "项目|2024|合计", "数量|费用|数量|费用", "E|EX3CT|CT平扫EX3|3|600|3|600", "EX3LAB|血常规EX3|3|30|3|30", "||合计|6|630|6|630" },
                    Rows(items));
                // Each item links to the detail page through OpenDetail, passing its class, its
                // code, the report title and a 项目 condition naming the item.
                Assert.Contains("OpenDetail('E','EX3CT','医技科室工作量统计','项目,CT平扫EX3')", WebUtility.HtmlDecode(items));
            }
        }

        [Fact]
        public void ExamOrLabSourceLocksThePerformDeptToTheUsersDept()
        {
            using (var b = site.Open())
            {
                // Src=LAB retitles the page and locks the perform dept: the text box shows 统计室
                // read-only, Hidden_PerformDept holds 01 and Hidden_SubSysId holds LAB.
                var lab = b.Get("Stat/Stat_Exam_Workload.aspx?Src=LAB");
                Assert.Contains("<span>检验科室工作量统计</span>", lab);
                var dept = Regex.Match(lab, "<input[^>]*id=\"Txt_PerformDept\"[^>]*>").Value;
                Assert.Contains("value=\"统计室\"", dept);
                Assert.Contains("readonly", dept);
                Assert.Contains("id=\"Hidden_PerformDept\" name=\"Hidden_PerformDept\" value=\"01\"", lab);
                Assert.Contains("id=\"Hidden_SubSysId\" name=\"Hidden_SubSysId\" value=\"LAB\"", lab);
                Assert.Contains("<span>检查科室工作量统计</span>", b.Get("Stat/Stat_Exam_Workload.aspx?Src=EXAM"));
            }
        }

        [Fact]
        public void DetailOfAnItemByOrderDeptThenByOrderDoctor()
        {
            // These rows sit under HospitalID '1' with EX-prefixed ids.
            TestDb.Exec("insert into G_B_Dept(HospitalID, DeptID, DeptName) values('1', 'EXS', '外科EX'), ('1', 'EXG', '骨科EX')");
            TestDb.Exec("insert into G_B_Worker(HospitalID, WorkerID, Name) values('1', 'EXD1', '赵EX'), ('1', 'EXD2', '钱EX')");
            Apply("1", "EXA1", "0", "CT", "EXS", "EXD1", "R", "3", "0", "2024-01-10 09:00:00");
            Item("1", "EXA1", "EXDCT", 1, 200, 180);
            Apply("1", "EXA2", "0", "CT", "EXG", "EXD1", "R", "3", "0", "2024-02-10 09:00:00");
            Item("1", "EXA2", "EXDCT", 2, 400, 360);
            Item("1", "EXA2", "EXDMR", 1, 500, 450);
            Apply("1", "EXA3", "0", "CT", "EXG", "EXD2", "R", "3", "0", "2023-02-10 09:00:00");
            Item("1", "EXA3", "EXDCT", 1, 200, 180);
            using (var b = site.Open())
            {
                // The date condition drops EXA3 from 2023, and the code EXDCT drops EXA2's EXDMR
                // line. That leaves EXA1 (外科EX, 1 unit, cost 200) and EXA2 (骨科EX, 2 units, cost
                // 400).
                var html = b.Get("Stat/Stat_ExamWorkload_Detail.aspx?sWhere=" + WebUtility.UrlEncode(" and a.ExamDate >= '2024-01-01'")
                    + "&PriceClass=E&PriceCode=EXDCT&TxtCon=" + WebUtility.UrlEncode("项目,CT") + "&Title=" + WebUtility.UrlEncode("明细"));
                Assert.Equal(new[] { "开单科室|数量|费用", "外科EX|1|200", "骨科EX|2|400", "合计|3|600" }, Rows(html));
                // Querying again with hid_Group 1 regroups by ordering doctor. Both remaining
                // applies are 赵EX's, so there is one row of 3 and 600.
                var byDoctor = PostBack.Click(b, html, "", "btn_Query", "查询", "hid_Group", "1");
                Assert.Equal(new[] { "开单医生|数量|费用", "赵EX|3|600", "合计|3|600" }, Rows(byDoctor));
            }
        }

        [Fact]
        public void WorkloadPerDayListsEachDayAndExamClassesFollowTheFlag()
        {
            Workload("EX4");
            string days;
            // Called directly, the workload query returns the column list through days: one entry
            // per exam date in order, then 合计.
            var dt = Stat_Exam.Get_ExamWorkerloadInfo("EX4", "", "ORDERDEPT", "DAY", out days);
            Assert.Equal("2024-01-10,2024-02-10,2024-02-11,合计", days);
            // The last row is the total, with its first cell blank, then amount and cost per day:
            // 1|200, 2|400, 3|30, summing to 6|630.
            Assert.Equal("|1|200|2|400|3|30|6|630", string.Join("|", dt.Rows[dt.Rows.Count - 1].ItemArray));
            // The flag picks the classes: '0' yields only CT, and '1' only 生化 from A3.
            Assert.Equal(new[] { "CT" }, Stat_Exam.Get_ExamClass("EX4", "0").Rows.Cast<System.Data.DataRow>().Select(r => r[0]));
            Assert.Equal(new[] { "生化" }, Stat_Exam.Get_ExamClass("EX4", "1").Rows.Cast<System.Data.DataRow>().Select(r => r[0]));
        }
    }
}

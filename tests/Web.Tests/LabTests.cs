/*
 * Checks the laboratory apply and report statistics against one hospital. It is seeded with four
 * laboratory applies, one exam apply X1 with exam flag 0, and their priced items. Form builds the
 * Txt_Form_ name/value pairs the show pages expect and appends any extra pairs. Those extras must
 * also come as name/value.
 */
using System.Linq;
using Xunit;

namespace Web.Tests
{
    /// <summary>检验统计、检验报告统计: laboratory applies only (exam applies of the same hospital are left out).</summary>
    [Collection("site")]
    public class LabTests
    {
        private readonly Site site;
        public LabTests(Site site) { this.site = site; }

        private static void Seed(string h)
        {
            TestDb.Exec("insert into G_B_Dept(HospitalID, DeptID, DeptName) values(@h, 'L', '检验科'), (@h, 'N', '内科'), (@h, 'S', '外科')", "@h", h);
            // The statuses differ on purpose: L1 has 2, L2 and L3 have 3, and L4 has 1. The tests
            // below filter on them or split on them.
            TestDb.Exec(@"insert into Exam_Apply(HospitalID, ApplyNo, ExamFlag, ExamClass, ReqDept, PerformDept, Status, ReqDate) values
                (@h, 'L1', '1', '生化', 'N', 'L', '2', '2024-03-01 08:00:00'), (@h, 'L2', '1', '生化', 'S', 'L', '3', '2024-03-02 08:00:00'),
                (@h, 'L3', '1', '免疫', 'N', 'L', '3', '2024-03-03 08:00:00'), (@h, 'L4', '1', '免疫', 'N', 'L', '1', '2024-03-04 08:00:00'),
                (@h, 'X1', '0', 'CT', 'N', 'L', '3', '2024-03-04 08:00:00')", "@h", h);
            TestDb.Exec(@"insert into Exam_Apply_Item(HospitalID, ApplyNo, PriceClass, PriceCode, Amount, Cost, Fee) values
                (@h, 'L1', 'L', 'GLU', 1, 10, 8), (@h, 'L1', 'L', 'ALT', 1, 12, 10), (@h, 'L2', 'L', 'GLU', 1, 10, 8),
                (@h, 'L3', 'L', 'HBV', 1, 50, 45), (@h, 'L4', 'L', 'HBV', 1, 50, 45), (@h, 'X1', 'E', 'CT', 1, 200, 180)", "@h", h);
        }

        private static string[] Form(string h, string con, string item, string group, params string[] more)
        {
            return new[] { "Txt_Form_Stitle", "", "Txt_Form_HospitalID", h, "Txt_Form_Con", con, "Txt_Form_SItem", item, "Txt_Form_Group", group,
                "Txt_Form_TxtCon", "", "h_itemName", "", "h_groupName", "" }.Concat(more).ToArray();
        }

        [Fact]
        public void LabAppliesByRequestingDeptGroupedByClass()
        {
            Seed("LB1");
            using (var b = site.Open("LB1"))
            {
                Assert.Contains("Stat_Lis_Apply_Show.aspx", b.Get("Stat/Stat_Lis_Apply.aspx"));
                // The status condition keeps L1, L2 and L3 and drops L4. 生化/内科 is L1 with two
                // items, cost 10 + 12 and fee 8 + 10, so its row reads 1|2|22|18.
                var html = b.Post("Stat/Stat_Lis_Apply_Show.aspx", Form("LB1", " and a.ReqDate >= '2024-03-01'", "REQDEPT", "EXAMCLASS",
                    "Txt_Form_ConItem", "", "Txt_Form_ConApply", " and a.Status in ('2','3')"));
                Assert.Equal(new[]
                {
                    "类别|申请科室|人次|数量|费用|应收费用",
                    "免疫|内科|1|1|50|45",
                    "小计|1|1|50|45",
                    "生化|内科|1|2|22|18",
                    "外科|1|1|10|8",
                    "小计|2|3|32|26",
                    "|合计|3|4|82|71",
                }, ExamTests.Rows(html));
            }
        }

        [Fact]
        public void LabReportsSplitIntoInitialConfirmedAndTotal()
        {
            Seed("LB2");
            using (var b = site.Open("LB2"))
            {
                Assert.Contains("Stat_Lis_Report_Show.aspx", b.Get("Stat/Stat_Lis_Report.aspx"));
                // Only the last three rows are compared, since the header spans more than one row.
                var rows = ExamTests.Rows(b.Post("Stat/Stat_Lis_Report_Show.aspx", Form("LB2", "", "EXAMCLASS", "no")));
                Assert.Equal("类别|初步报告|确认报告|合计", rows[0]);
                // Status 2 applies land in the initial block and status 3 in the confirmed block.
                // 生化 has L1 (1|22|18) initial and L2 (1|10|8) confirmed. L4, with status 1,
                // appears in neither block nor the total.
                Assert.Equal(new[] { "免疫|0|0|0|1|50|45|1|50|45", "生化|1|22|18|1|10|8|2|32|26", "合计|1|22|18|2|60|53|3|82|71" }, rows.Skip(rows.Length - 3));
            }
        }
    }
}

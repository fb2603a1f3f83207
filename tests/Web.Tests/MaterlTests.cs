/*
 * Holds StockPages, the shared poster for the statistics show pages, and the materials tests built
 * on it. Each test seeds one hospital's classes, departments, manufacturers, dictionary, stock,
 * imports and exports, posts a show page with StockPages.Show and compares Site.Rows output. The
 * 【返库】 and 【返厂】 variants pass INSTRM2 in h_flag222. The import test then posts the page back to
 * switch to counts and open the chart.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Web.Tests
{
    /// <summary>The stock team's helpers: the form a query page posts, a page's own postback, the grid as "a|b|c" lines.</summary>
    internal static class StockPages
    {
        /// <summary>Posts the show page as Stat.js does: prefix + Stitle/HospitalID/Con/SItem/Group/text field, then the extra pairs.</summary>
        public static string Show(Site.Browser b, string page, string prefix, string text, string h, string con, string item, string group, params string[] extra)
        {
            // Pairs are flattened as name, value. The prefixed Stitle and text fields are always
            // sent empty. extra is appended unchanged, so it must hold whole name/value pairs.
            var f = new List<string> { prefix + "Stitle", "", prefix + "HospitalID", h, prefix + "Con", con, prefix + "SItem", item, prefix + "Group", group, prefix + text, "" };
            f.AddRange(extra);
            return b.Post("Stat/" + page, f.ToArray());
        }

    }

    /// <summary>物资库存、结转、出库（含【返库】）、入库（含【返厂】、图表）: query page, the form posted to the show page.</summary>
    [Collection("site")]
    public class MaterlTests
    {
        private readonly Site site;
        public MaterlTests(Site site) { this.site = site; }

        private static void Seed(string h)
        {
            // materl_Class has no hospital column, so its rows are inserted only when missing and
            // are shared by all hospitals.
            TestDb.Exec("insert into materl_Class(ClassCode, ClassName) select 'MC1', '卫生材料' where not exists (select 1 from materl_Class where ClassCode='MC1')");
            TestDb.Exec("insert into materl_Class(ClassCode, ClassName) select 'MC2', '办公用品' where not exists (select 1 from materl_Class where ClassCode='MC2')");
            TestDb.Exec("insert into G_B_Dept(HospitalID, DeptID, DeptName) values(@h, 'K1', '总务科'), (@h, 'K2', '内科')", "@h", h);
            TestDb.Exec("insert into materl_Manufacturer(HospitalID, ManufacturerID, ManufacturerName) values(@h, 'F1', '甲厂'), (@h, 'F2', '乙厂')", "@h", h);
            TestDb.Exec("insert into materl_Dict(MaterlCode, MaterlName, MaterlSpec, Unit, MaterlClass, ManufacturerID) values(@h || 'A', '纱布', '10cm', '包', 'MC1', 'F1'), (@h || 'B', '打印纸', 'A4', '箱', 'MC2', 'F2')", "@h", h);
            TestDb.Exec(@"insert into materl_Stock(HospitalID, StockDept, StoreHouse, MaterlCode, ValidDate, Amount, Price) values
                (@h, 'K1', '一库', @h || 'A', '2030-01-01 00:00:00', 10, 2), (@h, 'K1', '二库', @h || 'A', '2030-01-01 00:00:00', 5, 2),
                (@h, 'K1', '二库', @h || 'B', '2030-01-01 00:00:00', 3, 50), (@h, 'K1', '二库', @h || 'B', '2020-01-01 00:00:00', 7, 50)", "@h", h);
            // I3 is a department return (科室返库) from K2, and I4 lies after the month that March
            // covers. The import and export-with-returns tests depend on both.
            TestDb.Exec(@"insert into materl_Import(HospitalID, ImportNo, ImportClass, StockDept, StoreHouse, SupplyID, ImportDate, MaterlCode, ImportAmount, Price) values
                (@h, 'I1', '采购入库', 'K1', '一库', 'F1', '2024-03-02 10:00:00', @h || 'A', 100, 2),
                (@h, 'I2', '采购入库', 'K1', '二库', 'F2', '2024-03-05 10:00:00', @h || 'B', 5, 50),
                (@h, 'I3', '科室返库', 'K1', '一库', 'K2', '2024-03-06 10:00:00', @h || 'A', 4, 2),
                (@h, 'I4', '采购入库', 'K1', '一库', 'F1', '2024-04-01 10:00:00', @h || 'A', 9, 2)", "@h", h);
            // E3 is a factory return (库房返厂) of B. The 返库 export leaves it out, while the 返厂 import
            // subtracts it.
            TestDb.Exec(@"insert into materl_Export(HospitalID, ExportNo, ExportClass, StockDept, StoreHouse, ReceiverDept, ExportDate, MaterlCode, ExportAmount, Price) values
                (@h, 'E1', '科室领用', 'K1', '一库', 'K2', '2024-03-03 10:00:00', @h || 'A', 30, 2),
                (@h, 'E2', '科室领用', 'K1', '二库', 'K1', '2024-03-04 10:00:00', @h || 'B', 2, 50),
                (@h, 'E3', '库房返厂', 'K1', '二库', 'F2', '2024-03-07 10:00:00', @h || 'B', 1, 50)", "@h", h);
        }

        /// <summary>
        /// Bounds ImportDate to one month, which keeps I4 out of every import result.
        /// </summary>
        private const string March = " and b.ImportDate >= '2024-03-01 00:00:00' and b.ImportDate <= '2024-03-31 23:59:59'";

        [Fact]
        public void StockByStoreHouseGroupedByClassWithinTheValidDates()
        {
            Seed("MS1");
            using (var b = site.Open("MS1"))
            {
                Assert.Contains("Stat_Materl_Stock_Show.aspx", b.Get("Stat/Stat_Materl_Stock.aspx"));
                // The valid-date condition drops B's expired 7 units. 卫生材料 then splits into 一库 10
                // × 2 = 20 and 二库 5 × 2 = 10.
                var rows = Site.Rows(StockPages.Show(b, "Stat_Materl_Stock_Show.aspx", "tb_Form_", "StrCondition", "MS1",
                    " and b.ValidDate >= '2024-01-01 00:00:00' and b.StockDept = 'K1'", "STOREHOUSE", "DRUGCLASS"));
                Assert.Equal(new[]
                {
                    "物资类别|库房|数量|金额",
                    "办公用品|二库|3|150",
                    "小计|3|150",
                    "卫生材料|一库|10|20",
                    "二库|5|10",
                    "小计|15|30",
                    "|合计|18|180",
                }, rows);
            }
        }

        [Fact]
        public void BalanceAddsUpThePeriodsInTheDates()
        {
            Seed("MB1");
            TestDb.Exec(@"insert into materl_Balance(HospitalID, BalanceDate, StockDept, MaterlCode, InitAmount, InitMoney, ImportAmount, ImportMoney, ExportAmount, ExportMoney, EndAmount, EndMoney) values
                ('MB1', '2024-03-31 23:00:00', 'K1', 'MB1A', 10, 20, 100, 200, 30, 60, 80, 160),
                ('MB1', '2024-03-31 23:00:00', 'K1', 'MB1B', 0, 0, 5, 250, 2, 100, 3, 150),
                ('MB1', '2024-04-30 23:00:00', 'K1', 'MB1A', 80, 160, 9, 18, 0, 0, 89, 178)");
            using (var b = site.Open("MB1"))
            {
                Assert.Contains("Stat_Materl_Balance_Show.aspx", b.Get("Stat/Stat_Materl_Balance.aspx"));
                // The date window keeps the two period rows that close in that month and drops A's
                // later period. The total adds them column by column, for example imports 100 + 5
                // = 105 and 200 + 250 = 450.
                var rows = Site.Rows(StockPages.Show(b, "Stat_Materl_Balance_Show.aspx", "tb_Form_", "StrCondition", "MB1",
                    " and b.BalanceDate >= '2024-03-01 00:00:00' and b.BalanceDate <= '2024-03-31 23:59:59'", "DRUGNAME", "no"));
                Assert.Equal(new[]
                {
                    "物资名称|规格|单位|期初数量|期初金额|入库数量|入库金额|出库数量|出库金额|期末数量|期末金额",
                    "打印纸|A4|箱|0|0|5|250|2|100|3|150",
                    "纱布|10cm|包|10|20|100|200|30|60|80|160",
                    "|合计||10|20|105|450|32|160|83|310",
                }, rows);
            }
            // A session opened without the hospital gets only a total row with empty cells, even
            // though the same hospital ID is posted.
            using (var other = site.Open())
            {
                Assert.Equal(new[] { "物资名称|规格|单位|期初数量|期初金额|入库数量|入库金额|出库数量|出库金额|期末数量|期末金额", "|合计|||||||||" },
                    Site.Rows(StockPages.Show(other, "Stat_Materl_Balance_Show.aspx", "tb_Form_", "StrCondition", "MB1",
                    " and b.BalanceDate >= '2024-03-01 00:00:00' and b.BalanceDate <= '2024-03-31 23:59:59'", "DRUGNAME", "no")));
            }
        }

        [Fact]
        public void ExportByReceiverDeptCountsEveryExport()
        {
            Seed("ME1");
            using (var b = site.Open("ME1"))
            {
                Assert.Contains("Stat_Materl_Export_Show.aspx", b.Get("Stat/Stat_Materl_Export.aspx"));
                // With an empty flag every export counts, the factory return included. 科室领用 is E1
                // + E2: 30 + 2 = 32 units and 60 + 100 = 160.
                var rows = Site.Rows(StockPages.Show(b, "Stat_Materl_Export_Show.aspx", "tb_Form_", "StrCondition", "ME1",
                    " and b.ExportDate >= '2024-03-01 00:00:00'", "EXPORTCLASS", "no", "h_flag222", ""));
                Assert.Equal(new[] { "出库类别|数量|金额", "库房返厂|1|50", "科室领用|32|160", "合计|33|210" }, rows);
            }
        }

        [Fact]
        public void ExportWithReturnsSubtractsDepartmentReturnsAndLeavesOutFactoryReturns()
        {
            Seed("ME2");
            using (var b = site.Open("ME2"))
            {
                var query = b.Get("Stat/Stat_Materl_Export.aspx?Flag=INSTRM2");
                Assert.Contains("物资出库统计【返库】", query);
                // The query page carries the flag in a hidden input bound to h_flag222, which the
                // show post below sends back as an extra pair.
                Assert.Matches("<input[^>]*value=\"INSTRM2\"[^>]*data-form=\"h_flag222\"", query);
                var rows = Site.Rows(StockPages.Show(b, "Stat_Materl_Export_Show.aspx", "tb_Form_", "StrCondition", "ME2",
                    " and b.ExportDate >= '2024-03-01 00:00:00'", "DRUGNAME", "no", "h_flag222", "INSTRM2"));
                // 纱布 is E1 minus the department return I3: 30 − 4 = 26 units and 60 − 8 = 52. 打印纸
                // keeps only E2, because the factory return E3 is left out.
                Assert.Equal(new[] { "物资名称|规格|单位|数量|金额", "打印纸|A4|箱|2|100", "纱布|10cm|包|26|52", "|合计||28|152" }, rows);
            }
        }

        private static string Import(Site.Browser b, string h, string flag)
        {
            // Item and group codes are sent with their captions in h_itemName and h_groupName.
            return StockPages.Show(b, "Stat_Materl_Import_Show.aspx", "tb_Form_", "StrCondition", h, March, "DRUGCLASS", "STOREHOUSE",
                "h_flag222", flag, "h_itemName", "物资类别", "h_groupName", "库房");
        }

        [Fact]
        public void ImportPivotsTheStoreHousesIntoColumns()
        {
            Seed("MI1");
            using (var b = site.Open("MI1"))
            {
                Assert.Contains("Stat_Materl_Import_Show.aspx", b.Get("Stat/Stat_Materl_Import.aspx"));
                // Storehouses become columns. 卫生材料 in 一库 is I1 plus the department return I3, 200
                // + 8 = 208, and 办公用品 in 二库 is I2's 250.
                var rows = Site.Rows(Import(b, "MI1", ""));
                Assert.Equal(new[] { "物资类别|一库|二库|合计", "办公用品|0|250|250", "卫生材料|208|0|208", "合计|208|250|458" }, rows);
            }
        }

        [Fact]
        public void ImportWithReturnsKeepsItsBranchWhenCountingAndCharts()
        {
            Seed("MI2");
            using (var b = site.Open("MI2"))
            {
                Assert.Contains("物资入库统计【返厂】", b.Get("Stat/Stat_Materl_Import.aspx?Flag=INSTRM2"));
                var html = Import(b, "MI2", "INSTRM2");
                // With INSTRM2, the department return drops out of 一库, leaving 200. The factory
                // return E3 is subtracted in 二库: 250 − 50 = 200.
                Assert.Equal(new[] { "物资类别|一库|二库|合计", "办公用品|0|200|200", "卫生材料|200|0|200", "合计|200|200|400" }, Site.Rows(html));
                // Posting back with ck_Data set to count keeps the INSTRM2 branch. 二库 counts I2
                // and E3 as 2, and 一库 counts only I1.
                html = PostBack.Click(b, html, "", "ck_Data", "count");
                Assert.Equal(new[] { "物资类别|一库|二库|合计", "办公用品|0|2|2", "卫生材料|1|0|1", "合计|1|2|3" }, Site.Rows(html));
                var chart = PostBack.Click(b, html, "lb_Chart");
                Assert.Contains("物资入库统计图表", chart);
                Assert.Contains("value=\"二库\"", chart);
            }
        }
    }
}

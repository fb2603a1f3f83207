/*
 * Tests the drug stock statistic: the query page, its form posted to the show page whose grid sgv1
 * is compared row by row, the drug autocomplete, and presets saved and read back through AjaxPro.
 * The autocomplete test seeds hospital "1", so the codes are 1A and 1B. The empty test seeds
 * nothing.
 */
using System.Linq;
using Xunit;

namespace Web.Tests
{
    /// <summary>药品库存统计: the query page, its form posted to the show page, presets through AjaxPro.</summary>
    [Collection("site")]
    public class DrugStockTests
    {
        private readonly Site site;
        public DrugStockTests(Site site) { this.site = site; }

        private static void Seed(string h)
        {
            // drug_Class has no hospital column, so each class is inserted only when absent, which
            // lets every test call Seed.
            TestDb.Exec("insert into drug_Class(ClassCode, ClassName) select '1', '西药' where not exists (select 1 from drug_Class where ClassCode='1')");
            TestDb.Exec("insert into drug_Class(ClassCode, ClassName) select '2', '中成药' where not exists (select 1 from drug_Class where ClassCode='2')");
            TestDb.Exec("insert into G_B_Dept(HospitalID, DeptID, DeptName) values(@h, 'D1', '药剂科')", "@h", h);
            TestDb.Exec("insert into drug_Dict(DrugCode, DrugName, DrugFlag, PhoneticCode) values(@h || 'A', '阿莫西林', '1', 'AMXL'), (@h || 'B', '板蓝根', '2', 'BLG')", "@h", h);
            TestDb.Exec("insert into drug_Info(HospitalID, DrugCode, DrugSpec, Unit) values(@h, @h || 'A', '0.25g', '盒'), (@h, @h || 'B', '10g', '袋')", "@h", h);
            // Drug A has two 西药库 rows, 10 and 5, that are summed. B is split between 中药库 (7) and
            // 西药库 (2).
            TestDb.Exec(@"insert into drug_Stock(HospitalID, StockDept, StoreHouse, DrugCode, DrugSpec, Amount, WholesalePrice, RetailPrice) values
                (@h, 'D1', '西药库', @h || 'A', '0.25g', 10, 1.5, 2), (@h, 'D1', '西药库', @h || 'A', '0.25g', 5, 1.5, 2),
                (@h, 'D1', '中药库', @h || 'B', '10g', 7, 3, 4), (@h, 'D1', '西药库', @h || 'B', '10g', 2, 3, 4)", "@h", h);
        }

        private static string[] Show(Site.Browser b, string h, string con, string item, string group)
        {
            var html = b.Post("Stat/Stat_Drug_Stock_Show.aspx", "tb_Form_Stitle", "", "tb_Form_HospitalID", h, "tb_Form_Con", con,
                "tb_Form_SItem", item, "tb_Form_Group", group, "tb_Form_StrCondition", "库存科室,药剂科", "h_itemName", "", "h_groupName", "");
            return Site.Grid(html, "sgv1").Select(r => string.Join("|", r)).ToArray();
        }

        [Fact]
        public void StockByStoreHouseGroupedByClassWithSubtotalsAndTotal()
        {
            Seed("DS1");
            using (var b = site.Open("DS1"))
            {
                Assert.Contains("Stat_Drug_Stock_Show.aspx", b.Get("Stat/Stat_Drug_Stock.aspx"));
                var rows = Show(b, "DS1", " and s.StockDept = 'D1'", "STOREHOUSE", "DRUGCLASS");
                // 中成药 (B, 3/4): 7 in 中药库 gives 21|28 and 2 in 西药库 gives 6|8, a subtotal of
                // 9|27|36. 西药 (A) is 15 at 1.5/2, giving 22.5|30.
                Assert.Equal(new[]
                {
                    "药品类别|药库/药房|数量|进价金额|零售金额",
                    "中成药|中药库|7|21|28",
                    "西药库|2|6|8",
                    "小计|9|27|36",
                    "西药|西药库|15|22.5|30",
                    "小计|15|22.5|30",
                    "|合计|24|49.5|66",
                }, rows);
            }
        }

        [Fact]
        public void ClassBreakdownHasNoSubtotalsAndShares()
        {
            Seed("DS2");
            using (var b = site.Open("DS2"))
            {
                var rows = Show(b, "DS2", "", "DRUGCLASS", "STOREHOUSE");
                // Shares follow quantity: 9/24=37.5% shows as 38.00% and 15/24=62.5% as 62.00%, so
                // the two still sum to 100%.
                Assert.Equal(new[] { "药品类别|数量|进价金额|零售金额|所占百分比", "中成药|9|27|36|38.00%", "西药|15|22.5|30|62.00%", "合计|24|49.5|66|100%" }, rows);
            }
        }

        [Fact]
        public void DrugPickedByAutocompleteNarrowsTheStock()
        {
            Seed("1");
            using (var b = site.Open("1"))
            {
                b.Get("Stat/Stat_Drug_Stock.aspx");
                // BLG matches 板蓝根's PhoneticCode, and the answer pairs code 1B with its name.
                var found = b.Get("AutoComplete.axd?page=%7e%2fStat%2fStat_Drug_Stock.aspx&id=ACT_DrugName&q=BLG");
                Assert.Contains("[\"1B\",\"板蓝根\"]", found);
                var rows = Show(b, "1", " and s.StoreHouse = '西药库' and s.DrugCode = '1B'", "DRUGNAME", "no");
                // The total row leaves name, spec and unit empty.
                Assert.Equal(new[] { "药品名称|规格|单位|数量|进价金额|零售金额", "板蓝根|10g|袋|2|6|8", "|||2|6|8" }, rows);
            }
        }

        [Fact]
        public void NoMatchingStockShowsTheEmptyTotal()
        {
            using (var b = site.Open("DS-none"))
            {
                var rows = Show(b, "DS-none", "", "STOREHOUSE", "DRUGCLASS");
                // With no rows, the total row has empty sums rather than zeros.
                Assert.Equal(new[] { "药品类别|药库/药房|数量|进价金额|零售金额", "|合计|||" }, rows);
            }
        }

        [Fact]
        public void PresetSavedThroughThePageIsListedAfterReload()
        {
            using (var b = site.Open())
            {
                b.Get("Stat/Stat_Drug_Stock.aspx");
                var saved = b.Ajax("Web.Stat.Stat_Drug_Stock", "Insert_G_S_Stat_User",
                    "{\"strSubSysID\":\"DRUG\",\"strSStatID\":\"药品库存\",\"strSItemID\":\"西药库存\",\"strSTitle\":\"西药\",\"strSelect\":\"\","
                    + "\"strWhere\":\" and s.StoreHouse = '西药库'\",\"strGroup\":\"DRUGCLASS\",\"strStatItem\":\"STOREHOUSE\",\"strHospitalID\":\"1\"}");
                Assert.Equal("{\"value\":true,\"error\":null}", saved);
                Assert.Contains("<option value=\"西药库存\">西药库存</option>", b.Get("Stat/Stat_Drug_Stock.aspx"));
                var row = b.Ajax("Web.Stat.Stat_Drug_Stock", "Get_G_S_Stat_User", "{\"strSubSysId\":\"DRUG\",\"strStatID\":\"药品库存\",\"strItemID\":\"西药库存\",\"strHospitalID\":\"1\"}");
                // The strGroup and strStatItem saved above come back as sGroup and SOrder.
                Assert.Contains("\"sGroup\":\"DRUGCLASS\",\"SOrder\":\"STOREHOUSE\"", row);
            }
        }
    }
}

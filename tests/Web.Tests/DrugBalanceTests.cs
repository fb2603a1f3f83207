/*
 * Checks the drug balance (结转) and dispensing statistics by posting query forms straight to their
 * show pages and comparing the rendered rows, with each row's cells joined by "|". Each test seeds
 * its own hospital id, so rows that other tests leave in the shared database stay out of its sums.
 */
using Xunit;

namespace Web.Tests
{
    /// <summary>药品结转统计 and 医嘱摆药统计: the query pages and their show pages.</summary>
    [Collection("site")]
    public class DrugBalanceTests
    {
        private readonly Site site;
        public DrugBalanceTests(Site site) { this.site = site; }

        /// <summary>
        /// Posts what the show page reads: the hospital, a ready SQL condition fragment, the
        /// statistic item and the grouping column. The title and the item and group display names
        /// are left empty.
        /// </summary>
        private static string Post(Site.Browser b, string page, string h, string con, string item, string group)
        {
            return b.Post("Stat/" + page, "tb_Form_Stitle", "", "tb_Form_HospitalID", h, "tb_Form_Con", con,
                "tb_Form_SItem", item, "tb_Form_Group", group, "tb_Form_StrCondition", "开始日期,2024-01-01", "h_itemName", "", "h_groupName", "");
        }

        [Fact]
        public void BalanceByClassGroupedByDeptInTheDateRange()
        {
            string h = "DB1";
            // The dept, class and drug names in the expected rows are not in these inserts, so
            // they depend on what DrugDb.Dict seeds for this hospital.
            DrugDb.Dict(h);
            // Only the three January 31 rows fall inside the posted range, so the February row
            // must not reach any sum.
            TestDb.Exec(@"insert into drug_Balance(HospitalID, StockDept, BalanceDate, DrugCode, DrugSpec, BeginAmount, BeginMoney, ImportAmount, ImportMoney,
                ExportAmount, ExportMoney, EndAmount, EndMoney) values
                (@h, 'W1', '2024-01-31 18:00:00', @h || 'A', '0.25g', 10, 20, 5, 10, 3, 6, 12, 24),
                (@h, 'W1', '2024-01-31 18:00:00', @h || 'B', '10g', 4, 16, 2, 8, 1, 4, 5, 20),
                (@h, 'W2', '2024-01-31 18:00:00', @h || 'A', '0.25g', 1, 2, 0, 0, 1, 2, 0, 0),
                (@h, 'W1', '2024-02-29 18:00:00', @h || 'A', '0.25g', 12, 24, 1, 2, 1, 2, 12, 24)", "@h", h);
            using (var b = site.Open(h))
            {
                Assert.Contains("Stat_Drug_Balance_Show.aspx", b.Get("Stat/Stat_Drug_Balance.aspx"));
                var rows = Site.Rows(Post(b, "Stat_Drug_Balance_Show.aspx", h,
                    " and b.BalanceDate >= '2024-01-01 00:00:00' and b.BalanceDate <= '2024-01-31 23:59:59'", "DRUGCLASS", "STOCKDEPT"));
                // W1 holds drug A (西药) with 10|20 and drug B (中成药) with 4|16, so its 小计 is 14
                // begin amount and 36 begin money. W2's single A row then brings the 合计 to 15|38.
                // A row that continues a group starts without the group's cell.
                Assert.Equal(new[]
                {
                    "库存科室|药品类别|期初数量|期初金额|入库数量|入库金额|出库数量|出库金额|期末数量|期末金额",
                    "内科药房|中成药|4|16|2|8|1|4|5|20",
                    "西药|10|20|5|10|3|6|12|24",
                    "小计|14|36|7|18|4|10|17|44",
                    "外科药房|西药|1|2|0|0|1|2|0|0",
                    "小计|1|2|0|0|1|2|0|0",
                    "|合计|15|38|7|18|5|12|17|44",
                }, rows);
            }
        }

        /// <summary>
        /// ReturnFlag '1' marks the returned row. The February row lies outside the March filter,
        /// so its 100 units must never appear.
        /// </summary>
        private static void SeedDispense(string h)
        {
            DrugDb.Dict(h);
            TestDb.Exec(@"insert into drug_Dispense(HospitalID, DispenseNo, StockDept, OrderDept, OrderDoctor, FeeType, DispenseDate, DrugCode, DrugSpec,
                Amount, WholesalePrice, RetailPrice, Fee, Cost, ReturnFlag) values
                (@h, '1', 'W1', 'O1', 'Y1', '自费', '2024-03-02 09:00:00', @h || 'A', '0.25g', 10, 1.5, 2, 20, 18, '0'),
                (@h, '2', 'W1', 'O1', 'Y1', '自费', '2024-03-03 09:00:00', @h || 'A', '0.25g', 2, 1.5, 2, 4, 3.6, '1'),
                (@h, '3', 'W1', 'O1', 'Y1', '医保', '2024-03-04 09:00:00', @h || 'A', '0.25g', 5, 1.6, 2, 10, 9, '0'),
                (@h, '4', 'W2', 'O2', 'Y2', '医保', '2024-03-05 09:00:00', @h || 'B', '10g', 3, 3, 4, 12, 12, '0'),
                (@h, '5', 'W1', 'O1', 'Y1', '自费', '2024-02-01 09:00:00', @h || 'A', '0.25g', 100, 1.5, 2, 200, 200, '0')", "@h", h);
        }

        private const string March = " and ds.DispenseDate >= '2024-03-01 00:00:00' and ds.DispenseDate <= '2024-03-31 23:59:59'";

        [Fact]
        public void DispenseByDrugAndPurchasePriceHasPurchaseAmountsAndOnlyATotal()
        {
            SeedDispense("DP1");
            using (var b = site.Open("DP1"))
            {
                Assert.Contains("Stat_Drug_DispenseMaster_Show.aspx", b.Get("Stat/Stat_Drug_Dispense.aspx"));
                var rows = Site.Rows(Post(b, "Stat_Drug_DispenseMaster_Show.aspx", "DP1", March, "DRUGNAME", "WholesalePrice"));
                // Drug A at price 1.5 dispenses 10 (purchase 10×1.5=15, fee 20, receivable 18) and
                // takes back 2 (3, 4, 3.6), so its 合计 block is dispensed minus returned:
                // 8|12|16|14.4. Grouping by price gives no 小计 rows, only the total.
                Assert.Equal(new[]
                {
                    "药品名称|进货价|摆药|退药|合计",
                    "单位|数量|进货金额|费用|应收费用|数量|进货金额|费用|应收费用|数量|进货金额|费用|应收费用",
                    "板蓝根|3|袋|3|9|12|12|0|0|0|0|3|9|12|12",
                    "阿莫西林|1.5|盒|10|15|20|18|2|3|4|3.6|8|12|16|14.4",
                    "阿莫西林|1.6|盒|5|8|10|9|0|0|0|0|5|8|10|9",
                    "|合计||18|32|42|39|2|3|4|3.6|16|29|38|35.4",
                }, rows);
            }
        }

        [Fact]
        public void DispenseByClassGroupedByDeptHasSubtotalsAndNoTotalAmount()
        {
            SeedDispense("DP2");
            using (var b = site.Open("DP2"))
            {
                var rows = Site.Rows(Post(b, "Stat_Drug_DispenseMaster_Show.aspx", "DP2", March, "DRUGCLASS", "STOCKDEPT"));
                // In W1, A's two March dispenses merge: 10+5=15 units, fee 30 and receivable 27.
                // Less the return of 4 and 3.6, that leaves 26 and 23.4. By class there are no
                // purchase columns, and the net block has no quantity.
                Assert.Equal(new[]
                {
                    "摆药科室|药品类别|摆药|退药|合计",
                    "数量|费用|应收费用|数量|费用|应收费用|费用|应收费用",
                    "内科药房|西药|15|30|27|2|4|3.6|26|23.4",
                    "小计|15|30|27|2|4|3.6|26|23.4",
                    "外科药房|中成药|3|12|12|0|0|0|12|12",
                    "小计|3|12|12|0|0|0|12|12",
                    "|合计|18|42|39|2|4|3.6|38|35.4",
                }, rows);
            }
        }
    }
}

/*
 * Tests the prescription dispensing statistic, posted straight to its show page, and the drug
 * sales pivot, reached by a cross-page post and through Get_Drug_Sale. The dispensing tests each
 * seed their own hospital and post separate date conditions for dispensed rows and for returns.
 * The sales tests share rows in hospital "1", seeded once per process. They check columns of order
 * dept by fee type, narrowed by insurance flag, manufacturer and essential flag.
 */
using System.Linq;
using BLL.Stat;
using Xunit;

namespace Web.Tests
{
    /// <summary>药品处方发药统计 (dispensed and returned blocks) and 药品销售统计 (the pivot behind a cross-page post).</summary>
    [Collection("site")]
    public class DrugRecipeTests
    {
        private readonly Site site;
        public DrugRecipeTests(Site site) { this.site = site; }

        private static void SeedRecipes(string h)
        {
            DrugDb.Dict(h);
            // R3, dated February, falls outside the March condition.
            TestDb.Exec(@"insert into drug_Recipe(HospitalID, RecipeNo, StockDept, OrderDept, OrderDoctor, FeeType, DispenseDate, DrugCode, DrugSpec, Amount, WholesalePrice, Fee) values
                (@h, 'R1', 'W1', 'O1', 'Y1', '自费', '2024-03-02 09:00:00', @h || 'A', '0.25g', 10, 1.5, 20),
                (@h, 'R1', 'W1', 'O1', 'Y1', '自费', '2024-03-02 09:00:00', @h || 'B', '10g', 2, 3, 8),
                (@h, 'R2', 'W1', 'O2', 'Y2', '医保', '2024-03-03 09:00:00', @h || 'A', '0.25g', 5, 1.6, 10),
                (@h, 'R3', 'W2', 'O1', 'Y1', '自费', '2024-02-01 09:00:00', @h || 'A', '0.25g', 4, 1.5, 8)", "@h", h);
            // R9 is in W2 with no matching dispense, yet it counts, since no stock dept is posted.
            TestDb.Exec(@"insert into drug_ReRecipe(HospitalID, RecipeNo, StockDept, OrderDept, OrderDoctor, FeeType, ReturnDate, DrugCode, DrugSpec, Amount, WholesalePrice, Fee) values
                (@h, 'R1', 'W1', 'O1', 'Y1', '自费', '2024-03-04 09:00:00', @h || 'A', '0.25g', 3, 1.5, 6),
                (@h, 'R9', 'W2', 'O1', 'Y1', '自费', '2024-03-05 09:00:00', @h || 'A', '0.25g', 1, 1.5, 2)", "@h", h);
        }

        private static string[] Recipe(Site.Browser b, string h, string item, string group)
        {
            // The dispensed block filters r.DispenseDate and the returned block filters
            // r.ReturnDate, each through its own field.
            return Site.Rows(b.Post("Stat/Stat_Drug_Recipe_Show.aspx", "Txt_Form_Stitle", "", "Txt_Form_HospitalID", h, "Txt_Form_Con", "",
                "Txt_Form_SItem", item, "Txt_Form_Group", group, "Txt_Form_TxtCon", "",
                "Txt_Form_sRecipeWhere", " and r.DispenseDate >= '2024-03-01 00:00:00' and r.DispenseDate <= '2024-03-31 23:59:59'",
                "Txt_Form_sReRecipeWhere", " and r.ReturnDate >= '2024-03-01 00:00:00' and r.ReturnDate <= '2024-03-31 23:59:59'", "h_itemName", "", "h_groupName", ""));
        }

        [Fact]
        public void RecipesByDrugAndPurchasePriceWithDispensedReturnedAndTotalBlocks()
        {
            SeedRecipes("RC1");
            using (var b = site.Open("RC1"))
            {
                Assert.Contains("Stat_Drug_Recipe_Show.aspx", b.Get("Stat/Stat_Drug_Recipe.aspx"));
                // The 次数 counts match distinct prescription numbers: 阿莫西林 has R1 and R2, and the
                // total counts R1 once. A at 1.5 dispenses 10 and takes back 3+1=4 over two
                // returns, so it nets 6|9|12. The total row's unit is left empty.
                Assert.Equal(new[]
                {
                    "药品名称|进货价|发药|退药|合计",
                    "次数|数量|单位|进货金额|费用|次数|数量|进货金额|费用|数量|进货金额|费用",
                    "板蓝根|3|1|2|袋|6|8|0|0|0|0|2|6|8",
                    "小计|1|2|袋|6|8|0|0|0|0|2|6|8",
                    "阿莫西林|1.5|1|10|盒|15|20|2|4|6|8|6|9|12",
                    "1.6|1|5|盒|8|10|0|0|0|0|5|8|10",
                    "小计|2|15|盒|23|30|2|4|6|8|11|17|22",
                    "|合计|2|17||29|38|2|4|6|8|13|23|30",
                }, Recipe(b, "RC1", "DRUGCODE", "WHOLESALEPRICE"));
            }
        }

        [Fact]
        public void RecipesByOrderDeptHaveNoUnitOrPurchaseAmounts()
        {
            SeedRecipes("RC2");
            using (var b = site.Open("RC2"))
            {
                // 内科 is R1 alone, with 12 units and fee 28, plus both returns of 4 units and fee
                // 8, so it nets 8|20.
                Assert.Equal(new[]
                {
                    "开单科室|发药|退药|合计",
                    "次数|数量|费用|次数|数量|费用|数量|费用",
                    "内科|1|12|28|2|4|8|8|20",
                    "外科|1|5|10|0|0|0|5|10",
                    "合计|2|17|38|2|4|8|13|30",
                }, Recipe(b, "RC2", "ORDERDEPT", "no"));
            }
        }

        /// <summary>
        /// Lock and flag run SeedSales once, since inserting its fixed rows again would double the
        /// sums.
        /// </summary>
        private static readonly object seeded = new object();
        private static bool sales;

        /// <summary>Sales of the session's hospital "1", under names of these tests' own (seeded once).</summary>
        private static void SeedSales()
        {
            lock (seeded)
            {
                if (sales) return;
                sales = true;
            }
            TestDb.Exec("insert into drug_Dict(DrugCode, DrugName, DrugFlag) values('SLA', '销售甲药', '1'), ('SLB', '销售乙药', '2')");
            // SLA is made by SLM1 and is essential, while SLB has no essential flag; the narrowing
            // test relies on both.
            TestDb.Exec("insert into drug_Info(HospitalID, DrugCode, DrugSpec, Unit, ManufacturerID, Essentialflag) values('1', 'SLA', '1s', '盒', 'SLM1', '1'), ('1', 'SLB', '1s', '瓶', 'SLM2', null)");
            TestDb.Exec("insert into G_B_Dept(HospitalID, DeptID, DeptName) values('1', 'SLW', '销售药房'), ('1', 'SLO1', '销售内科'), ('1', 'SLO2', '销售外科')");
            TestDb.Exec("insert into drug_Stock(HospitalID, StockDept, DrugCode, DrugSpec, Amount) values('1', 'SLW', 'SLA', '1s', 1)");
            // S2 alone has InsureFlag '2'. S5, dated June, falls outside May.
            TestDb.Exec(@"insert into drug_Recipe(HospitalID, RecipeNo, StockDept, OrderDept, FeeType, InsureFlag, RecipeDate, DrugCode, DrugSpec, Amount, Fee) values
                ('1', 'S1', 'SLW', 'SLO1', '自费', '1', '2024-05-02 09:00:00', 'SLA', '1s', 1, 10),
                ('1', 'S2', 'SLW', 'SLO1', '医保', '2', '2024-05-03 09:00:00', 'SLA', '1s', 2, 20),
                ('1', 'S3', 'SLW', 'SLO2', '自费', '1', '2024-05-04 09:00:00', 'SLB', '1s', 1, 5),
                ('1', 'S4', 'SLW', 'SLO2', '医保', '1', '2024-05-05 09:00:00', 'SLA', '1s', 1, 7),
                ('1', 'S5', 'SLW', 'SLO1', '自费', '1', '2024-06-02 09:00:00', 'SLA', '1s', 9, 100)");
        }

        private const string May = " and z.stockDept='SLW' and z.RecipeDate>='2024-05-01 00:00:00' and z.RecipeDate<'2024-05-31 23:59:59'";

        [Fact]
        public void SalesByDrugAcrossOrderDeptsAndFeeTypesThroughTheCrossPagePost()
        {
            SeedSales();
            using (var b = site.Open())
            {
                var fields = DrugDb.Hidden(b.Get("Stat/Stat_Drug_Sale.aspx"));
                fields.AddRange(new[] { "DDL_StockDept", "SLW", "DateType", "rbn_RecipeDate", "Txt_StartDate", "2024-05-01 00:00:00", "Txt_EndDate", "2024-05-31 23:59:59",
                    "DDL_FeeType", "", "DDL_DrugClass", "", "DDL_Pharmacology", "", "DDL_DrugToxin", "", "DDL_DrugForm", "", "DDL_Essentialflag", "",
                    "Rbl_StatItem1", "ORDERDEPT", "Rbl_StatItem2", "FEETYPE", "Rbl_StatItem3", "DRUGNAME", "Lb_Stat", "统计" });
                // Cells hold fees. 销售内科 has 医保 20 (S2) and 自费 10 (S1); 销售外科 has 医保 7 (S4) and 自费 5
                // (S3). That makes 销售甲药 20+10+7=37 and the grand total 42.
                Assert.Equal(new[]
                {
                    "药品名称|销售内科|销售外科|合计",
                    "医保|自费|医保|自费",
                    "销售乙药|0|0|0|5|5",
                    "销售甲药|20|10|7|0|37",
                    "合计|20|10|7|5|42",
                }, Site.Rows(b.Post("Stat/Stat_Drug_Sale_Bottom.aspx", fields.ToArray())));
            }
        }

        [Fact]
        public void SalesNarrowedByInsuranceManufacturerAndEssentialFlag()
        {
            SeedSales();
            string fields = "", sql = "";
            // Insurance flag "1" drops S2, so 销售内科 医保 is 0 and 西药 sums 10+7=17. The fields value
            // gives each column level's title and values, with the levels joined by "|".
            var dt = Stat_Drug.Get_Drug_Sale("1", May, "1", "ORDERDEPT", "FEETYPE", "DRUGCLASS", "1", "", ref fields, "", "", ref sql);
            Assert.Equal("开单科室,销售内科,销售外科|费别,医保,自费", fields);
            Assert.Equal(new[] { "中成药|0|0|0|5|5", "西药|0|10|7|0|17", "|0|10|7|5|22" },
                dt.Rows.Cast<System.Data.DataRow>().Select(r => string.Join("|", r.ItemArray)).ToArray());

            // Flag "2" keeps only S2, and maker SLM1 with essential "1" keeps SLA, so a single
            // cell of 20 remains and fields lists only that dept and fee type.
            dt = Stat_Drug.Get_Drug_Sale("1", May, "1", "ORDERDEPT", "FEETYPE", "DRUGNAME", "2", "", ref fields, "SLM1", "1", ref sql);
            Assert.Equal("开单科室,销售内科|费别,医保", fields);
            Assert.Equal(new[] { "销售甲药|20|20", "|20|20" }, dt.Rows.Cast<System.Data.DataRow>().Select(r => string.Join("|", r.ItemArray)).ToArray());
        }
    }
}

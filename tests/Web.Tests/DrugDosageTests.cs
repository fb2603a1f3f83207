/*
 * Tests the drug usage ranking and the doctors' drug-share statistic, both through the pages and
 * by calling Stat_Drug directly. The ranking tests share prescriptions and one return in hospital
 * "1", which the default session uses, inserted once per process. Their page tests take the query
 * page's hidden fields, add the form inputs and post them on. The drug-share tests seed their own
 * hospital's outpatient bills and inpatient costs.
 */
using System.Data;
using System.Linq;
using BLL.Stat;
using Xunit;

namespace Web.Tests
{
    /// <summary>药品用量统计 (top-N ranking behind a cross-page post, its drill-down) and 医生开方药占比统计 (query string).</summary>
    [Collection("site")]
    public class DrugDosageTests
    {
        private readonly Site site;
        public DrugDosageTests(Site site) { this.site = site; }

        /// <summary>
        /// Lock and flag keep SeedDosage to a single run. Its rows use fixed ids in hospital "1",
        /// so a second run would insert them again and double every sum asserted.
        /// </summary>
        private static readonly object seeded = new object();
        private static bool dosage;

        /// <summary>Prescriptions of the session's hospital "1", under names of these tests' own (seeded once).</summary>
        private static void SeedDosage()
        {
            lock (seeded)
            {
                if (dosage) return;
                dosage = true;
            }
            TestDb.Exec("insert into drug_Dict(DrugCode, DrugName, DrugFlag) values('DSA', '用量甲药', '1'), ('DSB', '用量乙药', '1'), ('DSC', '用量丙药', '2')");
            // DSA and DSC share maker DSM1 and DSB alone has DSM2, which the manufacturer
            // narrowing relies on.
            TestDb.Exec("insert into drug_Info(HospitalID, DrugCode, DrugSpec, Unit, ManufacturerID) values('1', 'DSA', '1s', '盒', 'DSM1'), ('1', 'DSB', '1s', '瓶', 'DSM2'), ('1', 'DSC', '1s', '袋', 'DSM1')");
            TestDb.Exec("insert into drug_Manufacturer(HospitalID, ManufacturerID, ManufacturerName) values('1', 'DSM1', '用量甲厂'), ('1', 'DSM2', '用量乙厂')");
            TestDb.Exec("insert into G_B_Dept(HospitalID, DeptID, DeptName) values('1', 'DSW', '用量药房'), ('1', 'DSO1', '用量内科'), ('1', 'DSO2', '用量外科')");
            TestDb.Exec("insert into G_B_Worker(HospitalID, WorkerID, Name) values('1', 'DSY1', '用量张'), ('1', 'DSY2', '用量李')");
            TestDb.Exec("insert into drug_Stock(HospitalID, StockDept, DrugCode, DrugSpec, Amount) values('1', 'DSW', 'DSA', '1s', 1)");
            // D3 alone has InsureFlag '2'. D5 is in August, outside the July condition, so its 100
            // units and fee 1000 must never show.
            TestDb.Exec(@"insert into drug_Recipe(HospitalID, RecipeNo, StockDept, OrderDept, OrderDoctor, FeeType, InsureFlag, RecipeDate, DispenseDate, DrugCode, DrugSpec, Amount, Fee) values
                ('1', 'D1', 'DSW', 'DSO1', 'DSY1', '自费', '1', '2024-07-02 09:00:00', '2024-07-02 10:00:00', 'DSA', '1s', 10, 20),
                ('1', 'D2', 'DSW', 'DSO2', 'DSY2', '医保', '1', '2024-07-03 09:00:00', '2024-07-03 10:00:00', 'DSA', '1s', 5, 10),
                ('1', 'D3', 'DSW', 'DSO1', 'DSY1', '自费', '2', '2024-07-04 09:00:00', '2024-07-04 10:00:00', 'DSB', '1s', 8, 80),
                ('1', 'D4', 'DSW', 'DSO2', 'DSY2', '自费', '1', '2024-07-05 09:00:00', '2024-07-05 10:00:00', 'DSC', '1s', 20, 4),
                ('1', 'D5', 'DSW', 'DSO1', 'DSY1', '自费', '1', '2024-08-05 09:00:00', '2024-08-05 10:00:00', 'DSB', '1s', 100, 1000)");
            // D1's return was prescribed in July but returned on August 6, so the chosen date type
            // decides whether it counts.
            TestDb.Exec(@"insert into drug_ReRecipe(HospitalID, RecipeNo, StockDept, OrderDept, OrderDoctor, FeeType, InsureFlag, RecipeDate, ReturnDate, DrugCode, DrugSpec, Amount, Fee) values
                ('1', 'D1', 'DSW', 'DSO1', 'DSY1', '自费', '1', '2024-07-02 09:00:00', '2024-08-06 10:00:00', 'DSA', '1s', 3, 6)");
        }

        private const string July = " and d.stockDept='DSW' and d.RecipeDate>='2024-07-01 00:00:00' and d.RecipeDate<'2024-07-31 23:59:59'";

        [Fact]
        public void TopDrugsByAmountWithTheirTopDoctorsThroughTheCrossPagePost()
        {
            SeedDosage();
            using (var b = site.Open())
            {
                // Hidden gives a flat list that alternates field name and value, which is why a
                // value is found at its name's index plus one.
                var fields = DrugDb.Hidden(b.Get("Stat/Stat_Drug_Dosage_ByDoctor.aspx"));
                fields.AddRange(new[] { "DDL_StockDept", "DSW", "DateType", "rbn_RecipeDate", "Txt_StartDate", "2024-07-01 00:00:00", "Txt_EndDate", "2024-07-31 23:59:59",
                    "DDL_FeeType", "", "DDL_Pharmacology", "", "DDL_DrugToxin", "", "DDL_DrugForm", "", "DDL_Essentialflag", "",
                    "Txt_Num", "2", "Rbl_StatOrder", "数量", "Rbl_StatItem", "医生", "Txt_StatTopNum", "2", "Lb_Stat", "统计" });
                // July quantities are DSC 20, DSA 10+5=15 and DSB 8, so DSB drops out of the top
                // 2. DSC has one doctor, so its second doctor's cells stay empty. Data rows start
                // with drug code and spec ahead of the headed columns.
                Assert.Equal(new[]
                {
                    "|合计|排名情况（医生前2名）",
                    "名次|药品名称|数量|单位|金额|医生1|数量1|金额1|医生2|数量2|金额2",
                    "DSC|1s|1|用量丙药|20|袋|4|用量李|20|4|||",
                    "DSA|1s|2|用量甲药|15|盒|30|用量张|10|20|用量李|5|10",
                }, Site.Rows(b.Post("Stat/Stat_Drug_Dosage_ByDoctor_Bottom.aspx", fields.ToArray())));

                // 生产厂家 picked in the look-up: its id narrows the ranking to that maker's drugs
                fields[fields.IndexOf("Hidden_Manufacturer") + 1] = "DSM2";
                fields.AddRange(new[] { "Txt_Manufacturer", "用量乙厂" });
                var rows = Site.Rows(b.Post("Stat/Stat_Drug_Dosage_ByDoctor_Bottom.aspx", fields.ToArray()));
                // Only DSB is made by DSM2, so the two header rows are followed by a single data
                // row.
                Assert.Equal(3, rows.Length);
                Assert.StartsWith("DSB|1s|1|用量乙药|", rows[2]);
            }
        }

        /// <summary>
        /// Joins each DataRow's values with "|", so business-layer tables compare like page rows.
        /// </summary>
        private static string[] Rows(DataTable dt)
        {
            return dt.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)).ToArray();
        }

        [Fact]
        public void RankingByCostNarrowedByInsuranceAndManufacturer()
        {
            SeedDosage();
            // By cost, with insurance flag "0", nothing is narrowed: DSB's 80 ranks above DSA's
            // 20+10=30, and DSC's 4 falls outside the top 2.
            Assert.Equal(new[] { "DSB|1s|1|用量乙药|8|瓶|80", "DSA|1s|2|用量甲药|15|盒|30" }, Rows(Stat_Drug.Get_Drug_Dosage_ByDoctor("1", 2, July, "cost", "0", "orderDept", "")));
            // Detail2 returns a flat comma list of group name, quantity and cost for each of the
            // drug's top groups.
            Assert.Equal("用量内科,10,20,用量外科,5,10", Stat_Drug.Get_Drug_Dosage_ByDoctor_Detail2("1", 3, "DSA", "1s", July, "orderDept", "0", "cost"));
            Assert.Equal("自费,20,4", Stat_Drug.Get_Drug_Dosage_ByDoctor_Detail2("1", 1, "DSC", "1s", July, "FeeType", "0", "cost"));
            // Flag "1" drops DSB, whose only July row has InsureFlag '2', so DSC moves up to
            // second.
            Assert.Equal(new[] { "DSA|1s|1|用量甲药|15|盒|30", "DSC|1s|2|用量丙药|20|袋|4" }, Rows(Stat_Drug.Get_Drug_Dosage_ByDoctor("1", 2, July, "cost", "1", "", "")));
            Assert.Equal(new[] { "DSB|1s|1|用量乙药|8|瓶|80" }, Rows(Stat_Drug.Get_Drug_Dosage_ByDoctor("1", 5, July, "amount", "0", "", "DSM2")));
        }

        [Fact]
        public void DrillDownShowsEachDoctorsDispensedReturnedAndNetAmounts()
        {
            SeedDosage();
            using (var b = site.Open())
            {
                var fields = DrugDb.Hidden(b.Get("Stat/Stat_Drug_Dosage_ByDoctor_Detail.aspx?Flag=0&DrugCode=DSA&DrugSpec=1s&OrderDoctor="));
                // Steps over the name/value pairs to overwrite the page's hidden date type and
                // range before searching.
                for (int i = 0; i < fields.Count; i += 2)
                {
                    if (fields[i] == "Hidden_DateType") fields[i + 1] = "2";
                    if (fields[i] == "Hidden_startDate") fields[i + 1] = "2024-07-01 00:00:00";
                    if (fields[i] == "Hidden_stopDate") fields[i + 1] = "2024-08-31 23:59:59";
                }
                fields.AddRange(new[] { "Btn_Search", "查询" });
                // With date type 2 and the range running to August 31, the August 6 return is
                // counted: 用量张 has 10 dispensed less 3 returned, giving 7.
                Assert.Equal(new[] { "开单医生|发药数量|退药数量|实际用量", "用量张|10|3|7", "用量李|5|0|5" },
                    Site.Rows(b.Post("Stat/Stat_Drug_Dosage_ByDoctor_Detail.aspx?Flag=0&DrugCode=DSA&DrugSpec=1s&OrderDoctor=", fields.ToArray())));
            }
            // by prescription date the return (prescribed in July) counts in July; by dispensing date it falls in August
            Assert.Equal(new[] { "DSY1|用量张|10|3" }, Rows(Stat_Drug.Get_DrugDosge("1", "0", "DSY1", "DSA", "1s", "1", "2024-07-01", "2024-07-31", "DSW")));
            // Here type "2" over July alone drops the return that type "1" kept, which ties "1" to
            // prescription dates and "2" to dispensing and return dates.
            Assert.Equal(new[] { "DSY1|用量张|10|0" }, Rows(Stat_Drug.Get_DrugDosge("1", "0", "DSY1", "DSA", "1s", "2", "2024-07-01", "2024-07-31", "DSW")));
        }

        private static void SeedFees(string h)
        {
            DrugDb.Dict(h);
            TestDb.Exec(@"insert into obill_recipe_master(hospitalID, VisitNo, RecipeNo, oBillID, visitDate, OrderDept, OrderDoctor) values
                (@h, 'V1', 'R1', 'B1', '2024-03-02 09:00:00', 'O1', 'Y1'), (@h, 'V2', 'R2', 'B2', '2024-03-03 09:00:00', 'O2', 'Y2'),
                (@h, 'V3', 'R3', 'B3', '2024-04-01 09:00:00', 'O1', 'Y1')", "@h", h);
            // Expected rows read PriceClass '1', '2' and '3' as 西药, 中成药 and 草药, while 'Z' counts
            // only toward the whole fee. V3 is in April, so its 999 stays out.
            TestDb.Exec(@"insert into obill_recipe_detail(hospitalID, VisitNo, RecipeNo, oBillID, PriceClass, Fee) values
                (@h, 'V1', 'R1', 'B1', '1', 30), (@h, 'V1', 'R1', 'B1', '3', 20), (@h, 'V1', 'R1', 'B1', 'Z', 50),
                (@h, 'V2', 'R2', 'B2', '2', 10), (@h, 'V2', 'R2', 'B2', 'Z', 30), (@h, 'V3', 'R3', 'B3', '1', 999)", "@h", h);
            TestDb.Exec(@"insert into pat_cost_detail(hospitalID, PatientID, PriceClass, BillDate, Fee, OrderDept, OrderDoctor) values
                (@h, 'P1', '1', '2024-03-02 09:00:00', 60, 'O1', 'Y1'), (@h, 'P1', 'Z', '2024-03-02 09:00:00', 140, 'O1', 'Y1'),
                (@h, 'P2', '3', '2024-03-05 09:00:00', 10, 'O2', 'Y2'), (@h, 'P2', 'Z', '2024-03-05 09:00:00', 10, 'O2', 'Y2')", "@h", h);
        }

        [Fact]
        public void OutpatientDrugShareByDoctorFromTheQueryString()
        {
            SeedFees("AS1");
            using (var b = site.Open("AS1"))
            {
                Assert.Contains("Stat_DrugsASTotal_ByDoctor_Bottom.aspx", b.Get("Stat/Stat_DrugsASTotal_ByDoctor.aspx"));
                // For 内科, 30 (西药) plus 20 (草药) makes 50 out of 100, which is 50%. For 外科, 10 out
                // of 10+30=40 is 25%. The -1 ids take every dept and doctor.
                Assert.Equal(new[]
                {
                    "开单科室|开单医生|药占比|药品类别比",
                    "药品费用|全部费用|比例(%)|西药|中成药|草药",
                    "内科|张医生|50|100|50|30|0|20",
                    "外科|李医生|10|40|25|0|10|0",
                }, Site.Rows(b.Get("Stat/Stat_DrugsASTotal_ByDoctor_Bottom.aspx?Flag=1&HospitalID=AS1&InOutFlag=false&StartDate=2024-03-01%2000:00:00"
                    + "&EndDate=2024-03-31%2023:59:59&DeptID=-1&OrderDoctorID=-1&CbxFlag=0"), "grv"));
            }
        }

        [Fact]
        public void DrugShareWithoutHerbsForInpatientsOfADept()
        {
            SeedFees("AS2");
            // Flag "1" takes the herb fee of 20 out of the drug fee but not out of the total,
            // giving 30 of 100. The 草药 column still shows 20.
            Assert.Equal(new[] { "内科|张医生|30|100|30|30|0|20" },
                Rows(Stat_Drug.DrugAsTotalByDoctor(false, "2024-03-01", "2024-03-31 23:59:59", "O1", "-1", "1", "AS2")));
            // Inpatient costs: 张医生 has 60 out of 60+140=200, which is 30%. 李医生's only drug fee is
            // herbs, so his drug fee is 0 out of 20.
            Assert.Equal(new[] { "内科|张医生|60|200|30|60|0|0", "外科|李医生|0|20|0|0|0|10" },
                Rows(Stat_Drug.DrugAsTotalByDoctor(true, "2024-03-01", "2024-03-31 23:59:59", "", "", "1", "AS2")));
        }
    }
}

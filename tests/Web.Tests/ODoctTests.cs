/*
 * Drives the outpatient doctor statistics pages end to end. Each test seeds rows under its own
 * hospital ID into the shared test database, opens a browser signed in to that hospital and loads
 * the query page. It then posts the query form straight to the show page and compares the rendered
 * grid line by line. Postbacks switch the measure, open the chart or print view, and one test
 * calls the BLL directly to check the pivot table and the SQL it hands back. RegistTests reuses
 * SeedPeople and SeedRegist, so these rows also underpin its expectations.
 */
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using BLL.Stat;
using Xunit;

namespace Web.Tests
{
    /// <summary>门诊会诊、门诊接诊（图表）、开方费用（打印）: query page, the form posted to the show page, its postbacks.</summary>
    [Collection("site")]
    public class ODoctTests
    {
        private readonly Site site;
        public ODoctTests(Site site) { this.site = site; }

        /// <summary>
        /// Adds two departments (K1 内科, K2 外科) and two workers (W1 张医生 with title T1, W2 李医生 with
        /// T2); the grids below show these names where the seeded rows hold only the IDs.
        /// </summary>
        internal static void SeedPeople(string h)
        {
            TestDb.Exec("insert into G_B_Dept(HospitalID, DeptID, DeptName) values(@h, 'K1', '内科'), (@h, 'K2', '外科')", "@h", h);
            TestDb.Exec("insert into G_B_Worker(HospitalID, WorkerID, Name, TitleCode) values(@h, 'W1', '张医生', 'T1'), (@h, 'W2', '李医生', 'T2')", "@h", h);
        }

        /// <summary>
        /// Four registrations: R1–R3 fall in May (R2 registered 05-01 but visited 05-02), and R4 is
        /// in June with no bill. Recipe fees per visit come out as V1 6.5, V2 4 + 2 = 6 and V3 13,
        /// which is what the fee measures sum.
        /// </summary>
        internal static void SeedRegist(string h)
        {
            SeedPeople(h);
            TestDb.Exec(@"insert into Regist_Master(HospitalID, RegistNo, VisitNo, Sex, Age, FeeType, RegistID, RegistType, TimeSlice, DeptID, DoctorID, RegistOperator,
                RegistDate, VisitDate, RegistFee, ClinicFee, ExtensionFee, oBillID) values
                (@h, 'R1', 'V1', '男', 30, '自费', '普通号', '普通门诊', '上午', 'K1', 'W1', 'W2', '2024-05-01 08:10:00', '2024-05-01 08:10:00', 1, 5, 0.5, 'B1'),
                (@h, 'R2', 'V2', '女', 40, '医保', '普通号', '普通门诊', '下午', 'K1', 'W1', 'W2', '2024-05-01 13:10:00', '2024-05-02 13:10:00', 1, 5, 0, 'B2'),
                (@h, 'R3', 'V3', '女', 50, '医保', '专家号', '专家门诊', '上午', 'K2', 'W2', 'W2', '2024-05-02 08:10:00', '2024-05-02 08:10:00', 3, 10, 0, 'B3'),
                (@h, 'R4', 'V4', '男', 60, '自费', '普通号', '普通门诊', '上午', 'K1', 'W1', 'W2', '2024-06-01 08:10:00', '2024-06-01 08:10:00', 1, 5, 0, null)", "@h", h);
            TestDb.Exec("insert into obill_recipe_detail(hospitalID, VisitNo, RecipeNo, oBillID, Fee) values(@h, 'V1', 'X', 'B1', 6.5), (@h, 'V2', 'X', 'B2', 4), (@h, 'V2', 'Y', 'B2', 2), (@h, 'V3', 'X', 'B3', 13)", "@h", h);
        }

        /// <summary>
        /// Posts the show page's form fields as the query page would submit them; the 开始日期 text in
        /// StrCondition is what the print view later shows as its date.
        /// </summary>
        private static string Show(Site.Browser b, string page, string h, string con, string item, string group, string itemName = "", string groupName = "")
        {
            return b.Post("Stat/" + page, "tb_Form_Stitle", "", "tb_Form_HospitalID", h, "tb_Form_Con", con, "tb_Form_SItem", item,
                "tb_Form_Group", group, "tb_Form_StrCondition", "开始日期,2024-05-01", "h_itemName", itemName, "h_groupName", groupName);
        }

        [Fact]
        public void ConsultationsByDeptGroupedByFeeType()
        {
            SeedPeople("OC1");
            // G_S_Title has no hospital column and the database is shared, so the row is only
            // inserted if it is absent.
            TestDb.Exec("insert into G_S_Title(TitleCode, TitleName) select 'T1', '主任医师' where not exists (select 1 from G_S_Title where TitleCode='T1')");
            // C4 is billed in April and is cut by the C_FeeDate condition, leaving C1–C3.
            TestDb.Exec(@"insert into oDoct_Consultation(HospitalID, ConsultationNo, Sex, Age, FeeType, ApplyDept, ApplyDoctor, ConsultationDept, ConsultationDoctor, VisitDate, C_FeeDate, Fee) values
                (@h, 'C1', '男', 30, '自费', 'K1', 'W1', 'K2', 'W2', '2024-05-01 09:00:00', '2024-05-01 10:00:00', 20),
                (@h, 'C2', '女', 40, '医保', 'K1', 'W1', 'K2', 'W2', '2024-05-02 09:00:00', '2024-05-02 10:00:00', 30),
                (@h, 'C3', '女', 50, '医保', 'K2', 'W2', 'K1', 'W1', '2024-05-03 09:00:00', '2024-05-03 10:00:00', 50),
                (@h, 'C4', '女', 50, '医保', 'K2', 'W2', 'K1', 'W1', '2024-04-03 09:00:00', '2024-04-03 10:00:00', 70)", "@h", "OC1");
            using (var b = site.Open("OC1"))
            {
                Assert.Contains("<option value=\"T1\">主任医师</option>", b.Get("Stat/Stat_ODoct_Consultation.aspx"));
                // Worked: 医保 holds C3 (consulted by K1 内科, 50) and C2 (K2 外科, 30), subtotal 2|80;
                // 自费 holds C1 (外科, 20); the grand total 3|100 sits under an empty group cell.
                var rows = Site.Rows(Show(b, "Stat_ODoct_Consultation_Show.aspx", "OC1", " and c.C_FeeDate >= '2024-05-01 00:00:00'", "CONSULTATIONDEPT", "FEETYPE"));
                Assert.Equal(new[]
                {
                    "费别|会诊科室|会诊人次|会诊费用",
                    "医保|内科|1|50", "外科|1|30", "小计|2|80",
                    "自费|外科|1|20", "小计|1|20",
                    "|合计|3|100",
                }, rows);
            }
        }

        [Fact]
        public void ReceptionsPivotByTimeSliceSwitchesMeasureAndCharts()
        {
            SeedRegist("OR1");
            using (var b = site.Open("OR1"))
            {
                Assert.Contains("Stat_ODoct_Regist_Show.aspx", b.Get("Stat/Stat_oDoct_Regist.aspx"));
                // The RegistDate bound drops R4. 张医生 had R1 上午 and R2 下午 in 内科 (1|1|2); 李医生 had R3
                // 上午 in 外科 (1|0|1).
                var html = Show(b, "Stat_ODoct_Regist_Show.aspx", "OR1", " and r.RegistDate <= '2024-05-31 23:59:59'", "ONDUTYDOCTOR", "TIMESLICE", "医生", "时段");
                Assert.Equal(new[] { "科室|医生|上午|下午|合计", "内科|张医生|1|1|2", "外科|李医生|1|0|1", "|合计|2|1|3" }, Site.Rows(html));

                // Checking the ck_Data option whose value is fee re-sums the recipe fees instead
                // of counting: 上午 is 6.5 (V1) and 13 (V3), 下午 is 6 (V2), so the total row is
                // 19.5|6|25.5.
                html = PostBack.Click(b, html, "ck_Data$1", "ck_Data", "fee");
                Assert.Equal(new[] { "科室|医生|上午|下午|合计", "内科|张医生|6.5|6|12.5", "外科|李医生|13|0|13", "|合计|19.5|6|25.5" }, Site.Rows(html));

                var chart = PostBack.Click(b, html, "lb_Chart");
                // The chart page offers the pivot's value columns as selectable series, the total
                // column included.
                Assert.Equal(new[] { "上午", "下午", "合计" }, Regex.Matches(chart, "<label for=\"ck_Items_\\d+\">([^<]*)</label>").Cast<Match>().Select(m => m.Groups[1].Value));
                // A second lb_Chart click renders the chart data, where 上午's row carries each
                // doctor's fee, 6.5 and 13.
                var image = PostBack.Click(b, chart, "lb_Chart");
                Assert.Contains("<tr><td>上午</td><td>6.5</td><td>13</td></tr>", image);
            }
        }

        [Fact]
        public void RegistMeasuresCountOrSumAndWithoutGroupShowAll()
        {
            SeedRegist("OR2");
            string sql = "";
            string con = " and r.RegistDate <= '2024-05-31 23:59:59'";
            // Called directly with count(*) and a pivot by fee type: 专家号 is only R3 (医保), 普通号 is
            // R1 (自费) and R2 (医保), and the totals row has an empty label.
            var count = Stat_ORegist.Get_Drug_Regist_Master("OR2", con, "REGISTID", "FEETYPE", " count(*) ", "col", ref sql);
            Assert.Equal(new[] { "挂号类别|医保|自费|合计", "专家号|1|0|1", "普通号|1|1|2", "|2|1|3" }, TestDb.Lines(count));
            // The SQL returned through ref reproduces the same table when run on its own.
            Assert.Equal(TestDb.Lines(count), TestDb.Lines(DAL.CBase.myDataTable(sql)));
            // A measure of "1" yields the same counts as count(*).
            Assert.Equal(TestDb.Lines(count), TestDb.Lines(Stat_ORegist.Get_Drug_Regist_Master("OR2", con, "REGISTID", "FEETYPE", "1", "col", ref sql)));

            // clinicfee sums ClinicFee: 专家号 gives 10, 普通号 gives 5 + 5, split by fee type.
            var fee = Stat_ORegist.Get_Drug_Regist_Master("OR2", con, "REGISTID", "FEETYPE", " clinicfee ", "col", ref sql);
            Assert.Equal(new[] { "挂号类别|医保|自费|合计", "专家号|10|0|10", "普通号|5|5|10", "|15|5|20" }, TestDb.Lines(fee));

            // With no condition R4 is included, and group "no" switches to fixed measure columns.
            // 女 is R2 + R3: 1+3=4, 5+10=15, recipe total 6+13=19. 男 is R1 + R4: 2, 10, 0.5, and
            // only V1's 6.5, since R4 has no bill.
            var all = Stat_ORegist.Get_Drug_Regist_Master("OR2", "", "SEX", "no", " obill_recipe_detail.Fee ", "col", ref sql);
            Assert.Equal(new[] { "性别|挂号人次|挂号费|诊疗费|附加费|实收金额", "女|2|4|15|0|19", "男|2|2|10|0.5|6.5", "|4|6|25|0.5|25.5" }, TestDb.Lines(all));
        }

        [Fact]
        public void PrescriptionFeesByDeptGroupedByClassAndPrinted()
        {
            // Regist_Master carries only sex here; fee type comes from obill_master and
            // departments from the recipe master.
            SeedPeople("ODF1");
            TestDb.Exec("insert into Regist_Master(HospitalID, RegistNo, VisitNo, Sex) values(@h, 'R1', 'V1', '男'), (@h, 'R2', 'V2', '女')", "@h", "ODF1");
            TestDb.Exec("insert into obill_master(hospitalID, oBillID, FeeType) values(@h, 'F1', '自费'), (@h, 'F2', '医保')", "@h", "ODF1");
            TestDb.Exec(@"insert into obill_recipe_master(hospitalID, VisitNo, RecipeNo, oBillID, visitDate, OrderDept, OrderDoctor, PerformDept) values
                (@h, 'V1', 'P1', 'F1', '2024-05-01 09:00:00', 'K1', 'W1', 'K2'), (@h, 'V2', 'P2', 'F2', '2024-05-02 09:00:00', 'K2', 'W2', 'K2')", "@h", "ODF1");
            // The last row refunds the V2 drug (negative amount, cost and fee); the show condition
            // keeps only rows whose amount is not negative.
            TestDb.Exec(@"insert into obill_recipe_detail(hospitalID, VisitNo, RecipeNo, oBillID, PriceClass, PriceCode, PriceSpec, Unit, Amount, Cost, Fee) values
                (@h, 'V1', 'P1', 'F1', '西药', 'A1', '0.25g', '盒', 2, 20, 20), (@h, 'V1', 'P1', 'F1', '检查', 'B1', '', '次', 1, 50, 45),
                (@h, 'V2', 'P2', 'F2', '西药', 'A1', '0.25g', '盒', 1, 10, 8), (@h, 'V2', 'P2', 'F2', '西药', 'A1', '0.25g', '盒', -1, -10, -8)", "@h", "ODF1");
            using (var b = site.Open("ODF1"))
            {
                Assert.Contains("Stat_oDoct_Fee_Show.aspx", b.Get("Stat/Stat_oDoct_Fee.aspx"));
                var html = Show(b, "Stat_oDoct_Fee_Show.aspx", "ODF1", " and case when obill_recipe_detail.Amount<0 then '退费' else '收费' end = '收费'", "ORDERDEPT", "RECKONCLASS");
                // The ordering departments are V1's K1 内科 and V2's K2 外科. 西药 is 内科 2|20|20 plus 外科
                // 1|10|8, subtotal 3|30|28; adding 检查 1|50|45 gives the total 4|80|73.
                Assert.Equal(new[] { "核算类别|开单科室|数量|应收费用|实收费用", "检查|内科|1|50|45", "小计|1|50|45", "西药|内科|2|20|20", "外科|1|10|8", "小计|3|30|28", "|合计|4|80|73" }, Site.Rows(html));

                // The print postback renders the named template with the same rows and a header
                // that holds the report title and the start date from StrCondition.
                var print = PostBack.Click(b, html, "LbtnPrint");
                Assert.Contains("<h4>Template_oBillDeptCol</h4>", print);
                Assert.Contains("<tr><td>西药</td><td>外科</td><td>1</td><td>10</td><td>8</td></tr>", print);
                Assert.Contains("<td>中心医院</td><td>开方费用统计</td><td>2024-05-01</td>", print);
            }
        }
    }
}

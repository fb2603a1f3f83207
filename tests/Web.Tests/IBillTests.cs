/*
 * Covers outpatient registration checkouts and fees, and inpatient checkouts and fees. The tests
 * include measure switches, print data tables, charts, spreadsheet export and direct Stat_OBill
 * calls. Registration tests build on OBillTests.SeedBills plus two registration bills, while
 * inpatient fee tests use SeedInpatients, which FeeTests also calls. Pages are posted through the
 * Show helper, then PostBack.Click drives controls on the returned page.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using BLL.Stat;
using Xunit;

namespace Web.Tests
{
    /// <summary>门诊挂号结账、门诊挂号收费, 住院收费结账, 住院收费 (by bill date or settlement, by payment type) with their print, chart and export.</summary>
    [Collection("site")]
    public class IBillTests
    {
        private readonly Site site;
        public IBillTests(Site site) { this.site = site; }

        /// <summary>The outpatient bills plus two registration bills of 内科 (one 医保 and checked out, one 自费).</summary>
        private static void SeedRegistrations(string h)
        {
            OBillTests.SeedBills(h);
            // Both bills are BillType 2 for 内科. B4 (医保, fee 4) has a CheckoutDate and B5 (自费, two
            // units, fee 10) has none, which drives the unchecked-fee view.
            TestDb.Exec(@"insert into obill_master(hospitalID, oBillID, BillType, BillDate, CheckoutDate, OperatorNo, FeeType) values
                (@h, 'B4', 2, '2024-05-05 09:00:00', '2024-05-05 18:00:00', 'C1', '医保'), (@h, 'B5', 2, '2024-05-05 10:00:00', null, 'C1', '自费')", "@h", h);
            TestDb.Exec(@"insert into obill_recipe_master(hospitalID, VisitNo, RecipeNo, oBillID, visitDate, OrderDept, OrderDoctor, PerformDept) values
                (@h, 'V4', 'R5', 'B4', '2024-05-05 08:00:00', 'D1', 'W1', 'D1'), (@h, 'V5', 'R6', 'B5', '2024-05-05 08:00:00', 'D1', 'W2', 'D1')", "@h", h);
            TestDb.Exec(@"insert into obill_recipe_detail(hospitalID, VisitNo, RecipeNo, oBillID, PriceClass, PriceCode, PriceSpec, Unit, Amount, Cost, Fee) values
                (@h, 'V4', 'R5', 'B4', @h || '02', 'B', 's', 'u', 1, 5, 4), (@h, 'V5', 'R6', 'B5', @h || '02', 'B', 's', 'u', 2, 10, 10)", "@h", h);
        }

        /// <summary>P1 (医保) charged 药费 18 and 检查费 50 by 内科's 张医生, settled on 05-05 and paid 现金 30 + 医保 38; P2 (自费) charged 120 by 外科, not settled.
        /// The depts, doctors and price list are left out where the outpatient bills (OBillTests.SeedBills) already put them.</summary>
        internal static void SeedInpatients(string h, bool dictionaries = true)
        {
            // False skips only the dictionaries; patients, charges, settlement and payments are
            // inserted either way.
            if (dictionaries)
            {
                TestDb.Exec("insert into G_B_Dept(HospitalID, DeptID, DeptName, ClinicFlag) values(@h, 'D1', '内科', '1'), (@h, 'D2', '外科', '1'), (@h, 'WA', '一病区', '3')", "@h", h);
                TestDb.Exec("insert into G_B_Worker(HospitalID, WorkerID, Name, DeptIDBelongTo, job) values(@h, 'W1', '张医生', 'D1', 'ys'), (@h, 'W3', '王医生', 'D2', 'ys')", "@h", h);
                TestDb.Exec(@"insert into price_list(class, code, Specification, Unit, Name, StartDate, ReckonClass) values
                    (@h || '01', 'A', 's', 'u', '西药A', '2020-01-01 00:00:00', '药费'), (@h || '02', 'B', 's', 'u', '检查B', '2020-01-01 00:00:00', '检查费')", "@h", h);
            }
            TestDb.Exec("insert into Pat_Master_Info(hospitalID, PatientID, Name, FeeType) values(@h, 'P1', '病人一', '医保'), (@h, 'P2', '病人二', '自费')", "@h", h);
            // P2's charge has a null InvoiceNo, so it belongs to no settlement row.
            TestDb.Exec(@"insert into pat_cost_detail(hospitalID, PatientID, InvoiceNo, PriceClass, PriceCode, Pricespec, unit, BillDate, amount, Cost, Fee, OrderDept, OrderDoctor, PerformDept, Ward) values
                (@h, 'P1', 'S1', @h || '01', 'A', 's', 'u', '2024-05-02 10:00:00', 2, 20, 18, 'D1', 'W1', 'D1', 'WA'),
                (@h, 'P1', 'S1', @h || '02', 'B', 's', 'u', '2024-05-03 10:00:00', 1, 50, 50, 'D1', 'W1', 'D1', 'WA'),
                (@h, 'P2', null, @h || '02', 'B', 's', 'u', '2024-05-04 10:00:00', 3, 150, 120, 'D2', 'W3', 'D2', 'WA')", "@h", h);
            // S1's SettleDate 05-05 precedes its CheckoutDate 05-06, and the SettleDate query in
            // the last test picks S1 up from 05-05.
            TestDb.Exec("insert into Pat_Cost_Settle_Master(hospitalID, InvoiceNo, PatientID, CheckoutDate, SettleDate) values(@h, 'S1', 'P1', '2024-05-06 18:00:00', '2024-05-05 10:00:00')", "@h", h);
            // The settled items repeat P1's two charges with the same amounts, cost and fee.
            TestDb.Exec(@"insert into PatCost_Vs_SettleMaster(hospitalID, InvoiceNo, PatientID, PriceClass, PriceCode, Pricespec, unit, amount, Cost, Fee, CheckoutDate, OrderDept, OrderDoctor, Ward) values
                (@h, 'S1', 'P1', @h || '01', 'A', 's', 'u', 2, 20, 18, '2024-05-06 18:00:00', 'D1', 'W1', 'WA'),
                (@h, 'S1', 'P1', @h || '02', 'B', 's', 'u', 1, 50, 50, '2024-05-06 18:00:00', 'D1', 'W1', 'WA')", "@h", h);
            // The two payment types add up to 68, P1's fee total.
            TestDb.Exec("insert into Pat_Cost_Settle_Payment(hospitalID, InvoiceNo, PaymentType, Fee) values(@h, 'S1', '现金', 30), (@h, 'S1', '医保', 38)", "@h", h);
        }

        /// <summary>
        /// Posts page with the shared fields and the fixed start-date text; extra appends
        /// page-specific pairs such as Txt_Form_DateType.
        /// </summary>
        private static string Show(Site.Browser b, string page, string h, string con, string item, string itemName, string group, string groupName, params string[] extra)
        {
            return b.Post("Stat/" + page, new[] { "Txt_Form_Stitle", "", "Txt_Form_HospitalID", h, "Txt_Form_Con", con, "Txt_Form_SItem", item, "Txt_Form_Group", group,
                "Txt_Form_TxtCon", "开始日期,2024-05-01 00:00:00", "h_itemName", itemName, "h_groupName", groupName }.Concat(extra).ToArray());
        }

        [Fact]
        public void RegistrationCheckOutsOnly()
        {
            string h = "RC1";
            TestDb.Exec("insert into G_B_Worker(HospitalID, WorkerID, Name, OperatorType) values(@h, 'C1', '挂号甲', 'B1'), (@h, 'C2', '挂号乙', 'B1')", "@h", h);
            // K3 has CheckoutType 1 and the others have 2; only K1 and K2 appear in the report.
            TestDb.Exec(@"insert into obill_checkout_master(hospitalID, CheckoutID, OperatorNo, CheckoutDate, InvoiceNum, RefundNum, RefundFee, NoInvoiceNum, NoInvoiceCost,
                NoInvoiceFee, Cost, Fee, PrnInvoiceNum, PrnInvoiceFee, CheckoutType) values
                (@h, 'K1', 'C1', '2024-05-02 18:00:00', 10, 1, 5, 2, 20, 18, 300, 280, 1, 10, 2), (@h, 'K2', 'C2', '2024-05-03 18:00:00', 5, 0, 0, 0, 0, 0, 50, 50, 0, 0, 2),
                (@h, 'K3', 'C2', '2024-05-03 18:00:00', 7, 0, 0, 1, 8, 8, 70, 70, 0, 0, 1)", "@h", h);
            using (var b = site.Open(h))
            {
                Assert.Contains("Stat_Regist_CheckOut_Show.aspx", b.Get("Stat/Stat_Regist_CheckOut.aspx"));
                var html = Show(b, "Stat_Regist_CheckOut_Show.aspx", h, " and c.CheckoutDate <= '2024-05-31 23:59:59'", "OPERATOR", "收款员", "no", "不分组");
                // The total adds K1 and K2: 10 + 5 invoices, 300 + 50 cost and 280 + 50 income.
                Assert.Equal(new[]
                {
                    "收款员|结账次数|发票张数|退费发票张数|退费金额|未打发票张数|未打票费用|未打票收入|总费用|总收入|补打发票张数|补打票收入",
                    "挂号乙|1|5|0|0|0|0|0|50|50|0|0",
                    "挂号甲|1|10|1|5|2|20|18|300|280|1|10",
                    "合计|2|15|1|5|2|20|18|350|330|1|10",
                }, Site.Rows(html));
            }
        }

        [Fact]
        public void RegistrationFeesByDeptGroupedByFeeTypeAndTheMeasureChoice()
        {
            SeedRegistrations("RF1");
            using (var b = site.Open("RF1"))
            {
                Assert.Contains("Stat_Regist_Fee_Show.aspx", b.Get("Stat/Stat_Regist_Fee.aspx"));
                var html = Show(b, "Stat_Regist_Fee_Show.aspx", "RF1", "", "ORDERDEPT", "开单科室", "FEETYPE", "费别");
                // By fee type, 医保 内科 is B4's 4 and 自费 内科 is B5's 10. 自费 外科's 5 comes from the
                // SeedBills rows, so 自费 totals 15 and all rows 19.
                Assert.Equal(new[] { "费别|开单科室|实收费用", "医保|内科|4", "小计|4", "自费|内科|10", "外科|5", "小计|15", "|合计|19" }, Site.Rows(html));
                // Posting back from ck_Data$4 with value amount switches the measure to units: B4
                // gives 1 and B5 gives 2.
                var amounts = PostBack.Click(b, html, "ck_Data$4", "ck_Data", "amount");
                Assert.Equal(new[] { "费别|开单科室|数量", "医保|内科|1", "小计|1", "自费|内科|2", "外科|1", "小计|3", "|合计|4" }, Site.Rows(amounts));
                // With uncheckfee, only bills lacking a CheckoutDate count, so B4 drops to 0 while
                // B5 keeps its 10.
                var open = PostBack.Click(b, html, "ck_Data$3", "ck_Data", "uncheckfee");
                Assert.Equal(new[] { "费别|开单科室|未结账费用", "医保|内科|0", "小计|0", "自费|内科|10", "外科|5", "小计|15", "|合计|15" }, Site.Rows(open));
            }
        }

        [Fact]
        public void RegistrationFeePrintAndChart()
        {
            SeedRegistrations("RF2");
            using (var b = site.Open("RF2"))
            {
                b.Get("Stat/Stat_Regist_Fee.aspx");
                // Grouped by 核算类别, every registration line falls under 检查费, and 内科 combines 4 + 10
                // = 14.
                var print = PostBack.Click(b, Show(b, "Stat_Regist_Fee_Show.aspx", "RF2", "", "ORDERDEPT", "开单科室", "RECKONCLASS", "核算类别"), "LbtnPrint");
                Assert.Equal(new[] { "核算类别|开单科室|实收费用", "检查费|内科|14", "检查费|外科|5", "检查费||19", "||19" }, PostBack.Report(print, "门诊开单科室_数据表"));
                var options = PostBack.Click(b, Show(b, "Stat_Regist_Fee_Show.aspx", "RF2", "", "ORDERDEPT", "开单科室", "no", "不分组"), "lb_Chart");
                // Two lb_Chart clicks, first the options page and then the values, give one 实收费用
                // value per dept.
                Assert.Equal(new[] { "不分组|内科|外科", "实收费用|14|5" }, Site.Rows(PostBack.Click(b, options, "lb_Chart"), "Chart_Values"));
            }
        }

        [Fact]
        public void InpatientCheckOutsByTallyOperatorAndTheirChart()
        {
            string h = "IC1";
            TestDb.Exec("insert into G_B_Worker(HospitalID, WorkerID, Name, OperatorType) values(@h, 'C1', '收款甲', 'B1'), (@h, 'T1', '记账乙', 'B2')", "@h", h);
            // Both checkouts by C1 carry TallyOperator T1; K2 has a refund of −10 and a reprint of
            // 5.
            TestDb.Exec(@"insert into Pat_Checkout_Master(hospitalID, CheckoutID, OperatorNo, CheckoutDate, TallyOperator, InvoiceNum, RefundNum, RefundFee, NoInvoiceNum,
                NoInvoiceCost, NoInvoiceFee, Cost, Fee, PrnInvoiceNum, PrnInvoiceFee) values
                (@h, 'K1', 'C1', '2024-05-06 18:00:00', 'T1', 3, 0, 0, 0, 0, 0, 68, 68, 0, 0), (@h, 'K2', 'C1', '2024-05-07 18:00:00', 'T1', 1, 1, -10, 0, 0, 0, 20, 20, 1, 5)", "@h", h);
            using (var b = site.Open(h))
            {
                Assert.Contains("Stat_IBill_CheckOut_Show.aspx", b.Get("Stat/IBill_CheckOut.aspx"));
                var html = Show(b, "Stat_IBill_CheckOut_Show.aspx", h, "", "CHECKOUTDATE", "结账日期", "TALLYOPERATOR", "记账员");
                // Grouped by tally operator, each checkout date is its own row; the subtotal adds
                // 3 + 1 invoices and 68 + 20 fee.
                Assert.Equal(new[]
                {
                    "记账员|结账日期|结账次数|发票张数|退费发票张数|退费金额|未打发票张数|未打票费用|未打票收入|总费用|总收入|补打发票张数|补打票收入",
                    "记账乙|2024-05-06|1|3|0|0|0|0|0|68|68|0|0",
                    "2024-05-07|1|1|1|-10|0|0|0|20|20|1|5",
                    "小计|2|4|1|-10|0|0|0|88|88|1|5",
                    "|合计|2|4|1|-10|0|0|0|88|88|1|5",
                }, Site.Rows(html));
                var options = PostBack.Click(b, Show(b, "Stat_IBill_CheckOut_Show.aspx", h, "", "CHECKOUTDATE", "结账日期", "no", "不分组"), "lb_Chart");
                // The chart series for 总收入 holds one value per checkout date.
                Assert.Contains("总收入|68|20", Site.Rows(PostBack.Click(b, options, "lb_Chart"), "Chart_Values"));
            }
        }

        [Fact]
        public void InpatientFeesByBillDateDoctorsAcrossReckonClasses()
        {
            SeedInpatients("IF1");
            using (var b = site.Open("IF1"))
            {
                Assert.Contains("Stat_IBill_Fee_Show.aspx", b.Get("Stat/Stat_IBill_Fee.aspx"));
                // A plain site.Get of the show page, outside the browser session, still answers
                // 200.
                Assert.Equal(HttpStatusCode.OK, site.Get("Stat/Stat_IBill_Fee_Show.aspx").StatusCode);
                var html = Show(b, "Stat_IBill_Fee_Show.aspx", "IF1", " and f.FeeDate >= '2024-05-01 00:00:00'", "ORDERDOCTOR", "开单医生", "RECKONCLASS", "核算类别",
                    "Txt_Form_DateType", "BillDate");
                // Reckon classes become columns: 张医生's 检查费 50 and 药费 18 total 68. 王医生 has only
                // P2's 120, so his 药费 is 0.
                Assert.Equal(new[]
                {
                    "开单科室|开单医生|检查费|药费|合计",
                    "内科|张医生|50|18|68",
                    "小计|50|18|68",
                    "外科|王医生|120|0|120",
                    "小计|120|0|120",
                    "|合计|170|18|188",
                }, Site.Rows(html));
                var byDept = Show(b, "Stat_IBill_Fee_Show.aspx", "IF1", "", "ORDERDEPT", "开单科室", "RECKONCLASS", "核算类别", "Txt_Form_DateType", "BillDate");
                // another user's statistic in between does not change this user's print
                using (var other = site.Open("IF1")) Show(other, "Stat_IBill_Fee_Show.aspx", "IF1", "", "ORDERDOCTOR", "开单医生", "RECKONCLASS", "核算类别", "Txt_Form_DateType", "BillDate");
                // The print data table drops the doctor column and prints the total row with a
                // blank label.
                var print = PostBack.Click(b, byDept, "LbtnPrint");
                Assert.Equal(new[] { "开单科室|检查费|药费|合计", "内科|50|18|68", "外科|120|0|120", "|170|18|188" }, PostBack.Report(print, "门诊开单科室_数据表"));
            }
        }

        [Fact]
        public void InpatientUnsettledFeesPerWardExportedToASpreadsheet()
        {
            SeedInpatients("IF2");
            using (var b = site.Open("IF2"))
            {
                b.Get("Stat/Stat_IBill_Fee.aspx");
                var html = Show(b, "Stat_IBill_Fee_Show.aspx", "IF2", "", "WARD", "病区", "FEETYPE", "费别", "Txt_Form_DateType", "BillDate");
                // uncheckfee keeps only charges without a settlement. P1's 68 is settled, so 医保 is
                // 0, and 自费 is P2's 120.
                var open = PostBack.Click(b, html, "ck_Data$3", "ck_Data", "uncheckfee");
                Assert.Equal(new[] { "病区|医保|自费|合计", "一病区|0|120|120", "合计|0|120|120" }, Site.Rows(open));

                // The export takes the target directory from the page's SaveToExcel script and the
                // query from hid_Sql, HTML-decoded.
                string url = Regex.Match(open, "SaveToExcel\\('([^']*)'").Groups[1].Value;
                string sql = System.Net.WebUtility.HtmlDecode(Regex.Match(open, "id=\"hid_Sql\" name=\"hid_Sql\" value=\"([^\"]*)\"").Groups[1].Value);
                // Backslashes and quotes in the SQL are escaped so it fits in the JSON body of the
                // ajax call.
                var saved = b.Ajax("Web.Stat.Stat_IBill_Fee_Show", "SaveToExcel", "{\"url\":\"" + url + "\",\"strSql\":\"" + sql.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"}");
                Assert.Equal("{\"value\":\"../QueryExcel/住院收费统计结果.xls\",\"error\":null}", saved);
                // The file is read as GB2312 text whose cells are tab-separated, with each line
                // ending in a tab; blank lines are ignored.
                var lines = File.ReadAllLines(Path.Combine(url, "QueryExcel", "住院收费统计结果.xls"), Encoding.GetEncoding("GB2312"));
                Assert.Equal(new[] { "病区\t医保\t自费\t合计\t", "一病区\t0\t120\t120\t", "\t0\t120\t120\t" }, lines.Where(l => l != "").ToArray());
            }
        }

        [Fact]
        public void InpatientFeesBySettlementAndByPaymentType()
        {
            SeedInpatients("IF3");
            string sql = "";
            // The f.FeeDate condition is applied with SettleDate: S1, settled on 05-05, passes,
            // and 内科 sums to 68.
            var settled = Stat_OBill.Get_IBillInfo("IF3", " and f.FeeDate >= '2024-05-05 00:00:00'", "ORDERDEPT", "no", "col", ref sql, " PatCost_Vs_SettleMaster.Fee ", "SettleDate");
            Assert.Equal(new[] { "内科|68", "|68" }, OBillTests.Table(settled));
            // With BillDate, the charges dated 05-02 to 05-04 all fail the same condition, leaving
            // only a zero total row.
            var billed = Stat_OBill.Get_IBillInfo("IF3", " and f.FeeDate >= '2024-05-05 00:00:00'", "ORDERDEPT", "no", "col", ref sql, " pat_cost_detail.Fee ", "BillDate");
            Assert.Equal(new[] { "|0" }, OBillTests.Table(billed));
            // By payment type grouped by fee type, only P1 (医保) has payments, so the single
            // fee-type column is 医保: 38 and 30.
            var paid = Stat_OBill.Get_IBillInfo("IF3", "", "PAYMENTTYPE", "FEETYPE", "col", ref sql, " Pat_Cost_Settle_Payment.Fee ", "SettleDate");
            Assert.Equal(new[] { "医保|38|38", "现金|30|30", "|68|68" }, OBillTests.Table(paid));
            Assert.Equal(new[] { "结算方式", "医保", "合计" }, paid.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
            // Without grouping, the value column is named 实收费用 instead.
            var paidTotal = Stat_OBill.Get_IBillInfo("IF3", "", "PAYMENTTYPE", "no", "col", ref sql, " Pat_Cost_Settle_Payment.Fee ", "SettleDate");
            Assert.Equal(new[] { "结算方式", "实收费用" }, paidTotal.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
        }
    }
}

/*
 * Checks the outpatient checkout and fee statistics, both through the site and through the
 * Stat_OBill calls. SeedBills gives a hospital departments, doctors, a cashier and two price
 * classes with their 核算类别. It adds two type 1 bills (B1 checked out, B2 not) and a type 2 bill B3,
 * each with recipes and priced details. FeeShow posts the fee show page with a caption/value text
 * condition and the item and group captions. Table turns a DataTable into pipe-joined lines, so
 * BLL results compare like the grids.
 */
using System.Linq;
using BLL.Stat;
using Xunit;

namespace Web.Tests
{
    /// <summary>门诊收费结账统计、门诊收费统计 (with its chart and print view) and the look-up handler.</summary>
    [Collection("site")]
    public class OBillTests
    {
        private readonly Site site;
        public OBillTests(Site site) { this.site = site; }

        /// <summary>Two bills of 内科/外科 doctors (drugs 药费, an exam 检查费) and a registration bill; price classes are the hospital's own.</summary>
        public static void SeedBills(string h)
        {
            TestDb.Exec("insert into G_B_Dept(HospitalID, DeptID, DeptName, ClinicFlag) values(@h, 'D1', '内科', '1'), (@h, 'D2', '外科', '1'), (@h, 'D9', '检验科', '2')", "@h", h);
            TestDb.Exec(@"insert into G_B_Worker(HospitalID, WorkerID, Name, DeptIDBelongTo, job, OperatorType) values
                (@h, 'W1', '张医生', 'D1', 'ys', null), (@h, 'W2', '李医生', 'D1', 'ys', null), (@h, 'W3', '王医生', 'D2', 'ys', null), (@h, 'C1', '收款甲', null, null, 'B1')", "@h", h);
            // Price classes are the hospital ID plus a suffix, which keeps each hospital's
            // price_list rows apart.
            TestDb.Exec(@"insert into price_list(class, code, Specification, Unit, Name, StartDate, ReckonClass) values
                (@h || '01', 'A', 's', 'u', '西药A', '2020-01-01 00:00:00', '药费'), (@h || '02', 'B', 's', 'u', '检查B', '2020-01-01 00:00:00', '检查费')", "@h", h);
            // B1 alone has a checkout date and B3 alone has bill type 2. The checkout,
            // registration and fee tests rely on these two differences.
            TestDb.Exec(@"insert into obill_master(hospitalID, oBillID, BillType, BillDate, CheckoutDate, OperatorNo, FeeType) values
                (@h, 'B1', 1, '2024-05-02 09:00:00', '2024-05-03 18:00:00', 'C1', '自费'), (@h, 'B2', 1, '2024-05-04 09:00:00', null, 'C1', '医保'),
                (@h, 'B3', 2, '2024-05-04 09:00:00', null, 'C1', '自费')", "@h", h);
            TestDb.Exec(@"insert into obill_recipe_master(hospitalID, VisitNo, RecipeNo, oBillID, visitDate, OrderDept, OrderDoctor, PerformDept) values
                (@h, 'V1', 'R1', 'B1', '2024-05-02 08:00:00', 'D1', 'W1', 'D9'), (@h, 'V2', 'R2', 'B2', '2024-05-04 08:00:00', 'D1', 'W2', 'D9'),
                (@h, 'V2', 'R3', 'B2', '2024-05-04 08:00:00', 'D2', 'W3', 'D9'), (@h, 'V3', 'R4', 'B3', '2024-05-04 08:00:00', 'D2', 'W3', 'D2')", "@h", h);
            TestDb.Exec(@"insert into obill_recipe_detail(hospitalID, VisitNo, RecipeNo, oBillID, PriceClass, PriceCode, PriceSpec, Unit, Amount, Cost, Fee) values
                (@h, 'V1', 'R1', 'B1', @h || '01', 'A', 's', 'u', 2, 20, 18), (@h, 'V1', 'R1', 'B1', @h || '02', 'B', 's', 'u', 1, 50, 50),
                (@h, 'V2', 'R2', 'B2', @h || '01', 'A', 's', 'u', 1, 10, 9), (@h, 'V2', 'R3', 'B2', @h || '02', 'B', 's', 'u', 3, 150, 120),
                (@h, 'V3', 'R4', 'B3', @h || '02', 'B', 's', 'u', 1, 5, 5)", "@h", h);
        }

        private static string FeeShow(Site.Browser b, string h, string con, string item, string itemName, string group, string groupName)
        {
            return b.Post("Stat/Stat_OBill_Fee_Show.aspx", "Txt_Form_Stitle", "", "Txt_Form_HospitalID", h, "Txt_Form_Con", con, "Txt_Form_SItem", item,
                "Txt_Form_Group", group, "Txt_Form_TxtCon", "开始日期,2024-05-01 00:00:00", "h_itemName", itemName, "h_groupName", groupName);
        }

        [Fact]
        public void CheckOutByOperatorGroupedByDateWithSubtotalsAndItsChart()
        {
            string h = "OC1";
            TestDb.Exec("insert into G_B_Worker(HospitalID, WorkerID, Name, OperatorType) values(@h, 'C1', '收款甲', 'B1'), (@h, 'C2', '收款乙', 'B1'), (@h, 'T1', '记账丙', 'B2')", "@h", h);
            TestDb.Exec(@"insert into obill_checkout_master(hospitalID, CheckoutID, OperatorNo, CheckoutDate, InvoiceNum, RefundNum, RefundFee, NoInvoiceNum, NoInvoiceCost,
                NoInvoiceFee, Cost, Fee, PrnInvoiceNum, PrnInvoiceFee, CheckoutType, TallyOperator) values
                (@h, 'K1', 'C1', '2024-05-02 18:00:00', 10, 1, 5, 2, 20, 18, 300, 280, null, null, 1, 'T1'),
                (@h, 'K2', 'C1', '2024-05-03 18:00:00', 5, 0, 0, 0, 0, 0, 100, 90, 1, 10, 1, 'T1'),
                (@h, 'K3', 'C2', '2024-05-03 18:00:00', 7, 0, 0, 1, 8, 8, 70, 70, null, null, 1, null),
                (@h, 'K4', 'C2', '2024-05-03 18:00:00', 3, 0, 0, 0, 0, 0, 30, 30, null, null, 2, null)", "@h", h);
            using (var b = site.Open(h))
            {
                Assert.Contains("Stat_OBill_CheckOut_Show.aspx", b.Get("Stat/Stat_OBill_CheckOut.aspx"));
                var html = b.Post("Stat/Stat_OBill_CheckOut_Show.aspx", "Txt_Form_Stitle", "", "Txt_Form_HospitalID", h,
                    "Txt_Form_Con", " and c.CheckoutDate >= '2024-05-01 00:00:00'", "Txt_Form_SItem", "OPERATOR", "Txt_Form_Group", "CHECKOUTDATE",
                    "Txt_Form_TxtCon", "开始日期,2024-05-01 00:00:00", "h_itemName", "收款员", "h_groupName", "结账日期");
                // K4 has checkout type 2 and is left out, so the total counts 3 checkouts. The
                // null reprint columns of K1 and K3 show as 0, and the later day lists C2's K3
                // before C1's K2.
                Assert.Equal(new[]
                {
                    "结账日期|收款员|结账次数|发票张数|退费发票张数|退费金额|未打发票张数|未打票费用|未打票收入|总费用|总收入|补打发票张数|补打票收入",
                    "2024-05-02|收款甲|1|10|1|5|2|20|18|300|280|0|0",
                    "小计|1|10|1|5|2|20|18|300|280|0|0",
                    "2024-05-03|收款乙|1|7|0|0|1|8|8|70|70|0|0",
                    "收款甲|1|5|0|0|0|0|0|100|90|1|10",
                    "小计|2|12|0|0|1|8|8|170|160|1|10",
                    "|合计|3|22|1|5|3|28|26|470|440|1|10",
                }, Site.Rows(html, "sgv1"));

                // The first lb_Chart click gives the chart options and the second the chart
                // itself. The chart's first row has one column per grid detail row, so the cashier
                // of K1 and K2 appears twice.
                var chart = PostBack.Click(b, PostBack.Click(b, html, "lb_Chart"), "lb_Chart");
                Assert.Equal(new[] { "结账日期|收款甲|收款乙|收款甲", "结账次数|1|1|1", "发票张数|10|7|5" }, Site.Rows(chart, "Chart_Values").Take(3));
            }
        }

        [Fact]
        public void FeeByDoctorAcrossReckonClassesWithDeptSubtotals()
        {
            SeedBills("OF1");
            using (var b = site.Open("OF1"))
            {
                Assert.Contains("Stat_OBill_Fee_Show.aspx", b.Get("Stat/Stat_OBill_Fee.aspx"));
                // The type 2 bill B3 is left out. W1's recipe R1 gives 50 检查费 and 18 药费, W2's R2
                // gives 9 药费 and W3's R3 gives 120 检查费. The item adds a department column with a
                // subtotal per department.
                var html = FeeShow(b, "OF1", " and f.FeeDate >= '2024-05-01 00:00:00'", "ORDERDOCTOR", "开单医生", "RECKONCLASS", "核算类别");
                Assert.Equal(new[]
                {
                    "开单科室|开单医生|检查费|药费|合计",
                    "内科|张医生|50|18|68",
                    "李医生|0|9|9",
                    "小计(5)|50|27|77",
                    "外科|王医生|120|0|120",
                    "小计(5)|120|0|120",
                    "|合计(5)|170|27|197",
                }, Site.Rows(html, "sgv1"));
            }
        }

        [Fact]
        public void FeeChartShowsTheMeasurePerDept()
        {
            SeedBills("OF2");
            using (var b = site.Open("OF2"))
            {
                b.Get("Stat/Stat_OBill_Fee.aspx");
                var show = FeeShow(b, "OF2", "", "ORDERDEPT", "开单科室", "RECKONCLASS", "核算类别");
                // another user's statistic in between does not change this user's chart
                using (var other = site.Open("OF2")) FeeShow(other, "OF2", " and f.OrderDept = 'D1'", "ORDERDEPT", "开单科室", "RECKONCLASS", "核算类别");
                // The first chart click offers the measures, 实收费用 among them. The second draws the
                // chart per department from this session's statistic: 内科 50 + 27 = 77 and 外科 120.
                var options = PostBack.Click(b, show, "lb_Chart");
                Assert.Contains("实收费用", options);
                var chart = PostBack.Click(b, options, "lb_Chart");
                Assert.Equal(new[] { "核算类别|内科|外科", "检查费|50|120", "药费|27|0", "合计|77|120" },
                    Site.Rows(chart, "Chart_Values"));
            }
        }

        [Fact]
        public void PrintViewListsTheReportRows()
        {
            SeedBills("OF3");
            using (var b = site.Open("OF3"))
            {
                b.Get("Stat/Stat_OBill_Fee.aspx");
                // Printing the statistic filtered to D1 gives one department row, 50 and 18 + 9 =
                // 27, followed by a total row whose first cell is empty.
                var print = PostBack.Click(b, FeeShow(b, "OF3", " and f.OrderDept = 'D1'", "ORDERDEPT", "开单科室", "RECKONCLASS", "核算类别"), "LbtnPrint");
                Assert.Contains("Template_oBillDeptCol", print);
                Assert.Equal(new[] { "开单科室|检查费|药费|合计", "内科|50|27|77", "|50|27|77" }, PostBack.Report(print, "门诊开单科室_数据表"));
                // The second row of the condition table holds the statistic title and the value
                // from the posted text condition among its fields.
                Assert.Equal("中心医院|门诊收费统计|2024-05-01 00:00:00|统计员|||||", PostBack.Report(print, "统计条件数据表")[1]);
            }
        }

        [Fact]
        public void HandlerListsTheDoctorsOfOneDepartment()
        {
            TestDb.Exec("insert into G_B_Worker(HospitalID, WorkerID, Name, DeptIDBelongTo, job) values('1', 'OHW1', '赵医生', 'OHD1', 'ys'), ('1', 'OHW2', '钱护士', 'OHD1', 'hs'), ('1', 'OHW3', '孙医生', 'OHD2', 'ys'), ('1', 'OHW4', '李医生', 'OHD1', 'ys')");
            using (var b = site.Open())
            {
                b.Get("Stat/Stat_OBill_Fee.aspx");
                // Only OHD1 workers with job ys come back, so the hs worker and the OHD2 doctor
                // are left out. JSON is returned without a type, and type=xml returns the same
                // list as XML.
                Assert.Equal("[{\"WorkerID\":\"OHW1\",\"Name\":\"赵医生\"},{\"WorkerID\":\"OHW4\",\"Name\":\"李医生\"}]", b.Get("Stat/Stat_OBill_Fee1.ashx?OrderDept=OHD1"));
                Assert.Equal("<?xml version=\"1.0\" encoding=\"utf-8\" ?><documentElement><Doctor><WorkerID>OHW1</WorkerID><Name>赵医生</Name></Doctor>"
                    + "<Doctor><WorkerID>OHW4</WorkerID><Name>李医生</Name></Doctor></documentElement>", b.Get("Stat/Stat_OBill_Fee1.ashx?OrderDept=OHD1&type=xml"));
            }
        }

        [Fact]
        public void FeeByRowsRegistrationBillsAndCheckedOutFees()
        {
            SeedBills("OF4");
            string sql = "";
            // With bill type 1, Fee as the measure and the row layout, fee type groups the
            // departments. 医保 is B2, with 9 in 内科 and 120 in 外科; 自费 is B1's 68. Subtotal and total
            // rows have empty key cells, and the grand total is 197.
            var charges = Stat_OBill.Get_OBillInfo("OF4", "", "ORDERDEPT", "FEETYPE", "row", 1, " obill_recipe_detail.Fee ", ref sql);
            Assert.Equal(new[] { "医保|内科|9", "医保|外科|120", "医保||129", "自费|内科|68", "自费||68", "||197" }, Table(charges));
            // A measure on Fee names the value column 实收费用, and one on Cost names it 应收费用. The SQL
            // passed back by ref rebuilds the same table.
            Assert.Equal("实收费用", charges.Columns[2].ColumnName);
            Assert.Equal(Table(charges), Table(DAL.CBase.myDataTable(sql)));

            // Bill type 2 keeps only B3, 外科 with cost 5, and group "no" adds just the total row.
            var regist = Stat_OBill.Get_OBillInfo("OF4", "", "ORDERDEPT", "no", "col", 2, " obill_recipe_detail.Cost ", ref sql);
            Assert.Equal(new[] { "外科|5", "|5" }, Table(regist));
            Assert.Equal("应收费用", regist.Columns[1].ColumnName);

            var checkedOut = Stat_OBill.Get_OBillInfo("OF4", "", "ORDERDEPT", "no", "col", 1, " case when len(CheckoutDate)>0  then  obill_recipe_detail.fee  end ", ref sql);
            var open = Stat_OBill.Get_OBillInfo("OF4", "", "ORDERDEPT", "no", "col", 1, " case when isnull(CheckoutDate,'')=''  then  obill_recipe_detail.fee  end", ref sql);
            // The case expressions split fees by checkout date. Only B1 is checked out, so 内科 has
            // 68 and 外科 shows 0; the open fees are B2's 9 and 120.
            Assert.Equal(new[] { "内科|68", "外科|0", "|68" }, Table(checkedOut));
            Assert.Equal(new[] { "内科|9", "外科|120", "|129" }, Table(open));
        }

        [Fact]
        public void RegistrationCheckOutsAreKeptApart()
        {
            TestDb.Exec(@"insert into obill_checkout_master(hospitalID, CheckoutID, OperatorNo, CheckoutDate, InvoiceNum, Cost, Fee, CheckoutType) values
                ('OC2', 'K1', 'C1', '2024-05-02 18:00:00', 10, 300, 280, 1), ('OC2', 'K2', 'C1', '2024-05-02 18:00:00', 4, 40, 40, 2)");
            string sql = "";
            // Only the type 2 checkout K2 is counted. Columns 0, 1, 2, 8 and 9 pick the date, the
            // count, the invoice number and K2's 40 and 40.
            Assert.Equal(new[] { "2024-05-02|1|4|40|40", "|1|4|40|40" },
                Table(Stat_OBill.Get_OBill_CheckOut_Master("OC2", "", "CHECKOUTDATE", "no", 2, " Fee ", "row", ref sql), 0, 1, 2, 8, 9));
        }

        public static string[] Table(System.Data.DataTable dt, params int[] columns)
        {
            // Cells are joined with |, taking all of them when no indexes are given, otherwise
            // only the listed indexes in order. DBNull becomes an empty string, which produces the
            // empty key cells of the total rows.
            return dt.Rows.Cast<System.Data.DataRow>().Select(r => string.Join("|", columns.Length == 0 ? r.ItemArray : columns.Select(c => r[c]).ToArray())).ToArray();
        }
    }
}

/*
 * Tests the fee statistics pages. They cover the whole-hospital fee report posted with separate
 * outpatient and inpatient conditions, patient settlements by fee type, prepayment receipts,
 * refunds and outpatient deductions, and the fee-type picker. The whole-hospital tests combine the
 * outpatient bills of OBillTests.SeedBills with the inpatient charges of
 * IBillTests.SeedInpatients. The settlement test adds one more settlement, and the prepayment
 * tests use their own seed, partly calling Stat_Prepay directly.
 */
using System.Linq;
using BLL.Stat;
using Xunit;

namespace Web.Tests
{
    /// <summary>收费统计 (whole hospital, outpatient or inpatient), 病人费用结算, 预交金收退 and the fee-type picker.</summary>
    [Collection("site")]
    public class FeeTests
    {
        private readonly Site site;
        public FeeTests(Site site) { this.site = site; }

        /// <summary>
        /// Both seeds share h, so one report can sum outpatient and inpatient rows of the same
        /// depts.
        /// </summary>
        private static void SeedBoth(string h)
        {
            OBillTests.SeedBills(h);
            IBillTests.SeedInpatients(h, false);
        }

        /// <summary>
        /// Outpatient conditions go in Txt_Form_OBillCon and inpatient ones in Txt_Form_IBillCon,
        /// and dateType picks the inpatient date. An empty condition leaves that side out, as the
        /// second test shows.
        /// </summary>
        private static string Show(Site.Browser b, string h, string oCon, string iCon, string item, string itemName, string group, string groupName, string dateType)
        {
            return b.Post("Stat/Stat_Fee_Show.aspx", "Txt_Form_Stitle", "", "Txt_Form_HospitalID", h, "Txt_Form_OBillCon", oCon, "Txt_Form_IBillCon", iCon,
                "Txt_Form_SItem", item, "Txt_Form_Group", group, "Txt_Form_TxtCon", "开始日期,2024-05-01 00:00:00", "Txt_Form_DateType", dateType,
                "h_itemName", itemName, "h_groupName", groupName);
        }

        [Fact]
        public void WholeHospitalFeesInOutpatientInpatientAndSubtotalColumns()
        {
            SeedBoth("WF1");
            using (var b = site.Open("WF1"))
            {
                Assert.Contains("Stat_Fee_Show.aspx", b.Get("Stat/Stat_Fee.aspx"));
                string con = " and f.FeeDate >= '2024-05-01 00:00:00'";
                // Inpatient cells trace to the charges: 内科 has P1's fees 18 + 50 = 68 and costs 20
                // + 50 = 70, and 外科 has P2's fee 120 and cost 150. Each 小计 adds the outpatient
                // cell, for example 77 + 68 = 145.
                var html = Show(b, "WF1", con, con, "ORDERDEPT", "开单科室", "no", "不分组", "BillDate");
                Assert.Equal(new[]
                {
                    "开单科室|费用|应收费用",
                    "门诊|住院|小计|门诊|住院|小计",
                    "内科|77|68|145|80|70|150",
                    "外科|125|120|245|155|150|305",
                    "合计|202|188|390|235|220|455",
                }, Site.Rows(html));
            }
        }

        [Fact]
        public void OutpatientOrInpatientOnlyByWhichConditionsArePosted()
        {
            SeedBoth("WF2");
            using (var b = site.Open("WF2"))
            {
                b.Get("Stat/Stat_Fee.aspx");
                // Only the outpatient condition is non-empty, so the report shows a single 实收费用
                // column of outpatient fees.
                Assert.Equal(new[] { "开单科室|实收费用", "内科|77", "外科|125", "合计|202" }, Site.Rows(Show(b, "WF2", " and 1=1", "", "ORDERDEPT", "开单科室", "no", "不分组", "BillDate")));
                // With only the inpatient side and SettleDate, P1's settled 68 counts, while P2's
                // unsettled 120 gives 外科 no row.
                Assert.Equal(new[] { "开单科室|实收费用", "内科|68", "合计|68" }, Site.Rows(Show(b, "WF2", "", " and 1=1", "ORDERDEPT", "开单科室", "no", "不分组", "SettleDate")));
            }
        }

        [Fact]
        public void WholeHospitalFeePrintAndChart()
        {
            SeedBoth("WF3");
            using (var b = site.Open("WF3"))
            {
                b.Get("Stat/Stat_Fee.aspx");
                // Restricted to D2 and grouped by 核算类别, the print data table lists 外科's 检查费 line,
                // the class subtotal and the total, all with identical numbers.
                var print = PostBack.Click(b, Show(b, "WF3", " and f.OrderDept = 'D2'", " and f.OrderDept = 'D2'", "ORDERDEPT", "开单科室", "RECKONCLASS", "核算类别", "BillDate"), "LbtnPrint");
                Assert.Equal(new[]
                {
                    "核算类别|开单科室|门诊费用|住院费用|费用小计|门诊应收费用|住院应收费用|应收费用小计",
                    "检查费|外科|125|120|245|155|150|305",
                    "检查费||125|120|245|155|150|305",
                    "||125|120|245|155|150|305",
                }, PostBack.Report(print, "门诊开单科室_数据表"));
                // The first lb_Chart click returns the chart options page, and the second click,
                // posted from it, returns the chart values.
                var options = PostBack.Click(b, Show(b, "WF3", " and 1=1", " and 1=1", "ORDERDEPT", "开单科室", "no", "不分组", "BillDate"), "lb_Chart");
                Assert.Contains("费用小计|145|245", Site.Rows(PostBack.Click(b, options, "lb_Chart"), "Chart_Values"));
            }
        }

        [Fact]
        public void SettlementsPerPatientGroupedByFeeType()
        {
            string h = "CS1";
            IBillTests.SeedInpatients(h);
            // Adds a settlement of P2's 120 on 05-07, so both patients appear; SeedInpatients
            // settles only P1.
            TestDb.Exec("insert into Pat_Cost_Settle_Master(hospitalID, InvoiceNo, PatientID, SettleDate) values(@h, 'S2', 'P2', '2024-05-07 10:00:00')", "@h", h);
            TestDb.Exec("insert into PatCost_Vs_SettleMaster(hospitalID, InvoiceNo, PatientID, PriceClass, PriceCode, Pricespec, unit, amount, Cost, Fee) values(@h, 'S2', 'P2', @h || '02', 'B', 's', 'u', 3, 150, 120)", "@h", h);
            using (var b = site.Open(h))
            {
                Assert.Contains("Stat_Cost_Settle_Show.aspx", b.Get("Stat/Stat_Cost_Settle.aspx"));
                var html = b.Post("Stat/Stat_Cost_Settle_Show.aspx", "Txt_Form_Stitle", "", "Txt_Form_HospitalID", h, "Txt_Form_Con", " and s.SettleDate >= '2024-05-01 00:00:00'",
                    "Txt_Form_SItem", "PATIENT", "Txt_Form_Group", "FEETYPE", "Txt_Form_TxtCon", "开始日期,2024-05-01 00:00:00");
                // 病人一 has one settlement, S1, of 2 + 1 units. Its cost 20 + 50 = 70 shows as 应收费用
                // and its fee 68 as 实收费用.
                Assert.Equal(new[]
                {
                    "费别|病人|结算次数|数量|应收费用|实收费用",
                    "医保|病人一|1|3|70|68",
                    "小计|1|3|70|68",
                    "自费|病人二|1|3|150|120",
                    "小计|1|3|150|120",
                    "|合计|2|6|220|188",
                }, Site.Rows(html));
            }
        }

        /// <summary>
        /// P1 pays 1000 and is refunded 200 in cash, P2 pays 500 by cheque, and P1 has a 50
        /// outpatient deduction; operator C1 handles all of them.
        /// </summary>
        private static void SeedPrepayments(string h)
        {
            TestDb.Exec("insert into Pat_Master_Info(hospitalID, PatientID, Name, FeeType) values(@h, 'P1', '病人一', '医保'), (@h, 'P2', '病人二', '自费')", "@h", h);
            TestDb.Exec("insert into G_B_Worker(HospitalID, WorkerID, Name) values(@h, 'C1', '收款甲')", "@h", h);
            TestDb.Exec(@"insert into Pat_Prepayment(hospitalID, PrepayID, PatientID, HandleType, PaymentType, Fee, OperatorNo, FeeDate) values
                (@h, 'Y1', 'P1', '交款', '现金', 1000, 'C1', '2024-05-01 09:00:00'), (@h, 'Y2', 'P1', '退款', '现金', -200, 'C1', '2024-05-06 09:00:00'),
                (@h, 'Y3', 'P2', '交款', '支票', 500, 'C1', '2024-05-02 09:00:00')", "@h", h);
            TestDb.Exec("insert into Pat_OPrepayment(hospitalID, OPrepayID, PatientID, Fee, OperatorNo, FeeDate) values(@h, 'O1', 'P1', 50, 'C1', '2024-05-03 09:00:00')", "@h", h);
        }

        [Fact]
        public void PrepaymentsAndOutpatientDeductionsWithTheBalance()
        {
            SeedPrepayments("PP1");
            using (var b = site.Open("PP1"))
            {
                Assert.Contains("Stat_Prepay_RR_Show.aspx", b.Get("Stat/Stat_Prepay_RR.aspx"));
                // This page takes tb_Form_ field names, and 交退费门诊扣款 asks for both receipts and
                // deductions.
                var html = b.Post("Stat/Stat_Prepay_RR_Show.aspx", "tb_Form_Stitle", "", "tb_Form_HospitalID", "PP1", "tb_Form_Con", " and p.FeeDate >= '2024-05-01 00:00:00'",
                    "tb_Form_SItem", "OPERATOR", "tb_Form_Group", "FEETYPE", "tb_Form_StrCondition", "开始日期,2024-05-01 00:00:00", "tb_Form_Stat_Content", "交退费门诊扣款");
                // 医保's receipts are two entries netting 1000 − 200 = 800, and less the 50
                // deduction the balance is 750. The total is 1300 − 50 = 1250.
                Assert.Equal(new[]
                {
                    "费别|操作员|收退费|扣款|结余费用",
                    "人次|费用|人次|费用",
                    "医保|收款甲|2|800|1|50|750",
                    "小计|2|800|1|50|750",
                    "自费|收款甲|1|500|0|0|500",
                    "小计|1|500|0|0|500",
                    "|合计|3|1300|1|50|1250",
                }, Site.Rows(html));
            }
        }

        [Fact]
        public void PrepaymentsOrDeductionsAlone()
        {
            SeedPrepayments("PP2");
            string sql;
            // By handling type, 交款 sums Y1 and Y3 to 1500 and 退款 is Y2's −200; the returned SQL is
            // not checked.
            Assert.Equal(new[] { "交款|2|1500", "退款|1|-200", "|3|1300" }, OBillTests.Table(Stat_Prepay.Get_Prepay_Prepay_Master("PP2", "", "HANDLETYPE", "no", out sql)));
            Assert.Equal(new[] { "门诊扣款|1|50", "|1|50" }, OBillTests.Table(Stat_Prepay.Get_Prepay_OPrepay_Master("PP2", "", "HANDLETYPE", "no", out sql)));
        }

        [Fact]
        public void FeeTypePickerChecksTheTypesItIsGiven()
        {
            TestDb.Exec("insert into G_S_FeeType(FeeType) values('费别甲'), ('费别乙')");
            using (var b = site.Open())
            {
                // The FeeType query value lists the types to pre-check: 费别乙 is checked, and 费别甲 is
                // rendered without checked.
                var html = b.Get("Stat/Stat_FeeType_______.aspx?FeeType=" + System.Uri.EscapeDataString("('费别乙')"));
                Assert.Matches("type=\"checkbox\"[^>]*checked=\"checked\" value=\"费别乙\"", html);
                Assert.Matches("type=\"checkbox\" name=\"[^\"]*\" value=\"费别甲\"", html);
            }
        }
    }
}

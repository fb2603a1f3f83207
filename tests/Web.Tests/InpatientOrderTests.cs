/*
 * Checks the inpatient order and inpatient history statistics. Each test seeds rows under its own
 * hospital ID. It then either posts the query form through a browser session on the site fixture
 * or calls Stat_IDoct directly, and compares the result as pipe-joined lines. Grouped reports show
 * the group value only on a group's first row, follow each group with a 小计 row and end with a 合计
 * row. The cross-tab tests turn 核算类别 into columns and also check the print view and the SQL handed
 * back.
 */
using BLL.Stat;
using Xunit;
using static Web.Tests.Inpatient;

namespace Web.Tests
{
    /// <summary>住院病人医嘱、住院史 (grouped rows, the 核算类别 cross-tab and its print).</summary>
    [Collection("site")]
    public class InpatientOrderTests
    {
        /// <summary>
        /// Each test uses its own hospital ID, so tests sharing this fixture and its database never
        /// see each other's rows.
        /// </summary>
        private readonly Site site;
        public InpatientOrderTests(Site site) { this.site = site; }

        private static void Orders(string h)
        {
            Admissions(h);
            Insert("G_B_OrderClass", "HospitalID,ClassCode,ClassName", R(h, "A", "药品"), R(h, "B", "治疗"));
            Insert("Pat_Order", "hospitalID,VisitID,OrderClass,OrderText,Administration,RepeatFlag,OrderDoctor,StartDate",
                R(h, "V1", "A", "阿莫西林", "口服", "长期", "W1", "2024-03-02 08:00:00"), R(h, "V1", "A", "头孢", "静滴", "临时", "W1", "2024-03-03 08:00:00"),
                R(h, "V1", "B", "换药", null, "临时", "W2", "2024-03-04 08:00:00"), R(h, "V2", "A", "阿莫西林", "口服", "长期", "W2", "2024-03-05 08:00:00"),
                R(h, "V2", "A", "阿莫西林", "口服", "长期", "W2", "2024-04-05 08:00:00"));
        }

        [Fact]
        public void OrdersByClassGroupedByRepeatFlag()
        {
            Orders("IR1");
            Dict("G_S_Administration", "Administration", "IR1口服");
            using (var b = site.Open("IR1"))
            {
                var page = b.Get("Stat/Stat_IDoct_Order.aspx");
                Assert.Contains("<option value=\"IR1口服\">IR1口服</option>", page);
                // The condition keeps only orders started in one month, so the last order of V2
                // falls outside it. 临时 then holds one 治疗 order (换药) and one 药品 order (头孢), both of
                // V1. 长期 holds the 阿莫西林 orders of V1 and V2, so the total is 4 orders of 2
                // patients.
                var rows = Show(b, "Stat_IDoct_Order_Show.aspx", "tb_Form_", "IR1",
                    " and o.StartDate >= '2024-03-01 00:00:00' and o.StartDate <= '2024-03-31 23:59:59'", "ORDERCLASS", "REPEATFLAG");
                Assert.Equal(new[]
                {
                    "长期/临时|医嘱类别|医嘱条数|病人数",
                    "临时|治疗|1|1",
                    "药品|1|1",
                    "小计|2|1",
                    "长期|药品|2|2",
                    "小计|2|2",
                    "|合计|4|2",
                }, rows);
            }
        }

        [Fact]
        public void OrdersByDoctorOfOneDrug()
        {
            Orders("IR2");
            string sql;
            // There is no date condition, so the like filter keeps all three 阿莫西林 orders: one by
            // W1 for V1 and two by W2, both for V2. Group "no" gives a flat table whose total row
            // has an empty first cell.
            var t = Stat_IDoct.Get_IDoct_Order_Master("IR2", " and o.OrderText like '%阿莫%'", "ORDERDOCTOR", "no", out sql);
            Assert.Equal(new[] { "开单医生|医嘱条数|病人数", "张医生|1|1", "李医生|2|1", "|3|2" }, TestDb.Lines(t));
        }

        /// <summary>V1 (自费, ordered in 内科 by 张医生) and V2 (医保, 外科, 李医生), both discharged from 外科.</summary>
        private static void Costs(string h)
        {
            Admissions(h);
            Insert("pat_cost_detail", "hospitalID,PatientID,VisitID,OrderDept,OrderDoctor,PerformDept,PriceClass,amount,Cost,Fee",
                R(h, "P1", "V1", "D1", "W1", "D2", "药费", 2, 20, 18), R(h, "P1", "V1", "D1", "W1", "D1", "检查费", 1, 50, 50),
                R(h, "P2", "V2", "D2", "W2", "D2", "药费", 3, 30, 27), R(h, "P2", "V2", "D2", "W2", "D2", "检查费", 1, 60, 60));
        }

        [Fact]
        public void HistoryCostsByOrderDepartmentGroupedByFeeType()
        {
            Costs("IH1");
            // The quality dictionary entry is seeded so the query page can be checked to list it
            // as an option.
            Dict("G_S_MRQuality", "MRQualityName", "IH1甲级");
            using (var b = site.Open("IH1"))
            {
                Assert.Contains("<option value=\"IH1甲级\">IH1甲级</option>", b.Get("Stat/Stat_IDoct_Patients.aspx"));
                // Fee type separates V2's two cost rows (amounts 3+1, cost 30+60, fee 27+60) from
                // V1's (2+1, 20+50, 18+50). That gives 4|90|87 and 3|70|68, and a total of
                // 7|160|155.
                var rows = Show(b, "Stat_IDoct_Patients_Show.aspx", "Txt_Form_", "IH1", " and a.AdmissionDate >= '2024-02-01 00:00:00'", "ORDERDEPT", "FEETYPE");
                Assert.Equal(new[]
                {
                    "费别|开单科室|数量|应收费用|实收费用",
                    "医保|外科|4|90|87",
                    "小计|4|90|87",
                    "自费|内科|3|70|68",
                    "小计|3|70|68",
                    "|合计|7|160|155",
                }, rows);
            }
        }

        [Fact]
        public void HistoryCrossTabByReckonClassAndItsPrint()
        {
            Costs("IH2");
            using (var b = site.Open("IH2"))
            {
                b.Get("Stat/Stat_IDoct_Patients.aspx");
                var html = b.Post("Stat/Stat_IDoct_Patients_Show.aspx", "Txt_Form_Stitle", "", "Txt_Form_HospitalID", "IH2", "Txt_Form_Con", "",
                    "Txt_Form_SItem", "ORDERDOCTOR", "Txt_Form_Group", "RECKONCLASS", "Txt_Form_TxtCon", "");
                // The Fee column is cross-tabbed by price class per ordering doctor. V1's doctor
                // has 50 and 18, V2's has 60 and 27, and each row and the last line carry their
                // totals.
                var expected = new[] { "开单医生|检查费|药费|合计", "张医生|50|18|68", "李医生|60|27|87", "合计|110|45|155" };
                Assert.Equal(expected, Site.Rows(html, "sgv1"));

                var print = PostBack.Click(b, html, "LbtnPrint");
                Assert.Contains("Template_oBillDoctorCol", print);
                // The print table carries a data-name rather than an id, so it is renamed to let
                // Site.Rows read it. The print must repeat the grid rows without containing the
                // sgv1 grid itself.
                Assert.Equal(expected, Site.Rows(print.Replace("data-name=\"门诊开单医生_数据表\"", "id=\"print\""), "print"));
                Assert.DoesNotContain("id=\"sgv1\"", print);
            }
        }

        [Fact]
        public void HistoryCrossTabOfAnAdmissionItem()
        {
            Costs("IH3");
            string sql = "";
            // The sex condition leaves only V1's two cost rows, 50 and 18. The SQL handed back
            // through ref is run again to check that it yields the same first data row.
            var t = Stat_IDoct.Get_IDoct_Patients("IH3", " and p.Sex = '男'", "DISCHARGEDEPT", "RECKONCLASS", ref sql);
            Assert.Equal(new[] { "出院科室|检查费|药费|合计", "外科|50|18|68", "合计|50|18|68" }, TestDb.Lines(t));
            Assert.Equal("外科|50|18|68", TestDb.Lines(DAL.CBase.myDataTable(sql))[1]);
        }
    }
}

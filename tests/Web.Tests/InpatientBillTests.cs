/*
 * Checks the inpatient visit, arrears and prescription statistics. Each test seeds its own
 * hospital code (IA1, IB2, …) and compares the report as pipe-joined rows, either through a Show
 * page in an open site session or by calling the BLL method directly. The last test saves a stored
 * query preset through the arrears page's Ajax methods, reads it back, updates it and reads it
 * again.
 */
using System.Text.RegularExpressions;
using BLL.Stat;
using Xunit;
using static Web.Tests.Inpatient;

namespace Web.Tests
{
    /// <summary>住院人次、住院欠费、住院处方, and the presets those query pages save.</summary>
    [Collection("site")]
    public class InpatientBillTests
    {
        /// <summary>
        /// Shared by every test in the "site" collection; each test opens its own session on it
        /// with site.Open.
        /// </summary>
        private readonly Site site;
        public InpatientBillTests(Site site) { this.site = site; }

        /// <summary>V1 (29 days), V2 (10 days) and V3 (王一 again, 内科, 5 days, in March).</summary>
        private static void Stays(string h)
        {
            Admissions(h);
            // V3 reuses patient P1, so P1 has two stays; its Native 山东 supplies the second place
            // in the native-place report.
            Insert("Pat_Admission_Info", "hospitalID,VisitID,PatientID,Age,FeeType,Native,AdmissionDept,DischargeDept,AdmissionDate,DischargeDate",
                R(h, "V3", "P1", 40, "自费", "山东", "D1", "D1", "2024-03-10 08:00:00", "2024-03-15 10:00:00"));
            // InDays is set after the inserts: V1 29, V2 10, anything else 5. isnull fills an
            // empty Native with 河北, which is where V1 is counted below (河北|1|29).
            TestDb.Exec("update Pat_Admission_Info set InDays=case VisitID when 'V1' then 29 when 'V2' then 10 else 5 end, Native=isnull(Native,'河北') where hospitalID=@h", "@h", h);
        }

        [Fact]
        public void AdmissionsByDepartmentGroupedBySex()
        {
            Stays("IA1");
            Dict("G_S_AdmissionAim", "AdmissionAimName", "IA1治疗");
            using (var b = site.Open("IA1"))
            {
                Assert.Contains("<option value=\"IA1治疗\">IA1治疗</option>", b.Get("Stat/Stat_Pat_Admission_Info.aspx"));
                // The filter starts on February 1, so all three stays count; rows are itemized by
                // admission department and grouped by sex.
                var rows = Show(b, "Stat_Pat_Admission_Info_Show.aspx", "Txt_Form_", "IA1", " and a.AdmissionDate >= '2024-02-01 00:00:00'", "ADMISSIONDEPT", "SEX");
                // 男/内科 is V1 plus V3, 29 + 5 = 34 days; 女/外科 is V2 with 10 days. Each group ends
                // with a 小计 row, and the 合计 row gives 3 stays and 44 days.
                Assert.Equal(new[] { "性别|入院科室|人次|住院天数", "女|外科|1|10", "小计|1|10", "男|内科|2|34", "小计|2|34", "|合计|3|44" }, rows);
            }
        }

        [Fact]
        public void AdmissionsByNativePlace()
        {
            Stays("IA2");
            string sql = "";
            // Only V1 and V3 pass the discharge-date filter, so V2 is absent from the result.
            var t = Stat_Pat_Admission_Info.Get_Pat_Admission_Info("IA2", " and a.DischargeDate <= '2024-03-31 23:59:59'", "NATIVE", "no", ref sql);
            // With the group set to "no" there are no 小计 rows; the last row has an empty label and
            // sums 1 + 1 stays and 5 + 29 days.
            Assert.Equal(new[] { "籍贯|人次|住院天数", "山东|1|5", "河北|1|29", "|2|34" }, TestDb.Lines(t));
        }

        /// <summary>V1 owes 68 - 50, V2 has paid more than its 87, V3 owes 30 with nothing paid.</summary>
        private static void Debts(string h)
        {
            Stays(h);
            // There is no else branch, so V3 keeps a null PrepayFee, which the arrears report
            // shows as 0.
            TestDb.Exec("update Pat_Admission_Info set PrepayFee=case VisitID when 'V1' then 50 when 'V2' then 100 end where hospitalID=@h", "@h", h);
            // Fees per stay: V1 18 + 50 = 68, V2 87, V3 30.
            Insert("pat_cost_detail", "hospitalID,PatientID,VisitID,Fee", R(h, "P1", "V1", 18), R(h, "P1", "V1", 50), R(h, "P2", "V2", 87), R(h, "P1", "V3", 30));
        }

        [Fact]
        public void ArrearsByPatientGroupedByDepartment()
        {
            Debts("IB1");
            using (var b = site.Open("IB1"))
            {
                Assert.Contains("Stat_Pat_Arrearage_Show.aspx", b.Get("Stat/Stat_Pat_Arrearage.aspx"));
                // An empty where clause takes every stay. V2's prepayment of 100 exceeds its 87,
                // so V2 is not listed.
                var rows = Show(b, "Stat_Pat_Arrearage_Show.aspx", "Txt_Form_", "IB1", "", "PATIENT", "ADMISSIONDEPT");
                // P1's two debts, V1 and V3, are summed: fees 68 + 30 = 98, prepaid 50 + 0 = 50,
                // owed 18 + 30 = 48.
                Assert.Equal(new[]
                {
                    "入院科室|病人ID|姓名|欠费人次|总费用|预交金|欠费金额",
                    "内科|P1|王一|2|98|50|48",
                    "小计||2|98|50|48",
                    "|合计||2|98|50|48",
                }, rows);
            }
        }

        [Fact]
        public void ArrearsOfOneFeeTypeWithNothingPaid()
        {
            Debts("IB2");
            string sql;
            // Admitted from March 1 leaves only V3, whose fee type is 自费.
            var t = Stat_OBill.Get_Pat_Arrearage("IB2", " and a.AdmissionDate >= '2024-03-01 00:00:00'", "FEETYPE", "no", out sql);
            // The null prepayment appears as 0, so the whole 30 is owed.
            Assert.Equal(new[] { "费别|欠费人次|总费用|预交金|欠费金额", "自费|1|30|0|30", "|1|30|0|30" }, TestDb.Lines(t));
        }

        private static void Recipes(string h)
        {
            Admissions(h);
            // Code h+01 has two price rows: the current name from 2024-01-01 and 旧名, which stopped
            // on that date. The report shows only 阿莫西林胶囊, so each bill line is matched to one
            // price row, not both.
            Insert("price_list", "class,code,Specification,Unit,Name,StartDate,StopDate",
                R("药费", h + "01", "0.25g", "盒", "阿莫西林胶囊", "2024-01-01 00:00:00", null), R("药费", h + "01", "0.25g", "盒", "旧名", "2023-01-01 00:00:00", "2024-01-01 00:00:00"),
                R("检查费", h + "02", "次", "次", "CT检查", "2024-01-01 00:00:00", null));
            // There are four bill lines: a drug line each for P1 and P2, a CT for P2 in March, and
            // a CT for P1 on April 2 that the March range leaves out. Cost and Fee differ on the
            // drug lines (20/18, 30/27).
            Insert("pat_cost_detail", "hospitalID,PatientID,VisitID,OrderDept,OrderDoctor,PerformDept,PriceClass,PriceCode,Pricespec,unit,BillDate,amount,Cost,Fee",
                R(h, "P1", "V1", "D1", "W1", "D2", "药费", h + "01", "0.25g", "盒", "2024-03-05 09:00:00", 2, 20, 18),
                R(h, "P2", "V2", "D2", "W2", "D2", "药费", h + "01", "0.25g", "盒", "2024-03-06 09:00:00", 3, 30, 27),
                R(h, "P2", "V2", "D2", "W2", "D2", "检查费", h + "02", "次", "次", "2024-03-07 09:00:00", 1, 60, 60),
                R(h, "P1", "V1", "D1", "W1", "D2", "检查费", h + "02", "次", "次", "2024-04-02 09:00:00", 1, 50, 50));
        }

        [Fact]
        public void RecipesByPriceItemGroupedByPerformingDepartment()
        {
            Recipes("IP1");
            using (var b = site.Open("IP1"))
            {
                Assert.Contains("Stat_Pat_Recipe_Show.aspx", b.Get("Stat/Stat_Pat_Recipe.aspx"));
                // Only March bill dates count; rows are itemized by price item and grouped by
                // performing department, and every line is performed by D2.
                var rows = Show(b, "Stat_Pat_Recipe_Show.aspx", "Txt_Form_", "IP1",
                    " and c.BillDate >= '2024-03-01 00:00:00' and c.BillDate <= '2024-03-31 23:59:59'", "PRICEITEM", "PERFORMDEPT");
                // CT is P2's 1/60/60. The drug sums to amount 2 + 3 = 5, cost 20 + 30 = 50 and fee
                // 18 + 27 = 45. Subtotal and total are 6, 110 and 105.
                Assert.Equal(new[]
                {
                    "执行科室|收费项目|规格|单位|数量|应收费用|实收费用",
                    "外科|CT检查|次|次|1|60|60",
                    "阿莫西林胶囊|0.25g|盒|5|50|45",
                    "小计|||6|110|105",
                    "|合计|||6|110|105",
                }, rows);
            }
        }

        [Fact]
        public void RecipesByOrderingDoctorOfOnePatientSex()
        {
            Recipes("IP2");
            string sql = "";
            // Male patients only, with no date limit, so P1's April CT counts too.
            var t = Stat_OBill.Get_Pat_Recipe("IP2", " and p.Sex = '男'", "ORDERDOCTOR", "no", ref sql);
            // P1's lines under W1 sum to amount 2 + 1 = 3, cost 20 + 50 = 70 and fee 18 + 50 = 68.
            Assert.Equal(new[] { "开单医生|数量|应收费用|实收费用", "张医生|3|70|68", "|3|70|68" }, TestDb.Lines(t));
        }

        [Fact]
        public void PresetWithTheGivenSelectAndLinkSavesAndReadsBack()
        {
            using (var b = site.Open())
            {
                b.Get("Stat/Stat_Pat_Arrearage.aspx");
                const string type = "Web.Stat.Stat_Pat_Arrearage";
                // Identifies one preset by subsystem, statistic and item; the same key fields go
                // with every call below.
                string key = "\"subSysId\":\"iBill\",\"sStatID\":\"住院欠费\",\"sItemID\":\"内科欠费\"";
                // Inserts with an empty sSelect; value true is the success reply. The stat_Item
                // sent here comes back as SOrder.
                Assert.Equal("{\"value\":true,\"error\":null}", b.Ajax(type, "Insert_G_S_Stat_User", "{" + key
                    + ",\"sTitle\":\"内科\",\"sSelect\":\"\",\"swhere\":\" and a.AdmissionDept = 'D1'\",\"sGroup\":\"FEETYPE\",\"stat_Item\":\"PATIENT\",\"hospitalID\":\"1\"}"));
                // Regex.Unescape turns escaped characters in the Ajax reply back into text, so the
                // Chinese column aliases can be matched literally.
                string row = Regex.Unescape(b.Ajax(type, "Get_G_S_Stat_User", "{" + key + ",\"hospitalID\":\"1\"}"));
                // Although sSelect was sent empty, the stored row holds a select list and a
                // price-list date link, and these two checks expect both.
                Assert.Contains("convert(float,sum(obill_recipe_detail.Amount)) |数量|, convert(float,sum(obill_recipe_detail.cost)) |应收费用|", row);
                Assert.Contains("and( Price_List.StopDate>obill_recipe_master.visitDate or Price_List.StopDate is null)", row);
                // swhere and sGroup are stored as sent, and stat_Item is stored as SOrder.
                Assert.Contains("\"sWhere\":\" and a.AdmissionDept = 'D1'\",\"sGroup\":\"FEETYPE\",\"SOrder\":\"PATIENT\"", row);

                // Updating on the same key clears the where clause and changes the group and item;
                // the read-back must show the new values.
                Assert.Equal("{\"value\":true,\"error\":null}", b.Ajax(type, "Update_G_S_Stat_User", "{" + key
                    + ",\"sTitle\":\"内科\",\"sSelect\":\"\",\"swhere\":\"\",\"sGroup\":\"no\",\"stat_Item\":\"FEETYPE\",\"hospitalID\":\"1\"}"));
                Assert.Contains("\"sGroup\":\"no\",\"SOrder\":\"FEETYPE\"", b.Ajax(type, "Get_G_S_Stat_User", "{" + key + ",\"hospitalID\":\"1\"}"));
            }
        }
    }
}

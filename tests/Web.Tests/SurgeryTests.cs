/*
 * Checks the surgery, surgery application and surgery fee statistics against seeded data. Each
 * test inserts rows under its own hospital ID, loads the query page, posts the form to the show
 * page and compares the grid text. People and Operations build the shared cast: three departments,
 * three workers, two patients and four operations, three in March and one in April. The last test
 * calls BLL.Stat.Stat_Surgry directly to check its handling of an unknown item, the SQL it returns
 * and the columns of an empty result.
 */
using System.Linq;
using BLL.Stat;
using Xunit;

namespace Web.Tests
{
    /// <summary>手术、手术申请、手术收费统计: the query pages, their forms posted to the show pages, the BLL.</summary>
    [Collection("site")]
    public class SurgeryTests
    {
        private readonly Site site;
        public SurgeryTests(Site site) { this.site = site; }

        /// <summary>
        /// Patients carry the sex and fee type; the surgery rows reference them only by PatientID.
        /// </summary>
        private static void People(string h)
        {
            TestDb.Exec("insert into G_B_Dept(HospitalID, DeptID, DeptName) values(@h, 'D1', '普外科'), (@h, 'D2', '骨科'), (@h, 'OR', '手术室')", "@h", h);
            TestDb.Exec("insert into G_B_Worker(HospitalID, WorkerID, Name) values(@h, 'W1', '张刀'), (@h, 'W2', '李刀'), (@h, 'A1', '麻醉甲')", "@h", h);
            TestDb.Exec("insert into Pat_Master_Info(hospitalID, PatientID, Sex, FeeType) values(@h, 'P1', '男', '自费'), (@h, 'P2', '女', '医保')", "@h", h);
        }

        private static void Operations(string h)
        {
            People(h);
            // O1 and O3 are emergencies ('1'); O4 is in April, outside the March bound.
            TestDb.Exec(@"insert into Surgry_Operation(HospitalID, OperationNo, PatientID, OrderDept, Doctor, OperationDept, AnesthesiaMethod, Duration, EmergencyFlag, OperationDate) values
                (@h, 'O1', 'P1', 'D1', 'W1', 'OR', '全麻', 60, '1', '2024-03-01 09:00:00'), (@h, 'O2', 'P2', 'D1', 'W2', 'OR', '全麻', 90, '0', '2024-03-02 09:00:00'),
                (@h, 'O3', 'P1', 'D2', 'W1', 'OR', '局麻', 30, '1', '2024-03-05 09:00:00'), (@h, 'O4', 'P2', 'D2', 'W1', 'OR', '局麻', 45, '0', '2024-04-01 09:00:00')", "@h", h);
        }

        /// <summary>
        /// Unlike the other test classes, posts no title, condition text or item/group names, and
        /// returns the sgv1 grid as lines.
        /// </summary>
        private static string[] Show(Site.Browser b, string page, string h, string con, string item, string group)
        {
            var html = b.Post("Stat/" + page, "tb_Form_Stitle", "", "tb_Form_HospitalID", h, "tb_Form_Con", con, "tb_Form_SItem", item,
                "tb_Form_Group", group, "tb_Form_StrCondition", "", "h_itemName", "", "h_groupName", "");
            return Site.Grid(html, "sgv1").Select(r => string.Join("|", r)).ToArray();
        }

        /// <summary>
        /// Bounds a.OperationDate to March 2024, which keeps O1–O3.
        /// </summary>
        private const string March = " and a.OperationDate >= '2024-03-01 00:00:00' and a.OperationDate <= '2024-03-31 23:59:59'";

        [Fact]
        public void OperationsByDoctorGroupedByOrderDeptWithSubtotals()
        {
            Operations("SU1");
            // An anesthesia doctor and method that appear only on an undated operation; the query
            // page must still list them, while the March bound keeps SUO1 out of the grid.
            TestDb.Exec("insert into G_B_Worker(HospitalID, WorkerID, Name) values('SU1', 'SUW1', '麻醉SU')");
            TestDb.Exec("insert into Surgry_Operation(HospitalID, OperationNo, AnesthesiaDoctor, AnesthesiaMethod) values('SU1', 'SUO1', 'SUW1', '针麻SU')");
            using (var b = site.Open("SU1"))
            {
                var page = b.Get("Stat/Stat_Surgry_Operation.aspx");
                Assert.Contains("Stat_Surgry_Operation_Show.aspx", page);
                Assert.Contains("<option value=\"SUW1\">麻醉SU</option>", page);
                Assert.Contains("<option value=\"针麻SU\">针麻SU</option>", page);
                // By ordering department: 普外科 has O1 (张刀, emergency, 60 min) and O2 (李刀, 90); 骨科
                // has O3 (张刀, emergency, 30); the total is 3 operations, 2 emergencies and 180
                // min.
                Assert.Equal(new[]
                {
                    "申请科室|医生|手术例数|急诊例数|手术时长",
                    "普外科|张刀|1|1|60",
                    "李刀|1|0|90",
                    "小计|2|1|150",
                    "骨科|张刀|1|1|30",
                    "小计|1|1|30",
                    "|合计|3|2|180",
                }, Show(b, "Stat_Surgry_Operation_Show.aspx", "SU1", March, "DOCTOR", "ORDERDEPT"));
            }
        }

        [Fact]
        public void AppliesByAnesthesiaMethodCountEmergenciesAndCancellations()
        {
            People("SU2");
            // A4 falls before the ApplyDate bound. 全麻 counts A1 (emergency) and A2 (cancelled),
            // giving 2|1|1; 局麻 counts A3 only.
            TestDb.Exec(@"insert into Surgry_OperationApply(HospitalID, ApplyNo, PatientID, AnesthesiaMethod, EmergencyFlag, CancelFlag, ApplyDate) values
                ('SU2', 'A1', 'P1', '全麻', '1', '0', '2024-05-02 08:00:00'), ('SU2', 'A2', 'P2', '全麻', '0', '1', '2024-05-03 08:00:00'),
                ('SU2', 'A3', 'P1', '局麻', '0', '0', '2024-05-04 08:00:00'), ('SU2', 'A4', 'P1', '局麻', '0', '0', '2024-04-04 08:00:00')");
            using (var b = site.Open("SU2"))
            {
                Assert.Contains("Stat_Surgry_OperationApply_Show.aspx", b.Get("Stat/Stat_Surgry_OperationApply.aspx"));
                Assert.Equal(new[] { "麻醉方法|申请例数|急诊例数|取消例数", "全麻|2|1|1", "局麻|1|0|0", "合计|3|1|1" },
                    Show(b, "Stat_Surgry_OperationApply_Show.aspx", "SU2", " and a.ApplyDate >= '2024-05-01 00:00:00'", "ANESTHESIAMETHOD", "no"));
            }
        }

        [Fact]
        public void FeesByPriceItemNamedByThePriceValidOnTheBillDate()
        {
            Operations("SU3");
            TestDb.Exec(@"insert into Surgry_OperationFee(HospitalID, OperationNo, PriceClass, PriceCode, Amount, Cost, Fee, BillDate) values
                ('SU3', 'O1', 'S', 'SU3A', 1, 100, 80, '2024-06-01 10:00:00'), ('SU3', 'O2', 'S', 'SU3A', 2, 200, 160, '2024-07-01 10:00:00'),
                ('SU3', 'O1', 'S', 'SU3B', 1, 50, 50, '2024-06-01 10:00:00')");
            // SU3A has two names split at 2024-06-15, so O1's June 1 bill shows 手术费(旧) and O2's
            // July 1 bill shows 手术费; price_list has no hospital column, hence the test-specific
            // codes.
            TestDb.Exec(@"insert into price_list(class, code, Name, StartDate, StopDate) values ('S', 'SU3A', '手术费(旧)', '2000-01-01 00:00:00', '2024-06-15 00:00:00'),
                ('S', 'SU3A', '手术费', '2024-06-15 00:00:00', null), ('S', 'SU3B', '麻醉费', '2000-01-01 00:00:00', null)");
            using (var b = site.Open("SU3"))
            {
                Assert.Contains("Stat_Surgry_OperationFee_Show.aspx", b.Get("Stat/Stat_Surgry_OperationFee.aspx"));
                Assert.Equal(new[] { "收费项目|数量|应收费用|实收费用", "手术费|2|200|160", "手术费(旧)|1|100|80", "麻醉费|1|50|50", "合计|4|350|290" },
                    Show(b, "Stat_Surgry_OperationFee_Show.aspx", "SU3", "", "PRICEITEM", "no"));
            }
        }

        [Fact]
        public void UnknownItemCountsByOperationDeptTheSqlReproducesTheResultAndNoDataKeepsTheColumns()
        {
            Operations("SU4");
            string sql = "";
            // Item X matches no item the page offers, and the rows come out by operation
            // department. With only the emergencies O1 and O3, that is 手术室 with 2 operations, 2
            // emergencies and 60+30=90 min, plus a totals row.
            var dt = Stat_Surgry.Get_Surgry_Operation_Master("SU4", " and a.EmergencyFlag = '1'", "X", "no", ref sql);
            Assert.Equal(new[] { "手术室|2|2|90", "|2|2|90" }, dt.Rows.Cast<System.Data.DataRow>().Select(r => string.Join("|", r.ItemArray)));
            // The hospital is written into the SQL as a literal, so the text runs on its own and
            // returns the same two rows.
            Assert.DoesNotContain("@HospitalID", sql);
            Assert.Equal(2, DAL.CBase.myDataTable(sql).Rows.Count);
            // Hospital SU0 has no applications, yet the result still has its four columns.
            Assert.Equal(4, Stat_Surgry.Get_Surgry_OperationApply_Master("SU0", "", "ORDERDEPT", "no", ref sql).Columns.Count);
        }
    }
}

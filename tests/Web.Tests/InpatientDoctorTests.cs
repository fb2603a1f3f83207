/*
 * Checks the consultation, operation and transfusion statistics for inpatients, each test using
 * its own hospital code and the stays that Admissions(h) seeds. Page tests load the query page
 * first and check that either a dictionary entry added with Dict appears as an option or the Show
 * page is linked, then read the Show page. BLL tests call Stat_IDoct and Stat_Operation directly
 * with an item and a group.
 */
using BLL.Stat;
using Xunit;
using static Web.Tests.Inpatient;

namespace Web.Tests
{
    /// <summary>住院会诊、住院病人手术、住院病人输血: query pages, show pages, and the BLL's item/group variants.</summary>
    [Collection("site")]
    public class InpatientDoctorTests
    {
        private readonly Site site;
        public InpatientDoctorTests(Site site) { this.site = site; }

        /// <summary>
        /// {0} is replaced by a date column, e.g. c.ConsultationDate, bounding it to March 1 to
        /// March 31, 2024.
        /// </summary>
        private const string March = " and {0} >= '2024-03-01 00:00:00' and {0} <= '2024-03-31 23:59:59'";

        private static void Consultations(string h)
        {
            Admissions(h);
            // V1 has two consultations of 30 by W2 in D2; V2 has one of 20.5 by W1 in D1 in March
            // and one of 30 in April.
            Insert("iDoct_Consultation", "hospitalID,VisitID,ApplyDept,ApplyDoctor,ConsultationDept,ConsultationDoctor,ConsultationDate,Fee",
                R(h, "V1", "D1", "W1", "D2", "W2", "2024-03-05 10:00:00", 30), R(h, "V1", "D1", "W1", "D2", "W2", "2024-03-10 10:00:00", 30),
                R(h, "V2", "D2", "W2", "D1", "W1", "2024-03-06 10:00:00", 20.5), R(h, "V2", "D2", "W2", "D2", "W2", "2024-04-01 10:00:00", 30));
        }

        [Fact]
        public void ConsultationsByDoctorGroupedByDepartment()
        {
            Consultations("IC1");
            using (var b = site.Open("IC1"))
            {
                var page = b.Get("Stat/Stat_IDoct_Consultation.aspx");
                Assert.Contains("Stat_IDoct_Consultation_Show.aspx", page);
                // The April consultation is outside March and drops out.
                var rows = Show(b, "Stat_IDoct_Consultation_Show.aspx", "tb_Form_", "IC1", string.Format(March, "c.ConsultationDate"), "CONSULTATIONDOCTOR", "CONSULTATIONDEPT");
                // 内科 is V2's single 20.5 by 张医生, and 外科 is V1's two by 李医生, 30 + 30 = 60. The
                // total is 3 consultations and 80.5.
                Assert.Equal(new[]
                {
                    "会诊科室|会诊医生|会诊次数|会诊费用",
                    "内科|张医生|1|20.5",
                    "小计|1|20.5",
                    "外科|李医生|2|60",
                    "小计|2|60",
                    "|合计|3|80.5",
                }, rows);
            }
        }

        [Fact]
        public void ConsultationItemsOfTheConsultantAndOfTheAdmission()
        {
            Consultations("IC2");
            string sql = "";
            // TITLE comes from the consultant; 自费 keeps V1's two consultations, both by a 主治医师.
            var byTitle = Stat_IDoct.Get_IDoct_Consultation_Master("IC2", " and a.FeeType = '自费'", "TITLE", "no", ref sql);
            Assert.Equal(new[] { "职称|会诊次数|会诊费用", "主治医师|2|60", "|2|60" }, TestDb.Lines(byTitle));
            // sql comes back holding the query text, and running it again through
            // DAL.CBase.myDataTable gives the same table.
            Assert.Equal(TestDb.Lines(byTitle), TestDb.Lines(DAL.CBase.myDataTable(sql)));

            var bySex = Stat_IDoct.Get_IDoct_Consultation_Master("IC2", "", "SEX", "APPLYDOCTOR", ref sql);
            // With no date limit all four count: 张医生 applied for V1 (male), 30 + 30; 李医生 applied
            // for V2 (female), 20.5 + 30 = 50.5. The total is 110.5.
            Assert.Equal(new[] { "申请医生|性别|会诊次数|会诊费用", "张医生|男|2|60", "张医生||2|60", "李医生|女|2|50.5", "李医生||2|50.5", "||4|110.5" }, TestDb.Lines(bySex));
        }

        [Fact]
        public void OperationsByIncisionGradeGroupedByDischargeDepartment()
        {
            Admissions("IO1");
            Dict("G_S_IncisionGrade", "IncisionGrade", "IO1切口Ⅰ");
            // V2's second operation is in February and falls outside March.
            Insert("Pat_Operation", "hospitalID,VisitID,OperationNo,OperationName,OperationDate,IncisionGrade,AnaesthesiaMethod,Operator",
                R("IO1", "V1", 1, "阑尾切除术", "2024-03-03 10:00:00", "Ⅰ", "全麻", "W2"), R("IO1", "V1", 2, "清创术", "2024-03-04 10:00:00", "Ⅱ", "局麻", "W2"),
                R("IO1", "V2", 1, "清创术", "2024-03-05 10:00:00", "Ⅱ", "局麻", "W1"), R("IO1", "V2", 2, "清创术", "2024-02-05 10:00:00", "Ⅱ", "局麻", "W1"));
            using (var b = site.Open("IO1"))
            {
                Assert.Contains("<option value=\"IO1切口Ⅰ\">IO1切口Ⅰ</option>", b.Get("Stat/Stat_IDoct_Operation.aspx"));
                var rows = Show(b, "Stat_IDoct_Operation_Show.aspx", "tb_Form_", "IO1", string.Format(March, "o.OperationDate"), "INCISIONGRADE", "no");
                // Grade Ⅱ has two operations on two stays. The 合计 row counts operations as 1 + 2 =
                // 3 but counts each person once, giving 2 rather than the sum of the per-grade
                // counts.
                Assert.Equal(new[] { "切口等级|手术例数|手术人数", "Ⅰ|1|1", "Ⅱ|2|2", "合计|3|2" }, rows);
            }
        }

        [Fact]
        public void OperationItemsOfTheOperationAndOfTheAdmission()
        {
            Admissions("IO2");
            Insert("Pat_Operation", "hospitalID,VisitID,OperationNo,OperationName,OperationDate,AnaesthesiaMethod,Operator",
                R("IO2", "V1", 1, "阑尾切除术", "2024-03-03 10:00:00", "全麻", "W2"), R("IO2", "V2", 1, "清创术", "2024-03-05 10:00:00", "局麻", "W1"),
                R("IO2", "V2", 2, "清创术", "2024-03-06 10:00:00", "局麻", "W1"));
            string sql;
            // Female patients only, which leaves V2, whose two operations were done by W1.
            var t = Stat_Operation.Get_IDoct_Transfusion_Master("IO2", " and p.Sex = '女'", "OPERATOR", "ADMISSIONDEPT", out sql);
            // Two operations on one stay give 例数 2 and 人数 1.
            Assert.Equal(new[] { "入院科室|手术医生|手术例数|手术人数", "外科|张医生|2|1", "外科||2|1", "||2|1" }, TestDb.Lines(t));
            // Only V2's operations pass the age filter, and there is no grouping.
            t = Stat_Operation.Get_IDoct_Transfusion_Master("IO2", " and a.Age >= '50'", "ANAESTHESIAMETHOD", "no", out sql);
            Assert.Equal(new[] { "麻醉方式|手术例数|手术人数", "局麻|2|1", "|2|1" }, TestDb.Lines(t));
        }

        [Fact]
        public void TransfusionsByTypeGroupedByFeeType()
        {
            Admissions("IT1");
            // The new transfusion type must appear as an option on the query page.
            Dict("G_S_TransfusionType", "BloodType", "IT1红细胞");
            Insert("Pat_Transfusion", "hospitalID,VisitID,TransfusionDate,TransfusionType,Amount",
                R("IT1", "V1", "2024-03-03 10:00:00", "红细胞", 2), R("IT1", "V1", "2024-03-04 10:00:00", "血浆", 200),
                R("IT1", "V2", "2024-03-05 10:00:00", "红细胞", 1.5), R("IT1", "V2", "2024-03-06 10:00:00", "红细胞", 1));
            using (var b = site.Open("IT1"))
            {
                Assert.Contains("<option value=\"IT1红细胞\">IT1红细胞</option>", b.Get("Stat/Stat_IDoct_Pat_Transfusion.aspx"));
                // Takes March transfusions of stays discharged from D2, itemized by type and
                // grouped by fee type.
                var rows = Show(b, "Stat_IDoct_Pat_Transfusion_Show.aspx", "tb_Form_", "IT1", string.Format(March, "t.TransfusionDate") + " and a.DischargeDept = 'D2'", "TRANSFUSIONTYPE", "FEETYPE");
                // 医保 is V2's red cells, 1.5 + 1 = 2.5. Under 自费, V1 has red cells 2 and plasma
                // 200, and the 小计 counts V1 as one person. The total is 4 transfusions, 2 people
                // and 204.5.
                Assert.Equal(new[]
                {
                    "费别|输血种类|输血次数|输血人数|输血量",
                    "医保|红细胞|2|1|2.5",
                    "小计|2|1|2.5",
                    "自费|红细胞|1|1|2",
                    "血浆|1|1|200",
                    "小计|2|1|202",
                    "|合计|4|2|204.5",
                }, rows);
            }
        }

        [Fact]
        public void TransfusionItemOfTheAdmission()
        {
            Admissions("IT2");
            Insert("Pat_Transfusion", "hospitalID,VisitID,TransfusionDate,TransfusionType,Amount",
                R("IT2", "V1", "2024-03-03 10:00:00", "红细胞", 2), R("IT2", "V2", "2024-03-05 10:00:00", "红细胞", 1));
            string sql = "";
            // No filter; each stay has one transfusion, grouped by admission department.
            var t = Stat_IDoct.Get_IDoct_Transfusion_Master("IT2", "", "ADMISSIONDEPT", "no", ref sql);
            Assert.Equal(new[] { "入院科室|输血次数|输血人数|输血量", "内科|1|1|2", "外科|1|1|1", "|2|2|3" }, TestDb.Lines(t));
        }
    }
}

/*
 * Exercises the registration and appointment statistics pages through the shared site. Each test
 * seeds rows under a test-only hospital ID, checks the query page's option lists and posts the
 * form to the show page to compare the grid. It then uses postbacks to switch the measure and open
 * the chart. Registrations reuse ODoctTests.SeedRegist.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Web.Tests
{
    /// <summary>门诊挂号（look-ups, measure switch, chart）and 门诊挂号预约: query page, form posted to the show page, postbacks.</summary>
    [Collection("site")]
    public class RegistTests
    {
        private readonly Site site;
        public RegistTests(Site site) { this.site = site; }

        /// <summary>
        /// Same post the query page makes, with the title 挂号 and a 挂号类别 condition text.
        /// </summary>
        private static string Show(Site.Browser b, string page, string h, string con, string item, string group, string itemName = "", string groupName = "")
        {
            return b.Post("Stat/" + page, "tb_Form_Stitle", "挂号", "tb_Form_HospitalID", h, "tb_Form_Con", con, "tb_Form_SItem", item,
                "tb_Form_Group", group, "tb_Form_StrCondition", "挂号类别,普通号", "h_itemName", itemName, "h_groupName", groupName);
        }

        [Fact]
        public void RegistrationsBySexPivotByFeeTypeWithLookupsMeasuresAndChart()
        {
            // Inserted night first; the option check below expects 早诊 before 夜诊, which is the
            // order of StartTime.
            TestDb.Exec("insert into Regist_TimeSlice(HospitalID, TimeName, StartTime) values('RG1', 'RG夜诊', '18:00'), ('RG1', 'RG早诊', '06:00')");
            TestDb.Exec("insert into Regist_Type(HospitalID, RegistType) values('RG1', 'RG急诊')");
            // A bare registration with only a RegistID; its value must still appear among the 挂号类别
            // options.
            TestDb.Exec("insert into Regist_Master(HospitalID, RegistNo, RegistID) values('RG1', 'RG1', 'RG号')");
            ODoctTests.SeedRegist("RG1");
            using (var b = site.Open("RG1"))
            {
                var query = b.Get("Stat/Stat_REGIST_Regist.aspx");
                Assert.Matches("<option value=\"RG早诊\">RG早诊</option>\\s*(<option[^>]*>[^<]*</option>\\s*)*<option value=\"RG夜诊\">", query);
                Assert.Contains("<option value=\"RG急诊\">RG急诊</option>", query);
                Assert.Contains("<option value=\"RG号\">RG号</option>", query);

                // There is no date bound, so 普通号 keeps R1, R2 and R4: 女 is R2 (医保), and 男 is R1
                // and R4 (both 自费). The totals row is labelled 合计 in the first cell.
                var html = Show(b, "Stat_REGIST_Regist_Show.aspx", "RG1", " and r.RegistID = '普通号'", "SEX", "FEETYPE", "性别", "费别");
                Assert.Equal(new[] { "性别|医保|自费|合计", "女|1|0|1", "男|0|2|2", "合计|1|2|3" }, Site.Rows(html));

                // The fourth ck_Data option, clinicfee, sums ClinicFee; each of those
                // registrations has 5, so 男 gives 10.
                html = PostBack.Click(b, html, "ck_Data$3", "ck_Data", "clinicfee");
                Assert.Equal(new[] { "性别|医保|自费|合计", "女|5|0|5", "男|0|10|10", "合计|5|10|15" }, Site.Rows(html));

                var chart = PostBack.Click(b, html, "lb_Chart");
                Assert.Contains("诊疗费", chart);
                Assert.Equal(new[] { "医保", "自费", "合计" }, Regex.Matches(chart, "<label for=\"ck_Items_\\d+\">([^<]*)</label>").Cast<Match>().Select(m => m.Groups[1].Value));
            }
        }

        [Fact]
        public void AppointmentsByDeptGroupedByTimeSlice()
        {
            ODoctTests.SeedPeople("RA1");
            // A5 lies in April and is cut by the VisitDate bound. RegistFlag '1' counts as
            // registered, while A4's null and A2's '0' both count as not registered.
            TestDb.Exec(@"insert into Regist_Appoint(HospitalID, AppointNo, Sex, FeeType, RegistID, TimeSlice, DeptID, DoctorID, AppointRegistPerson, AppointDate, VisitDate, RegistFlag) values
                (@h, 'A1', '男', '自费', '普通号', '上午', 'K1', 'W1', 'W2', '2024-05-01 08:00:00', '2024-05-03 08:00:00', '1'),
                (@h, 'A2', '女', '医保', '普通号', '下午', 'K1', 'W1', 'W2', '2024-05-01 08:00:00', '2024-05-03 13:00:00', '0'),
                (@h, 'A3', '女', '医保', '专家号', '上午', 'K2', 'W2', 'W1', '2024-05-02 08:00:00', '2024-05-04 08:00:00', '1'),
                (@h, 'A4', '女', '医保', '专家号', '上午', 'K2', 'W2', 'W1', '2024-05-02 08:00:00', '2024-05-04 08:00:00', null),
                (@h, 'A5', '女', '医保', '专家号', '上午', 'K2', 'W2', 'W1', '2024-04-02 08:00:00', '2024-04-04 08:00:00', '1')", "@h", "RA1");
            using (var b = site.Open("RA1"))
            {
                Assert.Contains("Stat_REGIST_RegistAppoint_Show.aspx", b.Get("Stat/Stat_REGIST_RegistAppoint.aspx"));
                // 上午: 内科 has A1 (registered) and 外科 has A3 and A4 (one each way), subtotal 3|2|1;
                // 下午 has only A2, unregistered.
                var rows = Site.Rows(Show(b, "Stat_REGIST_RegistAppoint_Show.aspx", "RA1", " and a.VisitDate >= '2024-05-01 00:00:00'", "DEPT", "TIMESLICE"));
                Assert.Equal(new[]
                {
                    "时段|科室|预约人次|已挂号人次|未挂号人次",
                    "上午|内科|1|1|0", "外科|2|1|1", "小计|3|2|1",
                    "下午|内科|1|0|1", "小计|1|0|1",
                    "|合计|4|2|2",
                }, rows);
            }
        }
    }
}

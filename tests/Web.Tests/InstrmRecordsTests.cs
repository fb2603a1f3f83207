/*
 * Checks the instrument archive, depreciation, repair and retirement statistics. Seed gives a
 * hospital its departments, maintainers, instrument dictionary, archives and logs, and each test
 * posts a show page through a browser session. Archives posts the Txt_Form_ fields with the date
 * and archives flags. Log first checks that the query page offers the instrument flag, then posts
 * the tb_Form_ fields with the by-date and instrument flags. Both return the grid as pipe-joined
 * lines.
 */
using Xunit;

namespace Web.Tests
{
    /// <summary>设备档案、折旧、维修、停用: query page, the form posted to the show page, the date and instrument/accessory flags.</summary>
    [Collection("site")]
    public class InstrmRecordsTests
    {
        private readonly Site site;
        public InstrmRecordsTests(Site site) { this.site = site; }

        private static void Seed(string h)
        {
            // instrm_Class has no hospital column, so its rows are inserted only when missing and
            // are shared by every test. Instrument codes are prefixed with the hospital ID so they
            // stay distinct.
            TestDb.Exec("insert into instrm_Class(ClassCode, ClassName) select 'IC1', '医疗设备' where not exists (select 1 from instrm_Class where ClassCode='IC1')");
            TestDb.Exec("insert into instrm_Class(ClassCode, ClassName) select 'IC2', '办公设备' where not exists (select 1 from instrm_Class where ClassCode='IC2')");
            TestDb.Exec("insert into G_B_Dept(HospitalID, DeptID, DeptName) values(@h, 'K2', '内科'), (@h, 'K3', '外科')", "@h", h);
            TestDb.Exec("insert into instrm_Manufacturer(HospitalID, ManufacturerID, ManufacturerName, ManufacturerType) values(@h, 'R1', '维修商一', '3'), (@h, 'R2', '维修商二', '3')", "@h", h);
            TestDb.Exec("insert into instrm_Dict(InstrmCode, InstrmName, InstrmSpec, Unit, InstrmClass) values(@h || 'A', '监护仪', 'M100', '台', 'IC1'), (@h || 'B', '电脑', 'PC', '台', 'IC2')", "@h", h);
            // A1 and A3 carry archives flag 1 and A2 carries flag 2. Their start dates fall in two
            // different years, which the date-flag test relies on.
            TestDb.Exec(@"insert into instrm_Archives(HospitalID, ArchivesNo, InstrmCode, ArchivesFlag, DeptID, Price, StartDate) values
                (@h, 'A1', @h || 'A', '1', 'K2', 5000, '2023-05-10 00:00:00'), (@h, 'A2', @h || 'B', '2', 'K2', 400, '2024-03-02 00:00:00'),
                (@h, 'A3', @h || 'A', '1', 'K3', 8000, '2024-03-20 00:00:00')", "@h", h);
            TestDb.Exec(@"insert into instrm_Depreciation_Log(HospitalID, ArchivesNo, DepreciationDate, DepreciationFee) values
                (@h, 'A1', '2024-02-28 00:00:00', 100), (@h, 'A1', '2024-03-31 00:00:00', 100), (@h, 'A3', '2024-03-31 00:00:00', 150), (@h, 'A2', '2024-03-31 00:00:00', 20)", "@h", h);
            TestDb.Exec(@"insert into instrm_Maintain_Log(HospitalID, ArchivesNo, MaintainDate, MaintainID, Cost) values
                (@h, 'A1', '2024-03-05 00:00:00', 'R1', 300), (@h, 'A3', '2024-03-06 00:00:00', 'R1', 200), (@h, 'A1', '2024-03-07 00:00:00', 'R2', 50)", "@h", h);
            TestDb.Exec("insert into instrm_Retirement(HospitalID, ArchivesNo, RetireDate, RetireResult) values(@h, 'A2', '2024-03-09 00:00:00', '1'), (@h, 'A1', '2023-12-01 00:00:00', '1')", "@h", h);
        }

        private static string[] Archives(Site.Browser b, string h, string item, string group, string dateFlag, string archivesFlag)
        {
            // The condition is posted empty, so only the hospital, the item, the group and the two
            // flags shape the result.
            return Site.Rows(StockPages.Show(b, "Stat_Instrm_Archives_Show.aspx", "Txt_Form_", "TxtCon", h, "", item, group,
                "Txt_Form_DateFlag", dateFlag, "Txt_Form_ArchivesFlag", archivesFlag));
        }

        private static string[] Log(Site.Browser b, string page, string h, string con, string item, string group, string byDate, string instrmFlag)
        {
            Assert.Contains("data-form=\"tb_Form_InstrmFlag\"", b.Get("Stat/Stat_Instrm_" + page + ".aspx"));
            return Site.Rows(StockPages.Show(b, "Stat_Instrm_" + page + "_Show.aspx", "tb_Form_", "StrCondition", h, con, item, group,
                "tb_Form_StatByDate", byDate, "tb_Form_InstrmFlag", instrmFlag));
        }

        [Fact]
        public void ArchivesByDeptGroupedByClass()
        {
            Seed("IA1");
            using (var b = site.Open("IA1"))
            {
                Assert.Contains("data-form=\"Txt_Form_ArchivesFlag\"", b.Get("Stat/Stat_Instrm_Archives.aspx"));
                // Classes become groups and departments rows: 医疗设备 has A1 in 内科 (5000) and A3 in
                // 外科 (8000), giving a subtotal of 2|13000.
                Assert.Equal(new[]
                {
                    "设备类别|使用科室|台数|原值",
                    "办公设备|内科|1|400",
                    "小计|1|400",
                    "医疗设备|内科|1|5000",
                    "外科|1|8000",
                    "小计|2|13000",
                    "|合计|3|13400",
                }, Archives(b, "IA1", "DEPT", "INSTRMCLASS", "day", ""));
            }
        }

        [Fact]
        public void ArchivesDateFlagSetsThePeriodAndArchivesFlagKeepsInstrumentsOrAccessories()
        {
            Seed("IA2");
            using (var b = site.Open("IA2"))
            {
                // Year buckets put A1 alone in the earlier year (5000) and A2 plus A3 in the later
                // one (400 + 8000 = 8400). Flag 1 drops A2, leaving 13000. Flag 2 keeps only A2 at
                // day level.
                Assert.Equal(new[] { "启用日期|台数|原值", "2023|1|5000", "2024|2|8400", "合计|3|13400" }, Archives(b, "IA2", "STARTDATE", "no", "year", ""));
                Assert.Equal(new[] { "启用日期|台数|原值", "2023-05|1|5000", "2024-03|1|8000", "合计|2|13000" }, Archives(b, "IA2", "STARTDATE", "no", "month", "1"));
                Assert.Equal(new[] { "启用日期|台数|原值", "2024-03-02|1|400", "合计|1|400" }, Archives(b, "IA2", "STARTDATE", "no", "day", "2"));
            }
        }

        [Fact]
        public void DepreciationByClass()
        {
            Seed("ID1");
            using (var b = site.Open("ID1"))
            {
                // The date condition drops A1's earlier depreciation. That leaves A1's 100 + A3's
                // 150 = 250 in two entries for 医疗设备, and A2's 20 for 办公设备.
                var rows = Log(b, "Depreciation", "ID1", " and l.DepreciationDate >= '2024-03-01 00:00:00'", "INSTRMCLASS", "no", "month", "");
                Assert.Equal(new[] { "设备类别|折旧次数|折旧金额", "办公设备|1|20", "医疗设备|2|250", "合计|3|270" }, rows);
            }
            // A session opened without the hospital gets only a total row with count 0 and an
            // empty sum, even though the form posts the same hospital ID.
            using (var other = site.Open())
            {
                Assert.Equal(new[] { "设备类别|折旧次数|折旧金额", "合计|0|" },
                    Log(other, "Depreciation", "ID1", " and l.DepreciationDate >= '2024-03-01 00:00:00'", "INSTRMCLASS", "no", "month", ""));
            }
        }

        [Fact]
        public void LogsStatByDateSetsThePeriodAndInstrmFlagKeepsInstrumentsOrAccessories()
        {
            Seed("ID2");
            using (var b = site.Open("ID2"))
            {
                // With no date condition, flag 1 keeps A1's two entries and A3's one: 100 + 100 +
                // 150 = 350. With no flag, month buckets split A1's earlier entry (100) from the
                // other three (100 + 150 + 20 = 270).
                Assert.Equal(new[] { "折旧日期|折旧次数|折旧金额", "2024|3|350", "合计|3|350" }, Log(b, "Depreciation", "ID2", "", "DATE", "no", "year", "1"));
                Assert.Equal(new[] { "折旧日期|折旧次数|折旧金额", "2024-02|1|100", "2024-03|3|270", "合计|4|370" }, Log(b, "Depreciation", "ID2", "", "DATE", "no", "month", ""));
            }
        }

        [Fact]
        public void RepairByMaintainerGroupedByDept()
        {
            Seed("IR1");
            using (var b = site.Open("IR1"))
            {
                // Rows are grouped by department, then by maintainer. 内科 holds A1's repairs by R1
                // (300) and R2 (50), and 外科 holds A3's repair by R1 (200).
                Assert.Equal(new[]
                {
                    "使用科室|维修商|维修次数|维修费用",
                    "内科|维修商一|1|300",
                    "维修商二|1|50",
                    "小计|2|350",
                    "外科|维修商一|1|200",
                    "小计|1|200",
                    "|合计|3|550",
                }, Log(b, "Repair", "IR1", " and l.MaintainDate >= '2024-03-01 00:00:00'", "MAINTAINER", "DEPT", "day", ""));
            }
        }

        [Fact]
        public void RetirementByName()
        {
            Seed("IT1");
            using (var b = site.Open("IT1"))
            {
                // Only A2 was retired after the condition's start; A1's retirement is earlier. The
                // row shows A2's name, spec and unit with one instrument at 400, and the total row
                // leaves the spec and unit cells empty.
                Assert.Equal(new[] { "设备名称|规格|单位|停用台数|原值", "电脑|PC|台|1|400", "|合计||1|400" },
                    Log(b, "Retirement", "IT1", " and l.RetireDate >= '2024-01-01 00:00:00'", "INSTRMNAME", "no", "month", ""));
            }
        }
    }
}

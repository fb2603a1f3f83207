/*
 * Checks the instrument stock, balance, export and import statistics. Seed gives a hospital its
 * departments, a manufacturer, suppliers and two instruments of different classes, and each test
 * adds its own stock or movement rows. Show confirms that the query page points to its show page,
 * then posts the tb_Form_ fields with StrCondition as the text field. Money columns sum amount
 * times price.
 */
using Xunit;

namespace Web.Tests
{
    /// <summary>设备库存、结转、出库、入库: query page, the form posted to the show page.</summary>
    [Collection("site")]
    public class InstrmTests
    {
        private readonly Site site;
        public InstrmTests(Site site) { this.site = site; }

        private static void Seed(string h)
        {
            // Class rows have no hospital column and are shared across tests, so they are inserted
            // only when missing.
            TestDb.Exec("insert into instrm_Class(ClassCode, ClassName) select 'IC1', '医疗设备' where not exists (select 1 from instrm_Class where ClassCode='IC1')");
            TestDb.Exec("insert into instrm_Class(ClassCode, ClassName) select 'IC2', '办公设备' where not exists (select 1 from instrm_Class where ClassCode='IC2')");
            TestDb.Exec("insert into G_B_Dept(HospitalID, DeptID, DeptName) values(@h, 'K1', '设备科'), (@h, 'K2', '内科'), (@h, 'K3', '外科')", "@h", h);
            TestDb.Exec("insert into instrm_Manufacturer(HospitalID, ManufacturerID, ManufacturerName, ManufacturerType) values(@h, 'F1', '甲厂', '1'), (@h, 'S1', '供应商一', '2'), (@h, 'S2', '供应商二', '2')", "@h", h);
            TestDb.Exec("insert into instrm_Dict(InstrmCode, InstrmName, InstrmSpec, Unit, InstrmClass, ManufacturerID) values(@h || 'A', '监护仪', 'M100', '台', 'IC1', 'F1'), (@h || 'B', '电脑', 'PC', '台', 'IC2', 'F1')", "@h", h);
        }

        private static string[] Show(Site.Browser b, string page, string h, string con, string item, string group)
        {
            Assert.Contains("Stat_Instrm_" + page + "_Show.aspx", b.Get("Stat/Stat_Instrm_" + page + ".aspx"));
            // The condition string goes in as given; the posted item and group decide the row and
            // group columns.
            return Site.Rows(StockPages.Show(b, "Stat_Instrm_" + page + "_Show.aspx", "tb_Form_", "StrCondition", h, con, item, group));
        }

        [Fact]
        public void StockByNameWithinTheValidDates()
        {
            Seed("IS1");
            TestDb.Exec(@"insert into instrm_Stock(HospitalID, StockDept, StoreHouse, InstrmCode, ValidDate, Amount, Price) values
                ('IS1', 'K1', '一库', 'IS1A', '2030-01-01 00:00:00', 2, 5000), ('IS1', 'K1', '二库', 'IS1A', '2030-01-01 00:00:00', 1, 5000),
                ('IS1', 'K1', '一库', 'IS1B', '2030-01-01 00:00:00', 3, 4000), ('IS1', 'K1', '一库', 'IS1B', '2020-01-01 00:00:00', 9, 4000)");
            using (var b = site.Open("IS1"))
            {
                // The valid-date condition drops the expired row of 9 units of B. A's two
                // storehouses add up to 2 + 1 = 3 units at 5000 (15000), and B has 3 units at 4000
                // (12000).
                var rows = Show(b, "Stock", "IS1", " and b.ValidDate >= '2024-01-01 00:00:00'", "DRUGNAME", "no");
                Assert.Equal(new[] { "设备名称|规格|单位|数量|金额", "电脑|PC|台|3|12000", "监护仪|M100|台|3|15000", "|合计||6|27000" }, rows);
            }
        }

        [Fact]
        public void BalanceByClassInTheDates()
        {
            Seed("IB1");
            TestDb.Exec(@"insert into instrm_Balance(HospitalID, BalanceDate, StockDept, InstrmCode, InitAmount, InitMoney, ImportAmount, ImportMoney, ExportAmount, ExportMoney, EndAmount, EndMoney) values
                ('IB1', '2024-03-31 23:00:00', 'K1', 'IB1A', 1, 5000, 2, 10000, 1, 5000, 2, 10000),
                ('IB1', '2024-03-31 23:00:00', 'K1', 'IB1B', 0, 0, 3, 12000, 0, 0, 3, 12000),
                ('IB1', '2024-02-29 23:00:00', 'K1', 'IB1B', 5, 5, 5, 5, 5, 5, 5, 5)");
            using (var b = site.Open("IB1"))
            {
                // The balance-date condition leaves out B's earlier period, whose fives would
                // otherwise be added into 办公设备. Each class row is the single remaining period row
                // of its instrument.
                var rows = Show(b, "Balance", "IB1", " and b.BalanceDate >= '2024-03-01 00:00:00' and b.StockDept = 'K1'", "DRUGCLASS", "no");
                Assert.Equal(new[]
                {
                    "设备类别|期初数量|期初金额|入库数量|入库金额|出库数量|出库金额|期末数量|期末金额",
                    "办公设备|0|0|3|12000|0|0|3|12000",
                    "医疗设备|1|5000|2|10000|1|5000|2|10000",
                    "合计|1|5000|5|22000|1|5000|5|22000",
                }, rows);
            }
        }

        [Fact]
        public void ExportByReceiverDeptGroupedByClass()
        {
            Seed("INE1");
            TestDb.Exec(@"insert into instrm_Export(HospitalID, ExportNo, ExportClass, StockDept, ReceiverDept, ExportDate, InstrmCode, ExportAmount, Price) values
                ('INE1', 'E1', '科室领用', 'K1', 'K2', '2024-03-03 10:00:00', 'INE1A', 1, 5000), ('INE1', 'E2', '科室领用', 'K1', 'K3', '2024-03-04 10:00:00', 'INE1A', 2, 5000),
                ('INE1', 'E3', '科室领用', 'K1', 'K2', '2024-03-05 10:00:00', 'INE1B', 1, 4000), ('INE1', 'E4', '科室领用', 'K1', 'K2', '2024-04-05 10:00:00', 'INE1B', 1, 4000)");
            using (var b = site.Open("INE1"))
            {
                // E4 lies after the end-date condition and is left out. Receiver departments
                // become rows within each class: 医疗设备 gets K2's 1 × 5000 and K3's 2 × 5000 =
                // 10000.
                var rows = Show(b, "Export", "INE1", " and b.ExportDate <= '2024-03-31 23:59:59'", "RECEIVERDEPT", "DRUGCLASS");
                Assert.Equal(new[]
                {
                    "设备类别|领用科室|数量|金额",
                    "办公设备|内科|1|4000",
                    "小计|1|4000",
                    "医疗设备|内科|1|5000",
                    "外科|2|10000",
                    "小计|3|15000",
                    "|合计|4|19000",
                }, rows);
            }
        }

        [Fact]
        public void ImportBySupplier()
        {
            Seed("II1");
            TestDb.Exec(@"insert into instrm_Import(HospitalID, ImportNo, ImportClass, StockDept, SupplyID, ImportDate, InstrmCode, ImportAmount, Price) values
                ('II1', 'I1', '采购入库', 'K1', 'S1', '2024-03-03 10:00:00', 'II1A', 2, 5000), ('II1', 'I2', '采购入库', 'K1', 'S2', '2024-03-04 10:00:00', 'II1B', 3, 4000),
                ('II1', 'I3', '采购入库', 'K1', 'S1', '2024-03-05 10:00:00', 'II1B', 1, 4000)");
            using (var b = site.Open("II1"))
            {
                // All three rows are purchases. S1 gets I1 and I3, 2 × 5000 + 1 × 4000 = 14000 for
                // 3 units, and S2 gets I2, 3 × 4000 = 12000.
                var rows = Show(b, "Import", "II1", " and b.ImportClass = '采购入库'", "SUPPLY", "no");
                Assert.Equal(new[] { "供货单位|数量|金额", "供应商一|3|14000", "供应商二|3|12000", "合计|6|26000" }, rows);
            }
        }
    }
}

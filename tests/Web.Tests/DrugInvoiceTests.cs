using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Web.Tests
{
    /// <summary>采购发票统计 and 药品付款统计: statistics saved through the handler, their SQL with the page's conditions run by the show page.
    /// The handler and the pages work in the session's hospital "1"; the rows carry names of these tests' own.</summary>
    [Collection("site")]
    public class DrugInvoiceTests
    {
        private readonly Site site;
        public DrugInvoiceTests(Site site) { this.site = site; }

        /// <summary>
        /// The where clause always fixes the hospital to '1', the hospital the handler and pages
        /// work in. group and item are "expression |caption|" strings. The handler's answer is
        /// returned as is: "1" when the save succeeds, and the duplicate-name message when the name
        /// is taken.
        /// </summary>
        private static string Save(Site.Browser b, string page, string stat, string name, string group, string item)
        {
            return b.Post("Stat/Stat_Drug_Handler_______.ashx", "Flag", "1", "strItemName", name, "strTitle", name,
                "strSelect", DrugDb.Attr(page, "Invoice", "data-select"), "strFrom", DrugDb.Attr(page, "Invoice", "data-from"),
                "strWhere", " and " + DrugDb.Attr(page, "Invoice", "data-hospital") + " = '1'", "strGroup", group, "strOrder", item,
                "strSubSysID", "Drug", "strStatID", stat);
        }

        /// <summary>The saved statistic's SQL (GetItemSQL, as the page's script reads it) with the page's conditions in its place.</summary>
        private static string Sql(Site.Browser b, string type, string name, string cons)
        {
            string answer = b.Ajax(type, "GetItemSQL", "{\"ItemID\":\"" + name + "\",\"strHosptialID\":\"1\"}");
            // The pattern takes the JSON string value of "SQL", skipping over escaped quotes.
            // Regex.Unescape then undoes the backslash escapes.
            string sql = Regex.Unescape(Regex.Match(answer, "\"SQL\":\"((?:[^\"\\\\]|\\\\.)*)\"").Groups[1].Value);
            // Without the marker the Replace would change nothing, and the show page would run the
            // SQL without the date and amount conditions.
            Assert.Contains("/*where*/", sql);
            return sql.Replace("/*where*/", cons);
        }

        [Fact]
        public void InvoicesBySupplierGroupedByDeptWithTheUnpaidCondition()
        {
            // The date condition drops F5 (February). Unpaid must be at least 10, which drops F2
            // (50-50=0). That leaves IVW with F3 80/0 and F1 100/60 (subtotal 180, 60, 120) and
            // IVW2 with F4 30/10 (20 unpaid). The total is 3 invoices, 210, 70 and 140.
            TestDb.Exec("insert into G_B_Dept(HospitalID, DeptID, DeptName) values('1', 'IVW', '发票药库'), ('1', 'IVW2', '发票药房')");
            TestDb.Exec("insert into drug_Manufacturer(HospitalID, ManufacturerID, ManufacturerName) values('1', 'IVM1', '发票甲厂'), ('1', 'IVM2', '发票乙厂')");
            TestDb.Exec(@"insert into drug_StockInvoice(HospitalID, InvoiceNo, StockDept, SupplyID, InvoiceDate, InvoiceFee, PayFee) values
                ('1', 'F1', 'IVW', 'IVM1', '2024-03-02 10:00:00', 100, 60), ('1', 'F2', 'IVW', 'IVM1', '2024-03-03 10:00:00', 50, 50),
                ('1', 'F3', 'IVW', 'IVM2', '2024-03-04 10:00:00', 80, 0), ('1', 'F4', 'IVW2', 'IVM1', '2024-03-05 10:00:00', 30, 10),
                ('1', 'F5', 'IVW', 'IVM1', '2024-02-05 10:00:00', 999, 0)");
            using (var b = site.Open())
            {
                string page = b.Get("Stat/Stat_Drug_StockInovice.aspx");
                Assert.Equal("1", Save(b, page, "采购发票", "发票按库房", "d.DeptName |库房科室|", "s.ManufacturerName |供货单位|"));
                string sql = Sql(b, "Web.Stat.Stat_Drug_StockInovice", "发票按库房",
                    " and i.InvoiceDate >= '2024-03-01 00:00:00' and i.InvoiceDate <= '2024-03-31 23:59:59' and cast(i.InvoiceFee-i.PayFee as decimal(18,2)) >= '10'");
                // As the expected rows show, a department's second supplier row and its subtotal
                // row carry no department cell.
                Assert.Equal(new[]
                {
                    "库房科室|供货单位|发票张数|发票金额|已付金额|未付金额",
                    "发票药库|发票乙厂|1|80|0|80",
                    "发票甲厂|1|100|60|40",
                    "小计|2|180|60|120",
                    "发票药房|发票甲厂|1|30|10|20",
                    "小计|1|30|10|20",
                    "|合计|3|210|70|140",
                }, Site.Rows(b.Post("Stat/Stat_Drug_StockInvoiceShow.aspx", "h_SQL", sql)));
            }
        }

        [Fact]
        public void PaymentsByTypeAreSavedReadExportedAndDeleted()
        {
            // The conditions keep only March rows of operator PYO1: P1 cash 100/100 and P2 cheque
            // 200/150. P3 belongs to PYO2 and P4 is in April. That gives a total of 2 payments,
            // 300, 250 and 50 owed.
            TestDb.Exec("insert into G_B_Worker(HospitalID, WorkerID, Name) values('1', 'PYO1', '付款甲'), ('1', 'PYO2', '付款乙')");
            TestDb.Exec(@"insert into drug_Pay(HospitalID, PayNo, StockDept, SupplyID, PayDate, PayOperator, PaymentType, InvoiceFee, PayFee) values
                ('1', 'P1', 'PYW', 'PYM1', '2024-03-02 10:00:00', 'PYO1', '现金', 100, 100), ('1', 'P2', 'PYW', 'PYM1', '2024-03-03 10:00:00', 'PYO1', '支票', 200, 150),
                ('1', 'P3', 'PYW', 'PYM2', '2024-03-04 10:00:00', 'PYO2', '支票', 50, 50), ('1', 'P4', 'PYW', 'PYM2', '2024-04-04 10:00:00', 'PYO1', '支票', 70, 0)");
            using (var b = site.Open())
            {
                string page = b.Get("Stat/Stat_Drug_Pay.aspx");
                Assert.Equal("1", Save(b, page, "药品付款", "付款按方式", "", "y.PaymentType |付款方式|"));
                // A second save under the same name is refused with this message instead of "1".
                Assert.Equal("统计名称已存在", Save(b, page, "药品付款", "付款按方式", "", "y.PaymentType |付款方式|"));
                Assert.Contains("\"SOrder\":\"y.PaymentType |付款方式|\"", b.Post("Stat/Stat_Drug_Handler_______.ashx", "Flag", "3", "strItemName", "付款按方式",
                    "strSubSysID", "Drug", "strStatID", "药品付款"));
                // GetBindItemDt lists the saved statistic names. It is checked again after the
                // delete to show the name is gone.
                Assert.Contains("付款按方式", b.Ajax("Web.Stat.Stat_Drug_Pay", "GetBindItemDt", "{}"));

                string sql = Sql(b, "Web.Stat.Stat_Drug_Pay", "付款按方式",
                    " and y.PayDate >= '2024-03-01 00:00:00' and y.PayDate <= '2024-03-31 23:59:59' and y.StockDept = 'PYW' and y.PayOperator = 'PYO1'");
                Assert.Equal(new[]
                {
                    "付款方式|付款笔数|发票金额|付款金额|欠款金额",
                    "支票|1|200|150|50",
                    "现金|1|100|100|0",
                    "合计|2|300|250|50",
                }, Site.Rows(b.Post("Stat/Stat_Drug_Pay_Show.aspx", "h_SQL", sql)));

                // Flag 4 writes the SQL's result under src/Web/QueryExcel, named after TableName,
                // and answers with the file's path relative to the page. The file holds
                // tab-separated lines in GB2312.
                Assert.Equal("../QueryExcel/付款测试.xls", b.Post("Stat/Stat_Drug_Handler_______.ashx", "Flag", "4", "Sql", sql, "TableName", "付款测试"));
                string file = Path.Combine(Site.Root, "src", "Web", "QueryExcel", "付款测试.xls");
                Assert.Contains("支票\t1\t200\t150\t50", File.ReadAllText(file, Encoding.GetEncoding("GB2312")));
                // The file is removed so that a later run cannot pass on a file left behind.
                File.Delete(file);

                // Flag 2 deletes the saved statistic and answers "1".
                Assert.Equal("1", b.Post("Stat/Stat_Drug_Handler_______.ashx", "Flag", "2", "strItemName", "付款按方式", "strFrom", "",
                    "strSubSysID", "Drug", "strStatID", "药品付款"));
                Assert.DoesNotContain("付款按方式", b.Ajax("Web.Stat.Stat_Drug_Pay", "GetBindItemDt", "{}"));
            }
        }
    }
}

/*
 * Tests the drug import and export statistics, and the variants that net out returns, by posting
 * condition forms to the show pages. Each test seeds its own hospital with the same March imports
 * and exports, plus one of each outside March. The return variants also save a preset through
 * AjaxPro and reload the page. The export-by-drug test sends the page's SQL back to SaveToExcel,
 * reads the spreadsheet, then calls Get_Drug_Export_Master for the sorted table.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BLL.Stat;
using Xunit;

namespace Web.Tests
{
    /// <summary>药品入库/出库统计 and their variants with returns (返厂/返库).</summary>
    [Collection("site")]
    public class DrugImportExportTests
    {
        private readonly Site site;
        public DrugImportExportTests(Site site) { this.site = site; }

        /// <summary>
        /// March ranges on the aliases im and ex. They exclude the April import of 50 and the
        /// February export of 9.
        /// </summary>
        private const string ImportMarch = " and im.ImportDate >= '2024-03-01 00:00:00' and im.ImportDate <= '2024-03-31 23:59:59'";
        private const string ExportMarch = " and ex.ExportDate >= '2024-03-01 00:00:00' and ex.ExportDate <= '2024-03-31 23:59:59'";

        private static void Seed(string h)
        {
            DrugDb.Dict(h);
            // Row 3 is a dept return (科室返库) booked as an import.
            TestDb.Exec(@"insert into drug_Import(HospitalID, ImportNo, StockDept, ImportClass, SupplyID, ImportDate, DrugCode, DrugSpec, Amount, WholesalePrice, RetailPrice) values
                (@h, '1', 'W1', '采购入库', 'M1', '2024-03-02 10:00:00', @h || 'A', '0.25g', 10, 1.5, 2),
                (@h, '2', 'W1', '采购入库', 'M2', '2024-03-03 10:00:00', @h || 'B', '10g', 4, 3, 4),
                (@h, '3', 'W1', '科室返库', 'O1', '2024-03-04 10:00:00', @h || 'A', '0.25g', 2, 1.5, 2),
                (@h, '4', 'W1', '采购入库', 'M1', '2024-04-01 10:00:00', @h || 'A', '0.25g', 50, 1.5, 2)", "@h", h);
            // Row 2 is a factory return (药库返厂) to supplier M1, booked as an export.
            TestDb.Exec(@"insert into drug_Export(HospitalID, ExportNo, StockDept, ExportClass, ReceiverDept, ExportDate, DrugCode, DrugSpec, Amount, WholesalePrice, RetailPrice) values
                (@h, '1', 'W1', '科室领药', 'O1', '2024-03-05 10:00:00', @h || 'A', '0.25g', 6, 1.5, 2),
                (@h, '2', 'W1', '药库返厂', 'M1', '2024-03-06 10:00:00', @h || 'A', '0.25g', 1, 1.5, 2),
                (@h, '3', 'W1', '科室领药', 'O2', '2024-03-07 10:00:00', @h || 'B', '10g', 2, 3, 4),
                (@h, '4', 'W1', '科室领药', 'O2', '2024-02-07 10:00:00', @h || 'B', '10g', 9, 3, 4)", "@h", h);
        }

        private static string Post(Site.Browser b, string page, string h, string con, string item, string group)
        {
            return b.Post("Stat/" + page, "tb_Form_Stitle", "", "tb_Form_HospitalID", h, "tb_Form_Con", con,
                "tb_Form_SItem", item, "tb_Form_Group", group, "tb_Form_StrCondition", "开始日期,2024-03-01", "h_itemName", "", "h_groupName", "");
        }

        /// <summary>A statistic saved through the page (保存) by a user of hospital 1 is listed when the page is opened again, and so are the store houses of drug_Stock.</summary>
        private void PresetAndStoreHouseAreListed(string page, string statId, string name, string storeHouse)
        {
            using (var b = site.Open())
            {
                // Loaded once before the stock row is inserted. The store house can then only
                // appear in the second load if the page reads drug_Stock again on each load.
                b.Get("Stat/" + page + ".aspx");
                TestDb.Exec("insert into drug_Stock(HospitalID, StockDept, StoreHouse, DrugCode, DrugSpec, Amount) values('1', 'W1', @s, 'IEX', '1s', 1)", "@s", storeHouse);
                // AjaxPro answers value true on save. The strSItemID becomes the option's text and
                // value.
                Assert.Equal("{\"value\":true,\"error\":null}", b.Ajax("Web.Stat." + page, "Insert_G_S_Stat_User", "{\"strSubSysID\":\"DRUG\",\"strSStatID\":\"" + statId
                    + "\",\"strSItemID\":\"" + name + "\",\"strSTitle\":\"\",\"strSelect\":\"\",\"strWhere\":\"\",\"strGroup\":\"no\",\"strStatItem\":\"\",\"strHospitalID\":\"1\"}"));
                string html = b.Get("Stat/" + page + ".aspx");
                Assert.Contains("<option value=\"" + name + "\">" + name + "</option>", html);
                Assert.Contains("<option value=\"" + storeHouse + "\">" + storeHouse + "</option>", html);
            }
        }

        [Fact]
        public void ImportByClassCountsDeptReturnsButNotFactoryReturns()
        {
            Seed("IE1");
            using (var b = site.Open("IE1"))
            {
                Assert.Contains("Stat_Drug_Import_Show.aspx", b.Get("Stat/Stat_Drug_Import.aspx"));
                // Purchases 10×1.5=15 and 4×3=12 give 27 at purchase price, 20+16=36 retail and a
                // margin of 9. The dept return is a class of its own, and the factory return
                // export is not counted.
                Assert.Equal(new[]
                {
                    "入库类别|数量|进价金额|零售金额|进销差价",
                    "科室返库|2|3|4|1",
                    "采购入库|14|27|36|9",
                    "合计|16|30|40|10",
                }, Site.Rows(Post(b, "Stat_Drug_Import_Show.aspx", "IE1", ImportMarch, "IMPORTCLASS", "no")));
            }
        }

        [Fact]
        public void ImportWithReturnsSubtractsFactoryReturnsAndLeavesOutDeptReturns()
        {
            Seed("IE2");
            using (var b = site.Open("IE2"))
            {
                Assert.Contains("Stat_Drug_Import_Show2.aspx", b.Get("Stat/Stat_Drug_Import2.aspx"));
                // The factory return (1 unit at 1.5/2) comes in negative, so the total is 14−1=13
                // units and 36−2=34 retail. The dept return no longer appears.
                Assert.Equal(new[]
                {
                    "入库类别|数量|进价金额|零售金额|进销差价",
                    "药库返厂|-1|-1.5|-2|-0.5",
                    "采购入库|14|27|36|9",
                    "合计|13|25.5|34|8.5",
                }, Site.Rows(Post(b, "Stat_Drug_Import_Show2.aspx", "IE2", ImportMarch, "IMPORTCLASS", "no")));
                PresetAndStoreHouseAreListed("Stat_Drug_Import2", "药品入库", "入库含返厂", "入库药库");
            }
        }

        [Fact]
        public void ExportByReceiverGroupedByClass()
        {
            Seed("IE3");
            using (var b = site.Open("IE3"))
            {
                Assert.Contains("Stat_Drug_Export_Show.aspx", b.Get("Stat/Stat_Drug_Export.aspx"));
                // Under 科室领药, 内科 takes 6 and 外科 takes 2, a subtotal of 8|15|20|5. The factory
                // return goes to 华北制药 (M1) under its own class.
                Assert.Equal(new[]
                {
                    "出库类别|领药单位|数量|进价金额|零售金额|进销差价",
                    "科室领药|内科|6|9|12|3",
                    "外科|2|6|8|2",
                    "小计|8|15|20|5",
                    "药库返厂|华北制药|1|1.5|2|0.5",
                    "小计|1|1.5|2|0.5",
                    "|合计|9|16.5|22|5.5",
                }, Site.Rows(Post(b, "Stat_Drug_Export_Show.aspx", "IE3", ExportMarch, "RECEIVERDEPT", "EXPORTCLASS")));
            }
        }

        [Fact]
        public void ExportWithReturnsSubtractsDeptReturnsAndLeavesOutFactoryReturns()
        {
            Seed("IE4");
            using (var b = site.Open("IE4"))
            {
                Assert.Contains("Stat_Drug_Export_2_Show.aspx", b.Get("Stat/Stat_Drug_Export2.aspx"));
                // The dept return import (2 units at 1.5/2) is subtracted from 科室领药's 8|15|20|5,
                // giving 6|12|16|4. The factory return is left out.
                Assert.Equal(new[]
                {
                    "出库类别|数量|进价金额|零售金额|进销差价",
                    "科室返库|-2|-3|-4|-1",
                    "科室领药|8|15|20|5",
                    "合计|6|12|16|4",
                }, Site.Rows(Post(b, "Stat_Drug_Export_2_Show.aspx", "IE4",
                    ExportMarch, "EXPORTCLASS", "no")));
                PresetAndStoreHouseAreListed("Stat_Drug_Export2", "药品出库", "出库含返库", "出库药库");
            }
        }

        [Fact]
        public void ExportByDrugIsASortableListThatGoesToASpreadsheet()
        {
            Seed("IE5");
            using (var b = site.Open("IE5"))
            {
                var html = Post(b, "Stat_Drug_Export_Show.aspx", "IE5", ExportMarch, "DRUGNAME", "no");
                // By drug, both of A's March exports count, the dept issue of 6 and the factory
                // return of 1: 7 units, 10.5 at purchase price and 14 retail.
                Assert.Equal(new[]
                {
                    "药品名称|规格|单位|数量|进价金额|零售金额|进销差价",
                    "板蓝根|10g|袋|2|6|8|2",
                    "阿莫西林|0.25g|盒|7|10.5|14|3.5",
                }, Site.Rows(html));

                // The page keeps its query HTML-encoded in hid_Sql. It is decoded and sent back,
                // with quotes escaped for the JSON string.
                string sql = System.Net.WebUtility.HtmlDecode(Regex.Match(html, "id=\"hid_Sql\" name=\"hid_Sql\" value=\"([^\"]*)\"").Groups[1].Value);
                string dir = Path.Combine(Path.GetDirectoryName(TestDb.File), "site") + "/";
                string json = "{\"strHeader\":\"出库,药品名称,规格,单位,数量,进价金额,零售金额,进销差价\",\"strSql\":\"" + sql.Replace("\"", "\\\"")
                    + "\",\"url\":\"" + dir + "\"}";
                string answer = b.Ajax("Web.Stat.Stat_Drug_Export_Show", "SaveToExcel", json);
                // The answer's value is a relative path, ../QueryExcel/..., so the file is read
                // under src/Web.
                string file = Regex.Match(answer, "\"value\":\"\\.\\./(QueryExcel/[^\"]+)\"").Groups[1].Value;
                string xml = File.ReadAllText(Path.Combine(Site.Root, "src", "Web", file));
                Assert.Contains("<Data ss:Type=\"String\">阿莫西林</Data></Cell><Cell ss:Index=\"2\"><Data ss:Type=\"String\">0.25g</Data></Cell><Cell ss:Index=\"3\"><Data ss:Type=\"String\">盒</Data></Cell><Cell ss:Index=\"4\"><Data ss:Type=\"String\">7</Data>", xml);
            }

            string header = "", s = "";
            // Sorted by 数量 descending, 阿莫西林 (7) comes before 板蓝根 (2). The header comes back as
            // comma-joined column names.
            var dt = Stat_Drug.Get_Drug_Export_Master("IE5", ExportMarch, "DRUGNAME", "no", "数量", "desc", ref header, ref s);
            Assert.Equal("药品名称,规格,单位,数量,进价金额,零售金额,进销差价", header);
            Assert.Equal(new[] { "阿莫西林", "板蓝根" }, dt.Rows.Cast<System.Data.DataRow>().Select(r => (string)r["药品名称"]).ToArray());
        }
    }
}

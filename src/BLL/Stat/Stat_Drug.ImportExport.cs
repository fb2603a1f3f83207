/*
 * Drug import and export statistics. The four public entry points differ only in table and in
 * whether returns are folded in. Import and Export build the from text for their alias (im or ex)
 * and pass it to Flow, which picks columns, chooses a detail list or a subtotal/total summary, and
 * runs the query. The with-returns variants replace the table with a union subquery, so the outer
 * aliases and joins stay the same.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using DAL;

namespace BLL.Stat
{
    /// <summary>
    /// 药品入库（drug_Import，别名 im）与出库（drug_Export，别名 ex）。
    /// 带 2 的统计含退货：入库含“药库返厂”（出库表中的返厂，记负数），不含“科室返库”；出库含“科室返库”（入库表中的返库，记负数），不含“药库返厂”。
    /// 按药品名称统计时为可排序的明细列表（返回各列标题，以逗号相连），否则为带小计与合计的汇总（标题为空）。
    /// </summary>
    public static partial class Stat_Drug
    {
        /// <summary>
        /// Union branches line up by position, so the other table's columns in ImportWithReturns
        /// and ExportWithReturns must follow the order of these lists.
        /// </summary>
        private const string ImportFields = "HospitalID, StockDept, StoreHouse, ImportClass, SupplyID, Purchaser, ApplyOper, CheckOper, ImportOper, PurchaseDate, ApplyDate, CheckDate, ImportDate, CancelDate, ExpireDate, ConfirmationFlag, DrugCode, DrugSpec, Amount, WholesalePrice, RetailPrice";
        private const string ExportFields = "HospitalID, StockDept, StoreHouse, ExportClass, ReceiverDept, ReceiverStaff, Purchaser, ApplyOper, CheckOper, ExportOper, ApplyDate, CheckDate, ExportDate, CancelDate, ExpireDate, ConfirmationFlag, DrugCode, DrugSpec, Amount, WholesalePrice, RetailPrice";

        /// <summary>入库含返厂：返厂单的供货单位为领药方，日期为出库日期</summary>
        private const string ImportWithReturns = "(select " + ImportFields + " from drug_Import where ImportClass<>'科室返库'"
            + " union all select HospitalID, StockDept, StoreHouse, ExportClass, ReceiverDept, Purchaser, ApplyOper, CheckOper, ExportOper, ExportDate, ApplyDate, CheckDate, ExportDate, CancelDate, ExpireDate, ConfirmationFlag, DrugCode, DrugSpec, -Amount, WholesalePrice, RetailPrice"
            + " from drug_Export where ExportClass='药库返厂')";

        /// <summary>出库含返库：返库科室为领药科室，日期为入库日期</summary>
        private const string ExportWithReturns = "(select " + ExportFields + " from drug_Export where ExportClass<>'药库返厂'"
            + " union all select HospitalID, StockDept, StoreHouse, ImportClass, SupplyID, null, Purchaser, ApplyOper, CheckOper, ImportOper, ApplyDate, CheckDate, ImportDate, CancelDate, ExpireDate, ConfirmationFlag, DrugCode, DrugSpec, -Amount, WholesalePrice, RetailPrice"
            + " from drug_Import where ImportClass='科室返库')";

        /// <summary>
        /// The supplier name falls back to a department name, so rows whose SupplyID is a
        /// department, such as returns, still show a name.
        /// </summary>
        private static readonly Hashtable ImportItems = DrugItems(
            "DRUGNAME", "e.DrugName |药品名称|, im.DrugSpec |规格|, drug_Info.Unit |单位|",
            "SUPPLY", "isnull(s.ManufacturerName, sd.DeptName) |供货单位|",
            "IMPORTCLASS", "im.ImportClass |入库类别|",
            "STOCKDEPT", "d.DeptName |入库科室|",
            "STOREHOUSE", "im.StoreHouse |药库/药房|",
            "PURCHASER", "pu.Name |采购员|");

        /// <summary>
        /// The receiver name tries the department first and then the manufacturer, covering issues
        /// to departments and returns to manufacturers.
        /// </summary>
        private static readonly Hashtable ExportItems = DrugItems(
            "DRUGNAME", "e.DrugName |药品名称|, ex.DrugSpec |规格|, drug_Info.Unit |单位|",
            "RECEIVERDEPT", "isnull(rd.DeptName, rs.ManufacturerName) |领药单位|",
            "EXPORTCLASS", "ex.ExportClass |出库类别|",
            "STOCKDEPT", "d.DeptName |出库科室|",
            "STOREHOUSE", "ex.StoreHouse |药库/药房|",
            "RECEIVERSTAFF", "rw.Name |领药人|");

        /// <summary>入库类别（ImportClass）</summary>
        public static DataTable Get_ImportClass(string strHospitalID)
        {
            return CBase.myDataTable("select distinct ImportClass from drug_Import where HospitalID=@HospitalID and ImportClass is not null order by ImportClass",
                "@HospitalID", strHospitalID);
        }

        /// <summary>出库类别（ExportClass）</summary>
        public static DataTable Get_ExportClass(string strHospitalID)
        {
            return CBase.myDataTable("select distinct ExportClass from drug_Export where HospitalID=@HospitalID and ExportClass is not null order by ExportClass",
                "@HospitalID", strHospitalID);
        }

        /// <summary>
        /// Plain import statistics without returns. Items receives the column titles in detail mode
        /// and is empty otherwise.
        /// </summary>
        public static DataTable Get_Drug_Import_Master(string txt_HospitalID, string txt_Con, string txt_SItem, string txt_Group, string SortExpression, string SortDirection, out string Items, out string strSql)
        {
            return Import(false, txt_HospitalID, txt_Con, txt_SItem, txt_Group, SortExpression, SortDirection, out Items, out strSql);
        }

        /// <summary>
        /// The ref parameters are passed on as out, so their incoming values are ignored and always
        /// overwritten.
        /// </summary>
        public static DataTable Get_Drug_Import_Master2(string strHospitalID, string strCon, string strItem, string strGroup, string strSortExp, string strSortType, ref string GridColItems, ref string strSql)
        {
            return Import(true, strHospitalID, strCon, strItem, strGroup, strSortExp, strSortType, out GridColItems, out strSql);
        }

        public static DataTable Get_Drug_Export_Master(string str_HospitalID, string str_CON, string str_ITEM, string str_GROUP, string SortExpression, string SortDirection, ref string header, ref string sql)
        {
            return Export(false, str_HospitalID, str_CON, str_ITEM, str_GROUP, SortExpression, SortDirection, out header, out sql);
        }

        public static DataTable Get_Drug_Export_Master2(string HospitalID, string Con, string SItem, string Group, string SortExpression, string SortDirection, ref string HeadStr, ref string UserSQL)
        {
            return Export(true, HospitalID, Con, SItem, Group, SortExpression, SortDirection, out HeadStr, out UserSQL);
        }

        private static DataTable Import(bool withReturns, string h, string con, string item, string group, string sortExp, string sortDir, out string header, out string sql)
        {
            // con follows the hospital condition, so it must begin with and. SupplyID is joined
            // both to manufacturers and to departments.
            string from = " from " + (withReturns ? ImportWithReturns : "drug_Import") + " im" + DrugJoins("im") + DeptJoin("d", "im", "StockDept")
                + " left join drug_Manufacturer s on s.HospitalID=im.HospitalID and s.ManufacturerID=im.SupplyID" + DeptJoin("sd", "im", "SupplyID")
                + WorkerJoin("pu", "im", "Purchaser") + " where im.HospitalID=@HospitalID " + con;
            return Flow(ImportItems, "im", from, h, item, group, sortExp, sortDir, out header, out sql);
        }

        private static DataTable Export(bool withReturns, string h, string con, string item, string group, string sortExp, string sortDir, out string header, out string sql)
        {
            string from = " from " + (withReturns ? ExportWithReturns : "drug_Export") + " ex" + DrugJoins("ex") + DeptJoin("d", "ex", "StockDept")
                + DeptJoin("rd", "ex", "ReceiverDept") + " left join drug_Manufacturer rs on rs.HospitalID=ex.HospitalID and rs.ManufacturerID=ex.ReceiverDept"
                + WorkerJoin("rw", "ex", "ReceiverStaff") + " where ex.HospitalID=@HospitalID " + con;
            return Flow(ExportItems, "ex", from, h, item, group, sortExp, sortDir, out header, out sql);
        }

        /// <summary>数量、进价金额、零售金额、进销差价；按药品名称时为明细列表，否则为小计/合计汇总</summary>
        private static DataTable Flow(Hashtable items, string a, string from, string h, string item, string group, string sortExp, string sortDir, out string header, out string sql)
        {
            // An unknown item code falls back to DRUGCLASS, and an unknown group code gives no
            // group.
            string it = StatSql.Pick(items, item, "DRUGCLASS");
            string g = StatSql.Pick(items, group, null);
            if (g == it) g = "";
            string measures = "sum(a.Amount) |数量|, sum(a.Amount*a.WholesalePrice) |进价金额|, sum(a.Amount*a.RetailPrice) |零售金额|, "
                + "sum(a.Amount*(a.RetailPrice-a.WholesalePrice)) |进销差价|";
            // Every "a." is rewritten to the report alias, so sum(a.Amount) becomes sum(im.Amount)
            // or sum(ex.Amount).
            measures = measures.Replace("a.", a + ".");
            string s;
            // DRUGNAME as the item or the group switches to the sortable detail list. This check
            // reads the raw codes, not the picked columns.
            if (Is(item, "DRUGNAME") || Is(group, "DRUGNAME"))
            {
                s = Detail(g, it, measures, from, sortExp, sortDir, out header);
            }
            else
            {
                s = StatSql.SubTotal(g, it, measures, from);
                // Summary mode has no header list, so header is "".
                header = "";
            }
            sql = CBase.Inline(s, "@HospitalID", h);
            return CBase.myDataTable(s, "@HospitalID", h);
        }

        /// <summary>分组与项目的明细行（无小计、合计），按 sortExp（某列标题）与 sortDir（asc/desc）排序，默认按分组与项目；header 为各列标题</summary>
        private static string Detail(string group, string item, string measures, string from, string sortExp, string sortDir, out string header)
        {
            // Group keys come before item keys, so they lead both the select list and the default
            // order.
            List<string[]> keys = StatSql.Columns(group);
            keys.AddRange(StatSql.Columns(item));
            List<string[]> all = new List<string[]>(keys);
            all.AddRange(StatSql.Columns(measures));
            List<string> select = new List<string>(), by = new List<string>(), labels = new List<string>();
            foreach (string[] c in all)
            {
                select.Add(c[0] + " as " + StatSql.Quote(c[1]));
                labels.Add(c[1]);
            }
            foreach (string[] c in keys) by.Add(c[0]);
            // sortExp is used only when it equals one of the titles, and it is then quoted as an
            // alias. Otherwise rows are ordered by the key expressions. sortDir chooses between
            // desc and asc.
            string order = labels.Contains(sortExp ?? "") ? StatSql.Quote(sortExp) + (Is(sortDir, "desc") ? " desc" : " asc") : string.Join(", ", by.ToArray());
            header = string.Join(",", labels.ToArray());
            // Only the key expressions are grouped, so every measure must be an aggregate.
            return "select " + string.Join(", ", select.ToArray()) + " " + from + " group by " + string.Join(", ", by.ToArray()) + " order by " + order;
        }
    }
}

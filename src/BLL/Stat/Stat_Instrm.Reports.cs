/*
 * Produces equipment statistics: lookup lists, summaries of stock, import, export and balance
 * tables, and summaries of archives with their depreciation, maintenance and retirement records.
 * Stock-side reports go through Master, which uses From to alias the chosen table as b and shares
 * the Columns map. Archive-side reports go through Logs, which fills date-length placeholders and
 * merges record-specific columns. Both pick group and item columns by key and pass the measures,
 * FROM and condition to StockStat.SubTotal, which also hands back the generated SQL.
 */
using System.Collections;
using System.Data;
using DAL;

namespace BLL.Stat
{
    /// <summary>
    /// 设备统计。库存 instrm_Stock、入库 instrm_Import、出库 instrm_Export、结转 instrm_Balance（均以别名 b）；
    /// 设备档案 instrm_Archives（a）及其折旧、维修、停用记录（l）；设备字典 instrm_Dict（e）、类别（c）、
    /// 生产厂家（m）、供应商（p）、科室（d）。
    /// </summary>
    public static partial class Stat_Instrm
    {
        #region 字典

        /// <summary>有设备库存的科室（deptid, deptname）</summary>
        public static DataTable Get_StockDept(string HospitalID)
        {
            // The left join keeps stock departments that have no department record, with a null
            // name.
            return CBase.myDataTable(
                "select distinct s.StockDept as deptid, d.DeptName as deptname from instrm_Stock s"
                + " left join G_B_Dept d on d.HospitalID=s.HospitalID and d.DeptID=s.StockDept"
                + " where s.HospitalID=@HospitalID order by s.StockDept",
                "@HospitalID", HospitalID);
        }

        /// <summary>库房（StoreHouse）</summary>
        public static DataTable Get_StoreHouse(string strHospitalID)
        {
            return CBase.myDataTable(
                "select distinct StoreHouse from instrm_Stock where HospitalID=@HospitalID and StoreHouse is not null order by StoreHouse",
                "@HospitalID", strHospitalID);
        }

        /// <summary>设备类别（ClassCode, ClassName），即 instrm_Dict.InstrmClass 的取值</summary>
        public static DataTable Get_InstrmClass()
        {
            return CBase.myDataTable("select ClassCode, ClassName from instrm_Class order by ClassCode");
        }

        /// <summary>统计类别（StatClass）：本院档案中设备的统计类别</summary>
        public static DataTable Get_StatClass(string strHospitalID)
        {
            // The inner join keeps only archived equipment found in instrm_Dict, and distinct
            // lists each statistics class once.
            return CBase.myDataTable("select distinct e.StatClass from instrm_Archives a inner join instrm_Dict e on e.InstrmCode=a.InstrmCode"
                + " where a.HospitalID=@HospitalID and e.StatClass is not null order by e.StatClass", "@HospitalID", strHospitalID);
        }

        /// <summary>厂家（ManufacturerID, ManufacturerName）：type 1 生产厂家，2 供应商，3 维修商</summary>
        public static DataTable Get_Instrm_Manufacturer(string strHospitalID, int type)
        {
            // The type is passed as a string parameter, so 1 becomes "1".
            return CBase.myDataTable("select ManufacturerID, ManufacturerName from instrm_Manufacturer where HospitalID=@HospitalID and ManufacturerType=@Type order by ManufacturerID",
                "@HospitalID", strHospitalID, "@Type", type.ToString());
        }

        /// <summary>生产厂家</summary>
        public static DataTable Get_Manufacturer(string strHospitalID)
        {
            return Get_Instrm_Manufacturer(strHospitalID, 1);
        }

        /// <summary>维修商</summary>
        public static DataTable Get_Maintain_Manufacturer(string strHospitalID)
        {
            return Get_Instrm_Manufacturer(strHospitalID, 3);
        }

        /// <summary>出库类别（ExportClass）</summary>
        public static DataTable Get_ExportClass(string strHospitalID)
        {
            return CBase.myDataTable("select distinct ExportClass from instrm_Export where HospitalID=@HospitalID and ExportClass is not null order by ExportClass",
                "@HospitalID", strHospitalID);
        }

        /// <summary>入库类别（ImportClass）</summary>
        public static DataTable Get_ImportClass(string strHospitalID)
        {
            return CBase.myDataTable("select distinct ImportClass from instrm_Import where HospitalID=@HospitalID and ImportClass is not null order by ImportClass",
                "@HospitalID", strHospitalID);
        }

        #endregion

        #region 库存、入库、出库、结转

        /// <summary>
        /// The same keys serve as both item and group. STOREHOUSE, IMPORTCLASS and EXPORTCLASS need
        /// those b columns in the chosen table; SUPPLY needs alias p, which only the import report
        /// joins, and RECEIVERDEPT needs alias r, which only the export report joins.
        /// </summary>
        private static readonly Hashtable Columns = new Hashtable
        {
            { "DRUGCLASS", "c.ClassName |设备类别|" },
            { "DRUGNAME", "e.InstrmName |设备名称|, e.InstrmSpec |规格|, e.Unit |单位|" },
            { "MANUFACTURER", "m.ManufacturerName |生产厂家|" },
            { "STOCKDEPT", "d.DeptName |库存科室|" },
            { "STOREHOUSE", "b.StoreHouse |库房|" },
            { "IMPORTCLASS", "b.ImportClass |入库类别|" },
            { "SUPPLY", "p.ManufacturerName |供货单位|" },
            { "EXPORTCLASS", "b.ExportClass |出库类别|" },
            { "RECEIVERDEPT", "r.DeptName |领用科室|" },
        };

        /// <summary>
        /// The inner join to instrm_Dict drops rows whose code has no dictionary entry. Extra joins
        /// go before the WHERE, and the trailing space lets a condition be appended directly.
        /// </summary>
        private static string From(string table, string joins)
        {
            return " from " + table + " b"
                + " inner join instrm_Dict e on e.InstrmCode=b.InstrmCode"
                + " left join instrm_Class c on c.ClassCode=e.InstrmClass"
                + " left join instrm_Manufacturer m on m.HospitalID=b.HospitalID and m.ManufacturerID=e.ManufacturerID"
                + " left join G_B_Dept d on d.HospitalID=b.HospitalID and d.DeptID=b.StockDept"
                + joins + " where b.HospitalID=@HospitalID ";
        }

        private static DataTable Master(string h, string con, string item, string group, string measures, string from, out string sql)
        {
            // The group key has no default, while the item defaults to DRUGCLASS. The condition
            // text follows the FROM clause unchanged.
            return StockStat.SubTotal(StatSql.Pick(Columns, group, null), StatSql.Pick(Columns, item, "DRUGCLASS"), measures, from + con, h, out sql);
        }

        /// <summary>设备库存：数量、金额，带小计与合计</summary>
        public static DataTable Get_Drug_Stock_Master(string tmp_HospitalID, string tmp_Con, string tmp_SItem, string tmp_Group, ref string strSqlText)
        {
            // Money is quantity times unit price for each row, summed.
            return Master(tmp_HospitalID, tmp_Con, tmp_SItem, tmp_Group, "sum(b.Amount) |数量|, sum(b.Amount*b.Price) |金额|",
                From("instrm_Stock", ""), out strSqlText);
        }

        /// <summary>设备结转：期初、入库、出库、期末的数量与金额</summary>
        public static DataTable Get_Drug_Balance_Master(string hospitalID, string p_Select, string p_SItem, string p_group, out string sql)
        {
            // Balance rows already store both amounts and money, so the sums are taken without
            // multiplying by price.
            return Master(hospitalID, p_Select, p_SItem, p_group,
                "sum(b.InitAmount) |期初数量|, sum(b.InitMoney) |期初金额|, sum(b.ImportAmount) |入库数量|, sum(b.ImportMoney) |入库金额|,"
                + " sum(b.ExportAmount) |出库数量|, sum(b.ExportMoney) |出库金额|, sum(b.EndAmount) |期末数量|, sum(b.EndMoney) |期末金额|",
                From("instrm_Balance", ""), out sql);
        }

        /// <summary>设备出库：数量、金额</summary>
        public static DataTable Get_Drug_Export_Master(string hospitalID, string p_Select, string p_SItem, string p_group, out string sql)
        {
            // Alias r joins the receiving department for the RECEIVERDEPT item.
            return Master(hospitalID, p_Select, p_SItem, p_group, "sum(b.ExportAmount) |数量|, sum(b.ExportAmount*b.Price) |金额|",
                From("instrm_Export", " left join G_B_Dept r on r.HospitalID=b.HospitalID and r.DeptID=b.ReceiverDept"), out sql);
        }

        /// <summary>设备入库：数量、金额</summary>
        public static DataTable Get_Drug_Import_Master(string strHosptialID, string strCon, string strSItem, string strGroup, ref string StrSql)
        {
            // Alias p joins the supplier through b.SupplyID for the SUPPLY item.
            return Master(strHosptialID, strCon, strSItem, strGroup, "sum(b.ImportAmount) |数量|, sum(b.ImportAmount*b.Price) |金额|",
                From("instrm_Import", " left join instrm_Manufacturer p on p.HospitalID=b.HospitalID and p.ManufacturerID=b.SupplyID"), out StrSql);
        }

        #endregion

        #region 档案、折旧、维修、停用

        /// <summary>档案的统计项目；{0} 为日期截取的长度（按年 4、按月 7、按日 10）</summary>
        private static readonly Hashtable ArchivesColumns = new Hashtable
        {
            { "INSTRMCLASS", "c.ClassName |设备类别|" },
            { "INSTRMNAME", "e.InstrmName |设备名称|, e.InstrmSpec |规格|, e.Unit |单位|" },
            { "STATCLASS", "e.StatClass |统计类别|" },
            { "MANUFACTURER", "m.ManufacturerName |生产厂家|" },
            { "SUPPLIER", "p.ManufacturerName |供应商|" },
            { "DEPT", "d.DeptName |使用科室|" },
            { "STARTDATE", "convert(varchar({0}), a.StartDate, 120) |启用日期|" },
            { "MANDATE", "convert(varchar({0}), a.ManDate, 120) |出厂日期|" },
            { "PURCHASEDATE", "convert(varchar({0}), a.PurchaseDate, 120) |购置日期|" },
        };

        /// <summary>
        /// Here supplier alias p joins through a.SupplierID, and department alias d through
        /// a.DeptID.
        /// </summary>
        private const string ArchivesJoins = " inner join instrm_Dict e on e.InstrmCode=a.InstrmCode"
            + " left join instrm_Class c on c.ClassCode=e.InstrmClass"
            + " left join instrm_Manufacturer m on m.HospitalID=a.HospitalID and m.ManufacturerID=e.ManufacturerID"
            + " left join instrm_Manufacturer p on p.HospitalID=a.HospitalID and p.ManufacturerID=a.SupplierID"
            + " left join G_B_Dept d on d.HospitalID=a.HospitalID and d.DeptID=a.DeptID";

        /// <summary>
        /// 档案及其记录的统计：dateFlag（year、month，其余按日）定日期项目的粒度，instrmFlag 1 只统计设备、2 只统计附件、其余全部；
        /// logColumns 为该记录特有的统计项目，log 为记录表（别名 l，空为只统计档案），joins 为其另加的连接。
        /// </summary>
        private static DataTable Logs(string h, string con, string item, string group, string dateFlag, string instrmFlag,
            Hashtable logColumns, string log, string joins, string measures, out string sql)
        {
            // Style 120 gives yyyy-mm-dd hh:mi:ss, so truncating keeps the wanted part. "year"
            // gives 4 (yyyy), "month" gives 7 (yyyy-mm), and anything else gives 10 (yyyy-mm-dd).
            string n = dateFlag == "year" ? "4" : dateFlag == "month" ? "7" : "10";
            // The templates are formatted into a new table so the shared static maps stay
            // unformatted. Log columns go in last, so a key present in both would take the log's
            // column.
            Hashtable cols = new Hashtable();
            foreach (DictionaryEntry de in ArchivesColumns) cols[de.Key] = string.Format((string)de.Value, n);
            foreach (DictionaryEntry de in logColumns) cols[de.Key] = string.Format((string)de.Value, n);
            // An empty log counts archives directly. Otherwise each record joins its archive by
            // hospital and ArchivesNo, so records without an archive are dropped, and the log's
            // own joins follow the archive joins.
            string from = log == "" ? " from instrm_Archives a" + ArchivesJoins + " where a.HospitalID=@HospitalID"
                : " from " + log + " l inner join instrm_Archives a on a.HospitalID=l.HospitalID and a.ArchivesNo=l.ArchivesNo" + ArchivesJoins
                + joins + " where l.HospitalID=@HospitalID";
            // The flag is concatenated only when it is exactly "1" or "2", so only those literals
            // reach the SQL text.
            if (instrmFlag == "1" || instrmFlag == "2") from += " and a.ArchivesFlag='" + instrmFlag + "'";
            return StockStat.SubTotal(StatSql.Pick(cols, group, null), StatSql.Pick(cols, item, "INSTRMCLASS"), measures, from + " " + con, h, out sql);
        }

        /// <summary>设备档案：台数、原值；sDateFlag 为日期项目的粒度，sArchivesFlag 为设备/附件</summary>
        public static DataTable Get_Instrm_Archives(string HospitalID, string sCon, string sItem, string sGroup, string sDateFlag, string sArchivesFlag, ref string sql)
        {
            // An empty column map and an empty log name make Logs count archives themselves.
            return Logs(HospitalID, sCon, sItem, sGroup, sDateFlag, sArchivesFlag, new Hashtable(), "", "",
                "count(*) |台数|, sum(a.Price) |原值|", out sql);
        }

        /// <summary>设备折旧：折旧次数、折旧金额；项目 DATE 为折旧日期</summary>
        public static DataTable Get_Instrm_Depreciation_Log(string tb_Form_HospitalID, string tb_Form_Con, string tb_Form_SItem, string tb_Form_Group, string tb_Form_StatByDate, string tb_Form_InstrmFlag)
        {
            // This report has no SQL out parameter, so the generated text is kept locally and
            // discarded.
            string sql;
            return Logs(tb_Form_HospitalID, tb_Form_Con, tb_Form_SItem, tb_Form_Group, tb_Form_StatByDate, tb_Form_InstrmFlag,
                new Hashtable { { "DATE", "convert(varchar({0}), l.DepreciationDate, 120) |折旧日期|" } }, "instrm_Depreciation_Log", "",
                "count(*) |折旧次数|, sum(l.DepreciationFee) |折旧金额|", out sql);
        }

        /// <summary>设备维修：维修次数、维修费用；项目 DATE 为维修日期，MAINTAINER 为维修商</summary>
        public static DataTable Get_Instrm_Maintain_Log(string strHospitalID, string strSPara, string strSItemGroup, string strGroup, string strStatByDate, string strInstrmFlag, ref string sql)
        {
            // Alias q joins the maintenance company through l.MaintainID for the MAINTAINER item.
            return Logs(strHospitalID, strSPara, strSItemGroup, strGroup, strStatByDate, strInstrmFlag,
                new Hashtable { { "DATE", "convert(varchar({0}), l.MaintainDate, 120) |维修日期|" }, { "MAINTAINER", "q.ManufacturerName |维修商|" } },
                "instrm_Maintain_Log", " left join instrm_Manufacturer q on q.HospitalID=l.HospitalID and q.ManufacturerID=l.MaintainID",
                "count(*) |维修次数|, sum(l.Cost) |维修费用|", out sql);
        }

        /// <summary>设备停用：停用台数、原值；项目 DATE 为停用日期</summary>
        public static DataTable Get_Instrm_Retirement(string Tb_Form_HospitalID, string Tb_Form_Con, string Tb_Form_SItem, string Tb_Form_Group, string Tb_Form_StatByDate, string Tb_Form_InstrmFlag, out string sql)
        {
            // Each retirement record counts as one unit, and the original value sums the archive's
            // price.
            return Logs(Tb_Form_HospitalID, Tb_Form_Con, Tb_Form_SItem, Tb_Form_Group, Tb_Form_StatByDate, Tb_Form_InstrmFlag,
                new Hashtable { { "DATE", "convert(varchar({0}), l.RetireDate, 120) |停用日期|" } }, "instrm_Retirement", "",
                "count(*) |停用台数|, sum(a.Price) |原值|", out sql);
        }

        #endregion
    }
}

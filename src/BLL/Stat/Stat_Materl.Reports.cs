/*
 * Builds material inventory reports and the dictionary lists their query pages pick from. Each
 * report method looks up a group and an item in Columns through StatSql.Pick, with the item
 * falling back to DRUGCLASS. It then builds a from clause with From and appends the caller's
 * condition. StockStat.SubTotal or StockStat.Pivot runs the query and hands back the SQL text
 * through an out parameter. Import2 and Export2 are union-all derived tables that add returns to
 * the opposite movement with negated amounts, so summed quantities come out net.
 */
using System.Collections;
using System.Data;
using DAL;

namespace BLL.Stat
{
    /// <summary>
    /// 物资统计：库存 materl_Stock、入库 materl_Import、出库 materl_Export、结转 materl_Balance（均以别名 b），
    /// 物资字典 materl_Dict（e）、类别（c）、生产厂家（m）、库存科室（d）。
    /// 科室返库记在入库（入库类别“科室返库”），库房返厂记在出库（出库类别“库房返厂”）。
    /// </summary>
    public static partial class Stat_Materl
    {
        #region 字典

        /// <summary>帐号有无部门权限（G_B_UserPower 中的“部门权限”），有则可选全部库存科室</summary>
        public static bool QueryFlag(string strAccountID, string strHospitalID)
        {
            // Any number of matching permission rows gives true. Only zero rows gives false.
            return System.Convert.ToInt32(CBase.GetSingle(
                "select count(*) from G_B_UserPower where AccountID=@AccountID and HospitalID=@HospitalID and ActionName='部门权限'",
                "@AccountID", strAccountID, "@HospitalID", strHospitalID)) > 0;
        }

        /// <summary>有物资库存的科室（deptid, deptname）</summary>
        public static DataTable Get_StockDept(string HospitalID)
        {
            // The left join keeps a stock department that has no G_B_Dept row, with deptname null.
            // distinct collapses the many stock rows per department to one.
            return CBase.myDataTable(
                "select distinct s.StockDept as deptid, d.DeptName as deptname from materl_Stock s"
                + " left join G_B_Dept d on d.HospitalID=s.HospitalID and d.DeptID=s.StockDept"
                + " where s.HospitalID=@HospitalID order by s.StockDept",
                "@HospitalID", HospitalID);
        }

        /// <summary>库房（StoreHouse）</summary>
        public static DataTable Get_StoreHouse(string strHospitalID)
        {
            // Store houses are read from stock rows, so a store house with no stock rows is not
            // listed.
            return CBase.myDataTable(
                "select distinct StoreHouse from materl_Stock where HospitalID=@HospitalID and StoreHouse is not null order by StoreHouse",
                "@HospitalID", strHospitalID);
        }

        /// <summary>物资类别（ClassCode, ClassName），即 materl_Dict.MaterlClass 的取值</summary>
        public static DataTable Get_DrugClass()
        {
            // No HospitalID condition is applied, so every row of materl_Class is returned.
            return CBase.myDataTable("select ClassCode, ClassName from materl_Class order by ClassCode");
        }

        /// <summary>生产厂家与供货单位（ManufacturerID, ManufacturerName）</summary>
        public static DataTable Get_Manufacturer(string strHospitalID)
        {
            // Manufacturers and suppliers come from the same table. Columns joins it once as m
            // through the dictionary's ManufacturerID and once as p through the movement's
            // SupplyID.
            return CBase.myDataTable("select ManufacturerID, ManufacturerName from materl_Manufacturer where HospitalID=@HospitalID order by ManufacturerID",
                "@HospitalID", strHospitalID);
        }

        /// <summary>出库类别（ExportClass）</summary>
        public static DataTable Get_ExportClass(string strHospitalID)
        {
            // Only classes already used on export rows appear, since the list is the distinct
            // non-null values of those rows.
            return CBase.myDataTable("select distinct ExportClass from materl_Export where HospitalID=@HospitalID and ExportClass is not null order by ExportClass",
                "@HospitalID", strHospitalID);
        }

        /// <summary>入库类别（ImportClass）</summary>
        public static DataTable Get_ImportClass(string strHospitalID)
        {
            return CBase.myDataTable("select distinct ImportClass from materl_Import where HospitalID=@HospitalID and ImportClass is not null order by ImportClass",
                "@HospitalID", strHospitalID);
        }

        #endregion

        #region 统计

        /// <summary>
        /// Keys are the item and group codes from the query page. Each value is a select fragment
        /// with its title between pipes, and DRUGNAME yields three columns. The aliases b, c, d, e
        /// and m come from From. p and r exist only when SupplyJoin or ReceiverJoin is passed, so
        /// SUPPLY and RECEIVERDEPT fit only the import and export reports.
        /// </summary>
        private static readonly Hashtable Columns = new Hashtable
        {
            { "DRUGCLASS", "c.ClassName |物资类别|" },
            { "DRUGNAME", "e.MaterlName |物资名称|, e.MaterlSpec |规格|, e.Unit |单位|" },
            { "MANUFACTURER", "m.ManufacturerName |生产厂家|" },
            { "STOCKDEPT", "d.DeptName |库存科室|" },
            { "STOREHOUSE", "b.StoreHouse |库房|" },
            { "IMPORTCLASS", "b.ImportClass |入库类别|" },
            { "SUPPLY", "p.ManufacturerName |供货单位|" },
            { "EXPORTCLASS", "b.ExportClass |出库类别|" },
            { "RECEIVERDEPT", "r.DeptName |领用科室|" },
        };

        // 入库与出库的同位列；{0} 处入库为 PurchaseDate，出库当入库用时为 null
        private const string ImportColumns = "HospitalID, ImportNo, ImportClass, StockDept, StoreHouse, SupplyID, SupplyStaff, ApplyOper, CheckOper, ImportOper,"
            + " Purchaser, {0}ApplyDate, CheckDate, ImportDate, CancelDate, ConfirmationFlag, MaterlCode";
        /// <summary>
        /// These two lists must keep the same count and order, because union all matches columns by
        /// position. For example, SupplyID lines up with ReceiverDept, so export rows in Import2
        /// put ReceiverDept in the SupplyID slot. The union takes its column names from its first
        /// select. Import2 therefore exposes ImportAmount and ImportClass, while Export2 exposes
        /// ExportAmount and ExportClass. In Import2 the {0} slot gives import rows PurchaseDate and
        /// export rows null, so both sides have 18 columns.
        /// </summary>
        private const string ExportColumns = "HospitalID, ExportNo, ExportClass, StockDept, StoreHouse, ReceiverDept, ReceiverStaff, ApplyOper, CheckOper, ExportOper,"
            + " Purchaser, {0}ApplyDate, CheckDate, ExportDate, CancelDate, ConfirmationFlag, MaterlCode";

        /// <summary>入库【返厂】：入库（科室返库除外）与库房返厂（数量记负）</summary>
        private static readonly string Import2 = "(select " + string.Format(ImportColumns, "PurchaseDate, ") + ", ImportAmount, Price from materl_Import where isnull(ImportClass,'')<>'科室返库'"
            + " union all select " + string.Format(ExportColumns, "null, ") + ", -ExportAmount, Price from materl_Export where ExportClass='库房返厂')";

        /// <summary>出库【返库】：出库（库房返厂除外）与科室返库（数量记负）</summary>
        private static readonly string Export2 = "(select " + string.Format(ExportColumns, "") + ", ExportAmount, Price from materl_Export where isnull(ExportClass,'')<>'库房返厂'"
            + " union all select " + string.Format(ImportColumns, "") + ", -ImportAmount, Price from materl_Import where ImportClass='科室返库')";

        /// <summary>
        /// table may be a plain table name or a parenthesized derived table such as Import2; either
        /// way it is aliased b. The inner join to materl_Dict drops rows whose MaterlCode has no
        /// dictionary entry. The left joins keep rows and leave their names null. The text ends
        /// inside the where clause, so an appended condition must begin with a connective such as
        /// and.
        /// </summary>
        private static string From(string table, string joins)
        {
            return " from " + table + " b"
                + " inner join materl_Dict e on e.MaterlCode=b.MaterlCode"
                + " left join materl_Class c on c.ClassCode=e.MaterlClass"
                + " left join materl_Manufacturer m on m.HospitalID=b.HospitalID and m.ManufacturerID=e.ManufacturerID"
                + " left join G_B_Dept d on d.HospitalID=b.HospitalID and d.DeptID=b.StockDept"
                + joins + " where b.HospitalID=@HospitalID ";
        }

        /// <summary>
        /// The supplier is matched on the movement's own SupplyID, unlike m, which follows the
        /// dictionary's manufacturer.
        /// </summary>
        private const string SupplyJoin = " left join materl_Manufacturer p on p.HospitalID=b.HospitalID and p.ManufacturerID=b.SupplyID";
        private const string ReceiverJoin = " left join G_B_Dept r on r.HospitalID=b.HospitalID and r.DeptID=b.ReceiverDept";
        /// <summary>
        /// Both export reports share these measures. In Export2, returned amounts are negative, so
        /// exporting 10 and taking back 3 at price 2 sums to 7 units and 14 in money.
        /// </summary>
        private const string ExportMeasures = "sum(b.ExportAmount) |数量|, sum(b.ExportAmount*b.Price) |金额|";

        /// <summary>物资库存：数量、金额，带小计与合计</summary>
        public static DataTable Get_Drug_Stock_Master(string hospitalID, string strCon, string sItem, string sGroup, out string strSMSql)
        {
            // The group is picked with a null default and the item with DRUGCLASS. Money is
            // computed per row as Amount*Price before summing.
            return StockStat.SubTotal(StatSql.Pick(Columns, sGroup, null), StatSql.Pick(Columns, sItem, "DRUGCLASS"),
                "sum(b.Amount) |数量|, sum(b.Amount*b.Price) |金额|", From("materl_Stock", "") + strCon, hospitalID, out strSMSql);
        }

        /// <summary>物资结转：期初、入库、出库、期末的数量与金额，带小计与合计</summary>
        public static DataTable Get_Drug_Balance_Master(string hospitalID, string con, string sItem, string sGroup, out string strSql)
        {
            // The balance table already holds money columns, so they are summed as stored rather
            // than derived from amount times price.
            return StockStat.SubTotal(StatSql.Pick(Columns, sGroup, null), StatSql.Pick(Columns, sItem, "DRUGCLASS"),
                "sum(b.InitAmount) |期初数量|, sum(b.InitMoney) |期初金额|, sum(b.ImportAmount) |入库数量|, sum(b.ImportMoney) |入库金额|,"
                + " sum(b.ExportAmount) |出库数量|, sum(b.ExportMoney) |出库金额|, sum(b.EndAmount) |期末数量|, sum(b.EndMoney) |期末金额|",
                From("materl_Balance", "") + con, hospitalID, out strSql);
        }

        /// <summary>物资出库：数量、金额，带小计与合计</summary>
        public static DataTable Get_Drug_Export_Master(string strHospitalID, string strSelect, string strSItem, string strGroup, ref string strSql)
        {
            // strSql is a ref parameter but is passed as out, so its incoming value is ignored and
            // always replaced by the generated SQL.
            return StockStat.SubTotal(StatSql.Pick(Columns, strGroup, null), StatSql.Pick(Columns, strSItem, "DRUGCLASS"),
                ExportMeasures, From("materl_Export", ReceiverJoin) + strSelect, strHospitalID, out strSql);
        }

        /// <summary>物资出库【返库】：出库减去科室返库</summary>
        public static DataTable Get_Drug_Export_Master2(string strHospitalID, string strSelect, string strSItem, string strGroup, ref string strSql)
        {
            // With Export2 as b, department returns enter as negative ExportAmount, so the
            // quantity and money sums are net of them.
            return StockStat.SubTotal(StatSql.Pick(Columns, strGroup, null), StatSql.Pick(Columns, strSItem, "DRUGCLASS"),
                ExportMeasures, From(Export2, ReceiverJoin) + strSelect, strHospitalID, out strSql);
        }

        /// <summary>物资入库：各统计项目一行、分组各取值一列的 sum(dataField)（金额 b.Price*b.ImportAmount 或笔数 1），strType 为 "col"</summary>
        public static DataTable Get_Drug_Import_Master(string strHosptialID, string strCon, string strSItem, string strGroup, string dataField, string strType, ref string StrSql)
        {
            // strType is not read. dataField is handed to Pivot as the expression summed in each
            // group column.
            return StockStat.Pivot(StatSql.Pick(Columns, strGroup, null), StatSql.Pick(Columns, strSItem, "DRUGCLASS"),
                dataField, From("materl_Import", SupplyJoin) + strCon, strHosptialID, out StrSql);
        }

        /// <summary>物资入库【返厂】：入库减去库房返厂，形状同 Get_Drug_Import_Master</summary>
        public static DataTable Get_Drug_Import_Master2(string strHosptialID, string strCon, string strSItem, string strGroup, string dataField, string strType, ref string StrSql)
        {
            // With Import2 and a money dataField of b.Price*b.ImportAmount, importing 20 at 5 and
            // returning 4 at 5 gives 100 - 20 = 80.
            return StockStat.Pivot(StatSql.Pick(Columns, strGroup, null), StatSql.Pick(Columns, strSItem, "DRUGCLASS"),
                dataField, From(Import2, SupplyJoin) + strCon, strHosptialID, out StrSql);
        }

        #endregion
    }
}

/*
 * Drug balance and dispensing statistics. Each report picks its item and group columns from its
 * own code table with StatSql.Pick and drops the group when it equals the item. It builds the
 * subtotal/total SQL through StatSql.SubTotal over a from text that ends in a hospital where
 * clause plus the page condition. It runs that text with @HospitalID and hands back the inlined
 * text through the ref parameter. Dispensing also builds its measures per block and returns the
 * header names the page shows.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using DAL;

namespace BLL.Stat
{
    /// <summary>药品结转（drug_Balance，别名 b）与医嘱摆药（drug_Dispense，别名 ds）</summary>
    public static partial class Stat_Drug
    {
        #region 药品结转

        private static readonly Hashtable BalanceItems = DrugItems(
            "DRUGNAME", "e.DrugName |药品名称|, b.DrugSpec |规格|, drug_Info.Unit |单位|",
            "STOCKDEPT", "d.DeptName |库存科室|");

        /// <summary>
        /// 药品结转：按统计项目与分组汇总期初、本期入库、本期出库、期末的数量与零售金额，带小计与合计（strCon 中 b.BalanceDate 限定结转日期）。
        /// </summary>
        public static DataTable Get_Drug_Balance_Master(string strHospitalID, string strCon, string strItem, string strGroup, ref string strSql)
        {
            // An unknown or empty item code falls back to the DRUGCLASS entry. An unknown group
            // code gives "", meaning no group.
            string item = StatSql.Pick(BalanceItems, strItem, "DRUGCLASS");
            string group = StatSql.Pick(BalanceItems, strGroup, null);
            // The same column as item and group would only repeat itself, so the group is dropped
            // and no subtotal rows are built.
            if (group == item) group = "";
            string sql = StatSql.SubTotal(group, item,
                "sum(b.BeginAmount) |期初数量|, sum(b.BeginMoney) |期初金额|, sum(b.ImportAmount) |入库数量|, sum(b.ImportMoney) |入库金额|, "
                + "sum(b.ExportAmount) |出库数量|, sum(b.ExportMoney) |出库金额|, sum(b.EndAmount) |期末数量|, sum(b.EndMoney) |期末金额|",
                " from drug_Balance b" + DrugJoins("b") + DeptJoin("d", "b", "StockDept") + " where b.HospitalID=@HospitalID " + strCon);
            strSql = CBase.Inline(sql, "@HospitalID", strHospitalID);
            return CBase.myDataTable(sql, "@HospitalID", strHospitalID);
        }

        #endregion

        #region 医嘱摆药

        private static readonly Hashtable DispenseItems = DrugItems(
            "DRUGNAME", "e.DrugName |药品名称|",
            "STOCKDEPT", "d.DeptName |摆药科室|",
            "ORDERDEPT", "od.DeptName |开单科室|",
            "ORDERDOCTOR", "w.Name |开单医生|",
            "FEETYPE", "ds.FeeType |费别|",
            "DISPENSEOPER", "op.Name |摆药人|");

        /// <summary>摆药科室（deptid, deptname）：有摆药记录的科室</summary>
        public static DataTable Get_StockDept_Dispense(string strHospitalID)
        {
            return CBase.myDataTable(
                "select distinct ds.StockDept as deptid, d.DeptName as deptname from drug_Dispense ds" + DeptJoin("d", "ds", "StockDept")
                + " where ds.HospitalID=@HospitalID order by ds.StockDept", "@HospitalID", strHospitalID);
        }

        /// <summary>
        /// 医嘱摆药：摆药、退药与合计（摆药减退药）三块的数量、费用、应收费用，带小计与合计。
        /// strHeader 为页面表头的名称："项目" 或 "分组,项目"；按进货价（group = WholesalePrice）时为 "项目,进货价"，只有明细与合计。
        /// 有药品名称时加单位列；药品名称按进货价时各块再加进货金额；无药品名称而有分组时合计块不计数量（各药数量不可相加）。
        /// </summary>
        public static DataTable Get_DrugDispense_Master(string hospitalId, string con, string item, string group, ref string strHeader, ref string sql)
        {
            string it = StatSql.Pick(DispenseItems, item, "DRUGNAME");
            // Grouping by wholesale price is not a table lookup. The price is added as a second
            // item column instead, so there is no group and only detail and total rows.
            bool byPrice = Is(group, "WholesalePrice");
            string g = byPrice ? "" : StatSql.Pick(DispenseItems, group, null);
            if (g == it) g = "";
            strHeader = byPrice ? Labels(it) + ",进货价" : g == "" ? Labels(it) : Labels(g) + "," + Labels(it);
            // Wrapping the header in commas matches 药品名称 only as a whole header name, not as part
            // of a longer one.
            bool name = ("," + strHeader + ",").Contains(",药品名称,");
            // A comma means the header holds two names, so either a group or the price column is
            // present.
            bool two = strHeader.Contains(",");

            List<string> m = new List<string>();
            // The unit shows only when every row in the aggregate has the same unit. Mixed units
            // give NULL.
            if (name) m.Add("case when count(distinct drug_Info.Unit)=1 then max(drug_Info.Unit) end |单位|");
            // 各块中摆药行与退药行（ReturnFlag='1'）的倍数：摆药 1、0；退药 0、1；合计 1、-1
            string[][] blocks = { new[] { "摆药", "1", "0" }, new[] { "退药", "0", "1" }, new[] { "合计", "1", "-1" } };
            foreach (string[] b in blocks)
            {
                // The net block keeps a quantity column only when drug names are shown or there is
                // a single header name. For example, grouping by fee type over drug classes leaves
                // the net quantity out.
                if (b[0] != "合计" || name || !two) m.Add(Flow("ds.Amount", b) + " |" + b[0] + "数量|");
                if (name && byPrice) m.Add(Flow("ds.Amount*ds.WholesalePrice", b) + " |" + b[0] + "进货金额|");
                m.Add(Flow("ds.Fee", b) + " |" + b[0] + "费用|");
                m.Add(Flow("ds.Cost", b) + " |" + b[0] + "应收费用|");
            }
            // The price is appended after Pick and the duplicate check, so each price of a drug
            // forms its own detail row.
            if (byPrice) it += ", ds.WholesalePrice |进货价|";
            string s = StatSql.SubTotal(g, it, string.Join(", ", m.ToArray()),
                " from drug_Dispense ds" + DrugJoins("ds") + DeptJoin("d", "ds", "StockDept") + DeptJoin("od", "ds", "OrderDept")
                + WorkerJoin("w", "ds", "OrderDoctor") + WorkerJoin("op", "ds", "DispenseOper")
                + " left join Pat_Master_Info pm on pm.hospitalID=ds.HospitalID and pm.PatientID=ds.PatientID"
                + " where ds.HospitalID=@HospitalID " + con);
            sql = CBase.Inline(s, "@HospitalID", hospitalId);
            return CBase.myDataTable(s, "@HospitalID", hospitalId);
        }

        private static string Flow(string expr, string[] block)
        {
            // For example, the net block {合计, 1, -1} with ds.Fee gives sum(case when
            // ds.ReturnFlag='1' then -1*ds.Fee else 1*ds.Fee end), so returns subtract from
            // dispensed amounts.
            return "sum(case when ds.ReturnFlag='1' then " + block[2] + "*" + expr + " else " + block[1] + "*" + expr + " end)";
        }

        #endregion
    }
}

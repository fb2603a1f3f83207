/*
 * Produces the outpatient dispensing report and the drug sales cross-table from drug_Recipe and
 * drug_ReRecipe. Get_Recipe stacks dispensing and return rows into one derived table x, tagged by
 * a Back column, and aggregates them per item through StatSql.SubTotal. Get_Drug_Sale first runs
 * one distinct query per column dimension, then builds one conditional sum per value pair, with
 * each value bound as a parameter. Both run the query with bound parameters and hand back through
 * sql the text CBase.Inline builds from the same statement.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using DAL;

namespace BLL.Stat
{
    /// <summary>门诊处方发药（drug_Recipe）与退药（drug_ReRecipe）：处方发药统计与药品销售统计</summary>
    public static partial class Stat_Drug
    {
        /// <summary>处方明细表 a 的药品字典、发药科室 d、开单科室 od、开单医生 w 的连接</summary>
        internal static string RecipeJoins(string a)
        {
            // The department and worker names are joined under the fixed aliases d, od and w,
            // which the RecipeItems and SaleItems expressions rely on.
            return DrugJoins(a) + DeptJoin("d", a, "StockDept") + DeptJoin("od", a, "OrderDept") + WorkerJoin("w", a, "OrderDoctor");
        }

        /// <summary>发药科室（stockdept, stockdeptName）：有处方发药记录的科室</summary>
        public static DataTable Get_StockDept_Recipe(string hospitalID)
        {
            // The left join keeps a department that has no G_B_Dept row, with a null name.
            return CBase.myDataTable(
                "select distinct r.StockDept as stockdept, d.DeptName as stockdeptName from drug_Recipe r" + DeptJoin("d", "r", "StockDept")
                + " where r.HospitalID=@HospitalID order by r.StockDept", "@HospitalID", hospitalID);
        }

        /// <summary>外码字段的显示名与取值（OcFieldDisplay, OcFieldValue），如病人信息的 OuterCode1</summary>
        public static DbDataReader Get_G_B_OuterCode(string HospitalID, string strTable, string strField)
        {
            // Table and field names are lowered on both sides, so matching ignores case. The
            // caller is responsible for disposing the returned reader.
            return CBase.ExecuteReader(
                "select OcFieldDisplay, OcFieldValue from G_B_OuterCode where HospitalID=@HospitalID and lower(TableName)=lower(@Table) and lower(FieldName)=lower(@Field)",
                "@HospitalID", HospitalID, "@Table", strTable, "@Field", strField);
        }

        #region 处方发药

        /// <summary>
        /// Every expression refers to the derived table x built in Get_Recipe, so each column named
        /// here must be produced by RecipePart.
        /// </summary>
        private static readonly Hashtable RecipeItems = new Hashtable
        {
            { "DRUGCODE", "x.DrugName |药品名称|" },
            { "DRUGCLASS", "x.DrugClass |药品类别|" },
            { "PHARMACOLOGY", "x.Pharmacology |药理分类|" },
            { "DRUGFORM", "x.DrugForm |剂型|" },
            { "STOCKDEPT", "x.StockDept |发药药房|" },
            { "ORDERDEPT", "x.OrderDept |开单科室|" },
            { "ORDERDOCTOR", "x.OrderDoctor |开单医生|" },
            { "FEETYPE", "x.FeeType |费别|" },
        };

        /// <summary>发药或退药明细的一部分：各统计项目的名称、处方号与数量、进货金额、费用，Back 为 0 发药、1 退药</summary>
        private static string RecipePart(string table, string back, string con, string where)
        {
            // Both tables go through this same column list, so the union all lines up, and back
            // becomes a literal Back column. con and where are appended directly after the
            // hospital filter, so each must be empty or begin with its own connective.
            return "select r.RecipeNo as RecipeNo, e.DrugName as DrugName, drug_Info.Unit as Unit, r.WholesalePrice as WholesalePrice,"
                + " c.ClassName as DrugClass, p.ClassName as Pharmacology, f.FormName as DrugForm, d.DeptName as StockDept, od.DeptName as OrderDept,"
                + " w.Name as OrderDoctor, r.FeeType as FeeType, r.Amount as Amount, r.Amount*r.WholesalePrice as Whole, r.Fee as Fee, " + back + " as Back"
                + " from " + table + " r" + RecipeJoins("r") + " where r.HospitalID=@HospitalID " + con + where;
        }

        /// <summary>
        /// 药品处方发药：发药（次数、数量、费用）、退药（次数、数量、费用）与合计（数量、费用，发药减退药）三块，带小计与合计。
        /// con_where 用于发药与退药两部分，sRecipeWhere 只用于发药明细（r.DispenseDate 等），sReRecipeWhere 只用于退药明细（r.ReturnDate 等）。
        /// 统计项目或分组为药品名称（DRUGCODE）时发药块加单位；再按进货价（sGroup = WHOLESALEPRICE）时各块加进货金额，
        /// 此时按药品与进货价列出、每药小计，strItem 为 "药品名称,进货价"；其他情况 strItem 为 "项目" 或 "分组,项目"。
        /// </summary>
        public static DataTable Get_Recipe(string hospitalId, string con_where, string sItem, string sGroup, string sRecipeWhere, string sReRecipeWhere, ref string strItem, ref string sql)
        {
            // Trace for sItem DRUGCODE and sGroup WHOLESALEPRICE: item starts as the drug name and
            // drug and whole become true. The price swap below then makes the drug name the group
            // and the wholesale price the item, so strItem is 药品名称,进货价.
            string item = StatSql.Pick(RecipeItems, sItem, "DRUGCODE");
            bool byPrice = Is(sGroup, "WHOLESALEPRICE");
            string group = StatSql.Pick(RecipeItems, sGroup, null);
            // A group equal to the item would repeat the same column, so it is dropped.
            if (group == item) group = "";
            bool drug = Is(sItem, "DRUGCODE") || Is(sGroup, "DRUGCODE");
            bool whole = drug && byPrice;
            if (byPrice)
            {
                // Grouping by price lists prices under each item, so the chosen item moves up to
                // be the group. When sItem is not DRUGCODE, whole stays false and no
                // purchase-amount columns are added.
                group = item;
                item = "x.WholesalePrice |进货价|";
            }
            strItem = group == "" ? Labels(item) : Labels(group) + "," + Labels(item);

            List<string> m = new List<string>();
            // Each block filters by Back, so Back 0 rows feed the dispensing columns and Back 1
            // rows feed the return columns.
            foreach (string[] b in new[] { new[] { "发药", "0" }, new[] { "退药", "1" } })
            {
                // The count is distinct by RecipeNo because several detail rows may share one
                // recipe number.
                m.Add("count(distinct case when x.Back=" + b[1] + " then x.RecipeNo end) |" + b[0] + "次数|");
                m.Add("sum(case when x.Back=" + b[1] + " then x.Amount else 0 end) |" + b[0] + "数量|");
                // The unit is shown only when every non-null unit in the group is the same;
                // otherwise the cell is null. count(distinct) ignores nulls, and this check spans
                // both dispensed and returned rows.
                if (drug && b[1] == "0") m.Add("case when count(distinct x.Unit)=1 then max(x.Unit) end |单位|");
                if (whole) m.Add("sum(case when x.Back=" + b[1] + " then x.Whole else 0 end) |" + b[0] + "进货金额|");
                m.Add("sum(case when x.Back=" + b[1] + " then x.Fee else 0 end) |" + b[0] + "费用|");
            }
            // Returns are subtracted, so 10 dispensed and 2 returned give a total quantity of 8.
            m.Add("sum(case when x.Back=1 then -x.Amount else x.Amount end) |合计数量|");
            if (whole) m.Add("sum(case when x.Back=1 then -x.Whole else x.Whole end) |合计进货金额|");
            m.Add("sum(case when x.Back=1 then -x.Fee else x.Fee end) |合计费用|");

            string from = " from (" + RecipePart("drug_Recipe", "0", con_where, sRecipeWhere)
                + " union all " + RecipePart("drug_ReRecipe", "1", con_where, sReRecipeWhere) + ") x";
            string s = StatSql.SubTotal(group, item, string.Join(", ", m.ToArray()), from);
            sql = CBase.Inline(s, "@HospitalID", hospitalId);
            return CBase.myDataTable(s, "@HospitalID", hospitalId);
        }

        #endregion

        #region 药品销售

        /// <summary>销售统计的维度（别名 z = drug_Recipe）；"1" 为病人外码 OuterCode1</summary>
        private static readonly Hashtable SaleItems = new Hashtable
        {
            { "ORDERDEPT", "od.DeptName |开单科室|" },
            { "ORDERDOCTOR", "w.Name |开单医生|" },
            { "STOCKDEPT", "d.DeptName |发药科室|" },
            { "FEETYPE", "z.FeeType |费别|" },
            { "DRUGNAME", "e.DrugName |药品名称|" },
            { "DRUGCLASS", "c.ClassName |药品类别|" },
            { "DRUGFORM", "f.FormName |剂型|" },
        };

        /// <summary>
        /// 药品销售：行为 statItem3，列为 statItem1 各值下再分 statItem2 各值，格为销售金额（z.Fee），末列合计，末行合计（首列为空）。
        /// fieldsName 为两层表头 "statItem1 名称,值1,值2…|statItem2 名称,值1,值2…"。维度 "1" 为病人外码（名称取 statItem2Text）。
        /// Flag 1 只计社保病人、2 只计市合疗病人（z.InsureFlag），supplyID 限定生产厂家，EssentialFlag 限定基本药物标志；日期等条件在 strCon 中。
        /// </summary>
        public static DataTable Get_Drug_Sale(string hospitalID, string strCon, string DateFlag, string statItem1, string statItem2, string statItem3, string Flag,
            string statItem2Text, ref string fieldsName, string supplyID, string EssentialFlag, ref string sql)
        {
            // The third argument of each call is the default passed to Pick: ORDERDEPT for the
            // outer columns, FEETYPE for the sub-columns and DRUGNAME for the rows.
            string[] d1 = SaleDim(statItem1, "ORDERDEPT", statItem2Text), d2 = SaleDim(statItem2, "FEETYPE", statItem2Text), d3 = SaleDim(statItem3, "DRUGNAME", statItem2Text);
            List<object> parms = new List<object> { "@HospitalID", hospitalID };
            string where = " where z.HospitalID=@HospitalID " + strCon;
            // Flag enters the text only when it is 1 or 2. Any other value applies no insurance
            // filter.
            if (Flag == "1" || Flag == "2") where += " and z.InsureFlag='" + Flag + "'";
            if (!string.IsNullOrEmpty(supplyID))
            {
                where += " and drug_Info.ManufacturerID=@Supply";
                parms.AddRange(new object[] { "@Supply", supplyID });
            }
            if (!string.IsNullOrEmpty(EssentialFlag))
            {
                where += " and isnull(drug_Info.Essentialflag,'0')=@Essential";
                parms.AddRange(new object[] { "@Essential", EssentialFlag });
            }
            string from = " from drug_Recipe z" + RecipeJoins("z") + " left join Pat_Master_Info pm on pm.hospitalID=z.HospitalID and pm.PatientID=z.PatientID" + where;

            // Values runs before the @a and @b parameters are added, with the same from and filter
            // parameters. As a result, the headers list only the values present in the filtered
            // rows.
            List<string> v1 = Values(d1[0], from, parms), v2 = Values(d2[0], from, parms);
            List<string> cells = new List<string>();
            for (int i = 0; i < v1.Count; i++)
            {
                for (int j = 0; j < v2.Count; j++)
                {
                    // One cell is made per value pair. With 2 values in v1 and 3 in v2 this gives
                    // c0_0 to c1_2, six sums, followed by 合计. If either list is empty, only 合计
                    // remains.
                    cells.Add("sum(case when " + d1[0] + "=@a" + i + " and " + d2[0] + "=@b" + j + " then z.Fee else 0 end) |c" + i + "_" + j + "|");
                }
            }
            for (int i = 0; i < v1.Count; i++) parms.AddRange(new object[] { "@a" + i, v1[i] });
            for (int j = 0; j < v2.Count; j++) parms.AddRange(new object[] { "@b" + j, v2[j] });
            cells.Add("sum(z.Fee) |合计|");
            // The two header rows are each a title followed by its values, in the same order as
            // the cell loops. A dimension with no values contributes only its title.
            fieldsName = d1[1] + (v1.Count > 0 ? "," + string.Join(",", v1.ToArray()) : "") + "|" + d2[1] + (v2.Count > 0 ? "," + string.Join(",", v2.ToArray()) : "");

            string s = StatSql.SubTotal("", d3[0] + " |" + d3[1] + "|", string.Join(", ", cells.ToArray()), from);
            sql = CBase.Inline(s, parms.ToArray());
            return CBase.myDataTable(s, parms.ToArray());
        }

        /// <summary>维度代码 → {表达式（空值记为 ''）, 名称}</summary>
        private static string[] SaleDim(string code, string dflt, string outerName)
        {
            // Wrapping in isnull replaces null with a real value that the distinct query returns
            // and the cell parameters can match. Without it, such rows would fall out of every
            // cell and show only in 合计.
            if (code == "1") return new[] { "isnull(pm.OuterCode1,'')", outerName };
            // Only the first expression and title of the picked entry are used.
            string[] c = StatSql.Columns(StatSql.Pick(SaleItems, code, dflt))[0];
            return new[] { "isnull(" + c[0] + ",'')", c[1] };
        }

        private static List<string> Values(string expr, string from, List<object> parms)
        {
            List<string> values = new List<string>();
            // Values come back sorted by v and converted with Convert.ToString, and that text is
            // what the cell parameters compare against.
            foreach (DataRow r in CBase.myDataTable("select distinct " + expr + " as v " + from + " order by v", parms.ToArray()).Rows)
            {
                values.Add(System.Convert.ToString(r[0]));
            }
            return values;
        }

        #endregion
    }
}

/*
 * Drug usage statistics over outpatient dispensing and returns, plus the drug share of fees per
 * ordering doctor. Get_Drug_Dosage_ByDoctor ranks the top drugs. Get_Drug_Dosage_ByDoctor_Detail2
 * takes one ranked drug's DrugCode and drugspec and lists its top doctors, departments or fee
 * types. Both share the conditions built by DosageWhere. Caller IDs and dates go in as named
 * parameters, kept in a parms list of alternating names and values.
 */
using System.Collections.Generic;
using System.Data;
using DAL;

namespace BLL.Stat
{
    /// <summary>药品用量排名（门诊处方发药 drug_Recipe，别名 d）与医生开方药占比</summary>
    public static partial class Stat_Drug
    {
        #region 药品用量

        /// <summary>条件：strCon 之外，Flag 1 只计社保、2 只计市合疗病人（InsureFlag）；supply 为生产厂家编号</summary>
        private static string DosageWhere(string a, string strCon, string Flag, string supply, List<object> parms)
        {
            // strCon follows the hospital condition directly, so when it is not empty it must
            // begin with and.
            string where = " where " + a + ".HospitalID=@HospitalID " + strCon;
            // Only "1" and "2" filter on InsureFlag. Any other Flag, including null, counts all
            // patients.
            if (Flag == "1" || Flag == "2") where += " and " + a + ".InsureFlag='" + Flag + "'";
            if (!string.IsNullOrEmpty(supply))
            {
                where += " and m.ManufacturerID=@Supply";
                // The name and value go into the caller's parms list, which the caller then passes
                // to the query.
                parms.AddRange(new object[] { "@Supply", supply });
            }
            return where;
        }

        /// <summary>
        /// 用量前 topNum 名的药品（按数量 amount 或金额 cost 排名）：DrugCode、drugspec、名次、药品名称、数量、单位、金额，无合计行。
        /// statItem（按医生、科室或费别的排名）由 Get_Drug_Dosage_ByDoctor_Detail2 逐药给出。
        /// </summary>
        public static DataTable Get_Drug_Dosage_ByDoctor(string hospitalId, int topNum, string strCon, string strOrder, string Flag, string statItem, string supplyID)
        {
            List<object> parms = new List<object> { "@HospitalID", hospitalId };
            // Ranks by fee when strOrder selects cost, and otherwise by quantity.
            string order = Is(strOrder, "cost") ? "sum(d.Fee)" : "sum(d.Amount)";
            // Ties are broken by drug name and then spec, so ranks come out in a fixed order. top
            // topNum limits the rows inside the query.
            DataTable dt = CBase.myDataTable("select top " + topNum + " d.DrugCode as DrugCode, d.DrugSpec as drugspec, e.DrugName as \"药品名称\","
                + " sum(d.Amount) as \"数量\", drug_Info.Unit as \"单位\", sum(d.Fee) as \"金额\" from drug_Recipe d" + DrugJoins("d")
                + DosageWhere("d", strCon, Flag, supplyID, parms)
                + " group by d.DrugCode, d.DrugSpec, e.DrugName, drug_Info.Unit order by " + order + " desc, e.DrugName, d.DrugSpec", parms.ToArray());
            // The rank column is added after the query at position 2, after DrugCode and drugspec.
            // It is numbered 1, 2, 3 in result order, so equal totals still get different ranks.
            dt.Columns.Add("名次", typeof(int)).SetOrdinal(2);
            for (int i = 0; i < dt.Rows.Count; i++) dt.Rows[i]["名次"] = i + 1;
            return dt;
        }

        /// <summary>一种药品用量前 statTopNum 名的医生（orderDoctor）、科室（orderDept）或费别（FeeType）："名称,数量,金额,名称,数量,金额…"</summary>
        public static string Get_Drug_Dosage_ByDoctor_Detail2(string hospitalId, int statTopNum, string DrugCode, string drugspec, string strCon, string statItem, string Flag, string strOrder)
        {
            // Any statItem other than orderDoctor or orderDept groups by fee type.
            string name = Is(statItem, "orderDoctor") ? "w.Name" : Is(statItem, "orderDept") ? "od.DeptName" : "d.FeeType";
            List<object> parms = new List<object> { "@HospitalID", hospitalId, "@DrugCode", DrugCode, "@DrugSpec", drugspec };
            string order = Is(strOrder, "cost") ? "sum(d.Fee)" : "sum(d.Amount)";
            // DosageWhere gets an empty supply here, so this per-drug list never filters by
            // manufacturer.
            DataTable dt = CBase.myDataTable("select top " + statTopNum + " " + name + " as n, sum(d.Amount) as a, sum(d.Fee) as f from drug_Recipe d" + DrugJoins("d") + DeptJoin("od", "d", "OrderDept") + WorkerJoin("w", "d", "OrderDoctor")
                + DosageWhere("d", strCon, Flag, "", parms) + " and d.DrugCode=@DrugCode and d.DrugSpec=@DrugSpec"
                + " group by " + name + " order by " + order + " desc, " + name, parms.ToArray());
            List<string> parts = new List<string>();
            foreach (DataRow r in dt.Rows)
            {
                parts.Add(System.Convert.ToString(r["n"]));
                parts.Add(System.Convert.ToString(r["a"]));
                parts.Add(System.Convert.ToString(r["f"]));
            }
            // Rows are flattened into triples, so two doctors give "A,10,25.5,B,4,8". A NULL name
            // becomes an empty field, and no rows give "".
            return string.Join(",", parts.ToArray());
        }

        /// <summary>
        /// 一种药品各开单医生的发药数量（Amount）与退药数量（ReAmount）；doctor 不空时只取该医生。
        /// dateType 1 按开方日期，2 按发药（退药）日期，取 [sDate, eDate)；flag 同 Get_Drug_Dosage_ByDoctor。
        /// </summary>
        public static DataTable Get_DrugDosge(string hospitalID, string flag, string doctor, string drugcode, string drugspec, string dateType, string sDate, string eDate, string stockDept)
        {
            List<object> parms = new List<object> { "@HospitalID", hospitalID, "@DrugCode", drugcode, "@DrugSpec", drugspec };
            // The drug and the optional filters are written into both union branches, so dispensed
            // and returned rows are filtered alike.
            string where = " and r.DrugCode=@DrugCode and r.DrugSpec=@DrugSpec";
            if (flag == "1" || flag == "2") where += " and r.InsureFlag='" + flag + "'";
            // The doctor and stock department filters are added only when given, each as its own
            // parameter.
            foreach (string[] c in new[] { new[] { doctor, "r.OrderDoctor", "@Doctor" }, new[] { stockDept, "r.StockDept", "@StockDept" } })
            {
                if (string.IsNullOrEmpty(c[0])) continue;
                where += " and " + c[1] + "=" + c[2];
                parms.AddRange(new object[] { c[2], c[0] });
            }
            string part = "";
            // Each branch fills one measure and puts 0 in the other: dispensing rows fill Amount
            // and return rows fill ReAmount. The outer sums therefore keep them apart.
            foreach (string[] t in new[] { new[] { "drug_Recipe", "r.Amount", "0", dateType == "2" ? "r.DispenseDate" : "r.RecipeDate" },
                new[] { "drug_ReRecipe", "0", "r.Amount", dateType == "2" ? "r.ReturnDate" : "r.RecipeDate" } })
            {
                // The date column differs by table: DispenseDate or ReturnDate for dateType "2",
                // and RecipeDate otherwise. The start date is inclusive and the end date
                // exclusive.
                string dates = (string.IsNullOrEmpty(sDate) ? "" : " and " + t[3] + ">=@Start") + (string.IsNullOrEmpty(eDate) ? "" : " and " + t[3] + "<@Stop");
                part += (part == "" ? "" : " union all ") + "select r.OrderDoctor as OrderDoctor, " + t[1] + " as Amount, " + t[2] + " as ReAmount from " + t[0] + " r"
                    + " where r.HospitalID=@HospitalID" + where + dates;
            }
            // The date parameters are added once, after the loop, because both branches use the
            // same @Start and @Stop.
            if (!string.IsNullOrEmpty(sDate)) parms.AddRange(new object[] { "@Start", sDate });
            if (!string.IsNullOrEmpty(eDate)) parms.AddRange(new object[] { "@Stop", eDate });
            // The worker join is a left join, so doctors without a G_B_Worker row still appear,
            // with a NULL name.
            return CBase.myDataTable("select x.OrderDoctor as OrderDoctor, w.Name as DoctorName, sum(x.Amount) as Amount, sum(x.ReAmount) as ReAmount from (" + part + ") x"
                + " left join G_B_Worker w on w.HospitalID=@HospitalID and w.WorkerID=x.OrderDoctor group by x.OrderDoctor, w.Name order by x.OrderDoctor", parms.ToArray());
        }

        #endregion

        #region 医生开方药占比

        /// <summary>
        /// 各开单科室、医生的药品费用、全部费用、药占比（%）与西药、中成药、草药费用。费用行的价格类别（PriceClass）为药品类别代码（drug_Class）时计为药品费用；
        /// CbxFlag 为 1 时药品费用不含草药。InOutFlag 为 true 时取住院费用（pat_cost_detail.BillDate），否则取门诊处方（obill_recipe_master.visitDate）。
        /// DeptID、DoctorID 为空或 -1 时不限。
        /// </summary>
        public static DataTable DrugAsTotalByDoctor(bool InOutFlag, string StartDate, string EndDate, string DeptID, string DoctorID, string CbxFlag, string hospitalID)
        {
            // a is the table holding hospital, OrderDept and OrderDoctor: the cost row itself for
            // inpatients, and the recipe master for outpatients.
            string a = InOutFlag ? "x" : "rm", date = InOutFlag ? "x.BillDate" : "rm.visitDate";
            string tables = InOutFlag ? "pat_cost_detail x"
                : "obill_recipe_master rm inner join obill_recipe_detail x on x.hospitalID=rm.hospitalID and x.VisitNo=rm.VisitNo and x.RecipeNo=rm.RecipeNo and x.oBillID=rm.oBillID";
            string where = " where " + a + ".hospitalID=@HospitalID";
            List<object> parms = new List<object> { "@HospitalID", hospitalID };
            // Here EndDate is inclusive (<=), unlike the end date in Get_DrugDosge.
            foreach (string[] c in new[] { new[] { StartDate, date + ">=@Start", "@Start" }, new[] { EndDate, date + "<=@Stop", "@Stop" },
                new[] { DeptID, a + ".OrderDept=@Dept", "@Dept" }, new[] { DoctorID, a + ".OrderDoctor=@Doctor", "@Doctor" } })
            {
                // An empty value and "-1" both mean no filter for that condition.
                if (string.IsNullOrEmpty(c[0]) || c[0] == "-1") continue;
                where += " and " + c[1];
                parms.AddRange(new object[] { c[2], c[0] });
            }
            // A fee counts as a drug fee when its PriceClass matches a drug_Class row. With
            // CbxFlag "1", rows of the 草药 class are excluded.
            string drug = "sum(case when c.ClassCode is not null" + (CbxFlag == "1" ? " and c.ClassName<>'草药'" : "") + " then x.Fee else 0 end)";
            // The ratio returns 0 when total fees are 0, and multiplies by 100.0 to force decimal
            // division. For example, drug fees of 30 out of 120 give 25.00.
            string sql = "select d.DeptName as \"开单科室\", w.Name as \"开单医生\", " + drug + " as \"药品费用\", sum(x.Fee) as \"全部费用\","
                + " case when sum(x.Fee)=0 then 0 else round(100.0*" + drug + "/sum(x.Fee), 2) end as \"比例(%)\","
                + " sum(case when c.ClassName='西药' then x.Fee else 0 end) as \"西药\", sum(case when c.ClassName='中成药' then x.Fee else 0 end) as \"中成药\","
                + " sum(case when c.ClassName='草药' then x.Fee else 0 end) as \"草药\""
                + " from " + tables + " left join drug_Class c on c.ClassCode=x.PriceClass" + DeptJoin("d", a, "OrderDept") + WorkerJoin("w", a, "OrderDoctor") + where
                + " group by d.DeptName, w.Name order by d.DeptName, w.Name";
            return CBase.myDataTable(sql, parms.ToArray());
        }

        #endregion
    }
}

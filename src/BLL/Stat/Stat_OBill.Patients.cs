/*
 * Serves inpatient lookup lists and two inpatient cost reports. Four of the dictionary getters
 * delegate to Stat_IDoct, and the two that remain read a single sorted column. Each report builds
 * a FROM clause bound to @HospitalID and passes it to Inpatient.SubTotal, together with measures
 * written as "expression |title|" and a default item key. The generated SQL text comes back
 * through the out argument.
 */
using System.Collections;
using System.Data;
using DAL;

namespace BLL.Stat
{
    /// <summary>
    /// 住院病人：住院欠费、住院处方（住院费用 pat_cost_detail，见 Inpatient）；住院字典（同 Stat_IDoct 的）、病历价值与质量。
    /// </summary>
    public static partial class Stat_OBill
    {
        #region 住院字典

        /// <summary>入院途径（AdmissionType）</summary>
        public static DataTable Get_AdmissionType()
        {
            return Stat_IDoct.GetAdmissionType();
        }

        /// <summary>入院病情（IllnessStateName）</summary>
        public static DataTable Get_ADMIllnessState()
        {
            return Stat_IDoct.GetADMIllnessState();
        }

        /// <summary>入院目的（AdmissionAimName）</summary>
        public static DataTable Get_AdmissionAim()
        {
            return Stat_IDoct.GetAdmissionAim();
        }

        /// <summary>出院方式（DischargeTypeName）</summary>
        public static DataTable Get_DischargeType()
        {
            return Stat_IDoct.GetDischargeType();
        }

        /// <summary>病历价值（MRValueName）</summary>
        public static DataTable Get_MRValue()
        {
            return CBase.myDataTable("select MRValueName from G_S_MRValue order by MRValueName");
        }

        /// <summary>病历质量（MRQualityName）</summary>
        public static DataTable Get_MRQuality()
        {
            return CBase.myDataTable("select MRQualityName from G_S_MRQuality order by MRQualityName");
        }

        #endregion
    
        #region 住院欠费与住院处方

        /// <summary>
        /// 住院欠费：费用（pat_cost_detail.Fee 之和）超过预交金（Pat_Admission_Info.PrepayFee）的住院记录，
        /// 按统计项目与分组汇总欠费人次、总费用、预交金、欠费金额，带小计与合计
        /// </summary>
        public static DataTable Get_Pat_Arrearage(string strSTitle, string strCon, string strSItem, string strGroup, out string GetSql)
        {
            // The subquery sums pat_cost_detail.Fee once per hospitalID and VisitID, so each
            // admission joins to a single row. The inner join drops admissions that have no cost
            // rows, and a null PrepayFee counts as 0. Example: costs totalling 1200 against a
            // PrepayFee of 1000 keep the visit with 欠费金额 200, while costs of 900 against 1000
            // exclude it.
            string from = " from Pat_Admission_Info a" + Inpatient.Joins
                + " inner join (select hospitalID, VisitID, sum(Fee) as Fee from pat_cost_detail where hospitalID=@HospitalID group by hospitalID, VisitID) f"
                + " on f.hospitalID=a.hospitalID and f.VisitID=a.VisitID"
                + " where a.hospitalID=@HospitalID and f.Fee>isnull(a.PrepayFee,0) ";
            return Inpatient.SubTotal(strSTitle, strCon, strSItem, strGroup, null, "ADMISSIONDEPT",
                "count(*) |欠费人次|, sum(f.Fee) |总费用|, sum(isnull(a.PrepayFee,0)) |预交金|, sum(f.Fee-isnull(a.PrepayFee,0)) |欠费金额|", from, out GetSql);
        }

        /// <summary>
        /// Copies every entry of Inpatient.CostItems and adds PRICEITEM, whose columns come from
        /// the price row pl and the cost row c. Hashtable.Add throws during type initialization if
        /// CostItems already holds a PRICEITEM key.
        /// </summary>
        private static readonly Hashtable RecipeColumns = new Hashtable(Inpatient.CostItems)
        {
            { "PRICEITEM", "pl.Name |收费项目|, c.Pricespec |规格|, c.unit |单位|" },
        };

        /// <summary>住院处方：住院费用按统计项目与分组汇总数量、应收费用、实收费用，带小计与合计；收费项目名称取记账时有效的价表</summary>
        public static DataTable Get_Pat_Recipe(string strHospitalID, string strCon, string strSItem, string strGroup, ref string strSqlText)
        {
            // The price row must match class, code, specification and unit, and must be in force
            // on the cost's BillDate: started on or before it, and stopped after it or never
            // stopped. The left join keeps cost rows that find no price, leaving their item name
            // null.
            string from = Inpatient.Cost(" left join price_list pl on pl.class=c.PriceClass and pl.code=c.PriceCode and pl.Specification=c.Pricespec and pl.Unit=c.unit"
                + " and pl.StartDate<=c.BillDate and (pl.StopDate>c.BillDate or pl.StopDate is null)");
            return Inpatient.SubTotal(strHospitalID, strCon, strSItem, strGroup, RecipeColumns, "ORDERDEPT",
                "sum(c.amount) |数量|, sum(c.Cost) |应收费用|, sum(c.Fee) |实收费用|", from, out strSqlText);
        }

        #endregion
    }
}

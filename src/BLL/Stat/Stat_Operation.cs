/*
 * Serves inpatient operation, discharge and record-archiving reports, plus three operation
 * dictionaries. Each report builds a FROM clause bound to @HospitalID and passes it to
 * Inpatient.SubTotal with a column table, a default item key and its measures. The discharge and
 * archiving reports route the page condition through Matching, a subquery over admissions,
 * patients, diagnoses and operations, and pass an empty string as Inpatient.SubTotal's condition
 * instead.
 */
using System.Collections;
using System.Data;
using DAL;

namespace BLL.Stat
{
    /// <summary>
    /// 住院病人手术 Pat_Operation（o，连住院记录，见 Inpatient）；出院病人与病案归档工作量（住院记录，可按诊断、手术筛选）；手术字典。
    /// </summary>
    public static partial class Stat_Operation
    {
        #region 字典

        /// <summary>切口等级（IncisionGrade）</summary>
        public static DataTable GetIncisionGrade()
        {
            return CBase.myDataTable("select IncisionGrade from G_S_IncisionGrade order by IncisionGrade");
        }

        /// <summary>愈合等级（HealingGrade）</summary>
        public static DataTable GetG_S_HealingGrade()
        {
            return CBase.myDataTable("select HealingGrade from G_S_HealingGrade order by HealingGrade");
        }

        /// <summary>麻醉方式（AnaesthesiaMethod）</summary>
        public static DataTable GetG_S_AnaesthesiaMethod()
        {
            return CBase.myDataTable("select AnaesthesiaMethod from G_S_AnaesthesiaMethod order by AnaesthesiaMethod");
        }

        #endregion

        #region 住院病人手术

        private static readonly Hashtable OperationColumns = new Hashtable
        {
            { "OPERATION", "o.OperationName |手术名称|" },
            { "INCISIONGRADE", "o.IncisionGrade |切口等级|" },
            { "HEALINGGRADE", "o.HealingGrade |愈合等级|" },
            { "ANAESTHESIAMETHOD", "o.AnaesthesiaMethod |麻醉方式|" },
            { "OPERATOR", "ow.Name |手术医生|" },
        };

        /// <summary>住院病人手术（页面以此名调用）：按统计项目与分组汇总手术例数、手术人数，带小计与合计</summary>
        public static DataTable Get_IDoct_Transfusion_Master(string hospitalID, string strCon, string strItem, string strGroup, out string strSql)
        {
            // Operations are counted per Pat_Operation row, while patients are counted by distinct
            // VisitID. Example: one visit with two operations adds 2 to 手术例数 and 1 to 手术人数. The
            // surgeon's name comes from a left join, so operations with no matching worker still
            // count.
            string from = Inpatient.Visit("Pat_Operation", "o")
                + " left join G_B_Worker ow on ow.HospitalID=o.hospitalID and ow.WorkerID=o.Operator"
                + " where o.hospitalID=@HospitalID ";
            return Inpatient.SubTotal(hospitalID, strCon, strItem, strGroup, OperationColumns, "OPERATION",
                "count(*) |手术例数|, count(distinct o.VisitID) |手术人数|", from, out strSql);
        }

        #endregion
    
        #region 出院病人与归档工作量

        /// <summary>
        /// 住院记录中满足页面条件的：条件在子查询中施于住院记录 a、病人 p、诊断 Pat_Diagnosis g、手术 Pat_Operation o，
        /// 外层每条住院记录只计一次
        /// </summary>
        private static string Matching(string con)
        {
            // The subquery can return a visit several times when the visit has several diagnoses
            // or operations, but the outer "in" test keeps one row per admission. con must start
            // with " and" because it follows the hospital filter directly.
            return " and a.VisitID in (select a.VisitID from Pat_Admission_Info a"
                + " inner join Pat_Master_Info p on p.hospitalID=a.hospitalID and p.PatientID=a.PatientID"
                + " left join Pat_Diagnosis g on g.hospitalID=a.hospitalID and g.VisitID=a.VisitID"
                + " left join Pat_Operation o on o.hospitalID=a.hospitalID and o.VisitID=a.VisitID"
                + " where a.hospitalID=@HospitalID" + con + ")";
        }

        /// <summary>出院病人：已出院的住院记录按统计项目与分组汇总出院人次、住院天数，带小计与合计</summary>
        public static DataTable Get_OutHosInfo(string strHospitalID, string strCon, string strItem, string strGroup, out string strSql)
        {
            // The discharge filter sits in the outer query while the page conditions run inside
            // Matching, so a filter on diagnosis or operation does not multiply 出院人次 or 住院天数.
            string from = " from Pat_Admission_Info a" + Inpatient.Joins
                + " where a.hospitalID=@HospitalID and a.DischargeDate is not null" + Matching(strCon);
            return Inpatient.SubTotal(strHospitalID, "", strItem, strGroup, null, "DISCHARGEDEPT",
                "count(*) |出院人次|, sum(a.InDays) |住院天数|", from, out strSql);
        }

        private static readonly Hashtable WorkLoadColumns = new Hashtable
        {
            { "CATALOGER", "wc.Name |归档人|" },
        };

        /// <summary>病案归档工作量：已归档的住院记录按统计项目与分组汇总归档份数，带小计与合计</summary>
        public static DataTable Get_WorkLoadInfo(string strHospitalID, string strWhere, string strSItem, string strGroup)
        {
            // An admission counts once CatalogDate is set. The archivist's name comes from a left
            // join on Cataloger, and the SQL text lands in a local variable rather than going back
            // to the caller.
            string from = " from Pat_Admission_Info a" + Inpatient.Joins
                + " left join G_B_Worker wc on wc.HospitalID=a.hospitalID and wc.WorkerID=a.Cataloger"
                + " where a.hospitalID=@HospitalID and a.CatalogDate is not null" + Matching(strWhere);
            string sql;
            return Inpatient.SubTotal(strHospitalID, "", strSItem, strGroup, WorkLoadColumns, "CATALOGER", "count(*) |归档份数|", from, out sql);
        }

        #endregion
    }
}

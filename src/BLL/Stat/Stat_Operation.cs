using System.Collections;
using System.Data;
using DAL;

namespace BLL.Stat
{
    /// <summary>
    /// 住院病人手术 Pat_Operation（o，连住院记录，见 Inpatient）；出院病人与病案归档工作量；手术字典。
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
            string from = Inpatient.Visit("Pat_Operation", "o")
                + " left join G_B_Worker ow on ow.HospitalID=o.hospitalID and ow.WorkerID=o.Operator"
                + " where o.hospitalID=@HospitalID ";
            return Inpatient.SubTotal(hospitalID, strCon, strItem, strGroup, OperationColumns, "OPERATION",
                "count(*) |手术例数|, count(distinct o.VisitID) |手术人数|", from, out strSql);
        }

        #endregion
    }
}

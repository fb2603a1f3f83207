/*
 * Counts inpatient admissions and hospital days for one hospital by passing fixed measures and a
 * plain admission FROM clause to Inpatient.SubTotal.
 */
using System.Data;

namespace BLL.Stat
{
    /// <summary>住院人次：住院记录（见 Inpatient）按统计项目与分组计人次与住院天数</summary>
    public static partial class Stat_Pat_Admission_Info
    {
        /// <summary>住院人次：按统计项目与分组汇总人次、住院天数，带小计与合计</summary>
        public static DataTable Get_Pat_Admission_Info(string strHospitalID, string strCon, string strSItem, string strGroup, ref string strSqlText)
        {
            // No discharge or archive filter applies here, so every admission matching strCon
            // counts, discharged or not.
            return Inpatient.SubTotal(strHospitalID, strCon, strSItem, strGroup, null, "ADMISSIONDEPT",
                "count(*) |人次|, sum(a.InDays) |住院天数|", " from Pat_Admission_Info a" + Inpatient.Joins + " where a.hospitalID=@HospitalID ", out strSqlText);
        }
    }
}

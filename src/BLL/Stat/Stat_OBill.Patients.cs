using System.Data;
using DAL;

namespace BLL.Stat
{
    /// <summary>
    /// 住院病人：住院字典（同 Stat_IDoct 的）、病历价值与质量。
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
    }
}

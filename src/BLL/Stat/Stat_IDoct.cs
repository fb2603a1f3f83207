using System.Collections;
using System.Data;
using DAL;

namespace BLL.Stat
{
    /// <summary>
    /// 住院医生统计：院内会诊 iDoct_Consultation（c）、输血 Pat_Transfusion（t），各连住院记录（见 Inpatient）；住院字典。
    /// </summary>
    public static partial class Stat_IDoct
    {
        #region 字典

        /// <summary>医生（workid, name）：G_B_Worker 中 job 为 ys 的人员</summary>
        public static DataTable Get_Doctor(string strHospitalID)
        {
            return CBase.myDataTable("select WorkerID as workid, Name as name from G_B_Worker where HospitalID=@HospitalID and job='ys' order by WorkerID",
                "@HospitalID", strHospitalID);
        }

        /// <summary>入院途径（AdmissionType）</summary>
        public static DataTable GetAdmissionType()
        {
            return CBase.myDataTable("select AdmissionType from G_S_AdmissionType order by AdmissionType");
        }

        /// <summary>入院病情（IllnessStateName）</summary>
        public static DataTable GetADMIllnessState()
        {
            return CBase.myDataTable("select IllnessStateName from G_S_ADMIllnessState order by IllnessStateName");
        }

        /// <summary>入院目的（AdmissionAimName）</summary>
        public static DataTable GetAdmissionAim()
        {
            return CBase.myDataTable("select AdmissionAimName from G_S_AdmissionAim order by AdmissionAimName");
        }

        /// <summary>出院方式（DischargeTypeName）</summary>
        public static DataTable GetDischargeType()
        {
            return CBase.myDataTable("select DischargeTypeName from G_S_DischargeType order by DischargeTypeName");
        }

        /// <summary>职业（OccupationCode, OccupationName）</summary>
        public static DataTable GetOccupation()
        {
            return CBase.myDataTable("select OccupationCode, OccupationName from G_S_Occupation order by OccupationCode");
        }

        /// <summary>输血种类（BloodType）</summary>
        public static DataTable GetTransfusionType()
        {
            return CBase.myDataTable("select BloodType from G_S_TransfusionType order by BloodType");
        }

        #endregion

        #region 住院会诊

        private static readonly Hashtable ConsultationColumns = new Hashtable
        {
            { "CONSULTATIONDEPT", "cd.DeptName |会诊科室|" },
            { "CONSULTATIONDOCTOR", "cw.Name |会诊医生|" },
            { "APPLYDEPT", "pd.DeptName |申请科室|" },
            { "APPLYDOCTOR", "pw.Name |申请医生|" },
            { "TITLE", "t.TitleName |职称|" },
        };

        /// <summary>住院会诊：按统计项目与分组汇总会诊次数、会诊费用，带小计与合计</summary>
        public static DataTable Get_IDoct_Consultation_Master(string hospitalID, string conSql, string sItemSql, string groupSql, ref string strGetSql)
        {
            string from = Inpatient.Visit("iDoct_Consultation", "c")
                + " left join G_B_Dept cd on cd.HospitalID=c.hospitalID and cd.DeptID=c.ConsultationDept"
                + " left join G_B_Worker cw on cw.HospitalID=c.hospitalID and cw.WorkerID=c.ConsultationDoctor"
                + " left join G_B_Dept pd on pd.HospitalID=c.hospitalID and pd.DeptID=c.ApplyDept"
                + " left join G_B_Worker pw on pw.HospitalID=c.hospitalID and pw.WorkerID=c.ApplyDoctor"
                + " left join G_S_Title t on t.TitleCode=cw.TitleCode"
                + " where c.hospitalID=@HospitalID ";
            return Inpatient.SubTotal(hospitalID, conSql, sItemSql, groupSql, ConsultationColumns, "CONSULTATIONDEPT",
                "count(*) |会诊次数|, sum(c.Fee) |会诊费用|", from, out strGetSql);
        }

        #endregion

        #region 病人输血

        private static readonly Hashtable TransfusionColumns = new Hashtable
        {
            { "TRANSFUSIONTYPE", "t.TransfusionType |输血种类|" },
        };

        /// <summary>病人输血：按统计项目与分组汇总输血次数、输血人数、输血量，带小计与合计</summary>
        public static DataTable Get_IDoct_Transfusion_Master(string HospitalID, string str_StatType, string Str_Item, string Str_Group, ref string strSQL)
        {
            string from = Inpatient.Visit("Pat_Transfusion", "t") + " where t.hospitalID=@HospitalID ";
            return Inpatient.SubTotal(HospitalID, str_StatType, Str_Item, Str_Group, TransfusionColumns, "TRANSFUSIONTYPE",
                "count(*) |输血次数|, count(distinct t.VisitID) |输血人数|, sum(t.Amount) |输血量|", from, out strSQL);
        }

        #endregion
    }
}

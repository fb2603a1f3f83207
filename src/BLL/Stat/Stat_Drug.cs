using System.Data;

namespace BLL.Stat
{
    public static partial class Stat_Drug
    {
        /// <summary>保存的统计名称，同 Stat_OBill.Get_SItemIDFrom_G_S_Stat_User</summary>
        public static DataTable Get_SItemIDFrom_G_S_Stat_User(string strSubSysId, string strStatID, string strHospitalID)
        {
            return Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(strSubSysId, strStatID, strHospitalID);
        }
    }
}

/*
 * Builds one string listing every function name an account holds in one subsystem of one hospital.
 */
using System.Data;
using DAL;

namespace BLL.Admin
{
    /// <summary>用户权限</summary>
    public class UserPower
    {
        /// <summary>
        /// 帐号在子系统中拥有的功能，以逗号前后包起：",科室统计,药品查询,"
        /// </summary>
        public string getSysRights(string strAccountID, string strFlag, string strHospitalID)
        {
            DataTable dt = CBase.myDataTable(
                "select ActionName from G_B_UserPower where AccountID=@AccountID and SubSysID=@SubSysID and HospitalID=@HospitalID",
                "@AccountID", strAccountID, "@SubSysID", strFlag, "@HospitalID", strHospitalID);
            // Starting with a comma means no rows gives ",", and two rows A and B give ",A,B,".
            // Every name then sits between commas, so ",A," matches only the whole name A.
            string rights = ",";
            foreach (DataRow dr in dt.Rows)
            {
                rights += dr["ActionName"] + ",";
            }
            return rights;
        }
    }
}

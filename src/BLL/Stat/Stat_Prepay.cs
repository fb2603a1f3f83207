/*
 * Lists the fee types defined for one hospital, sorted by name, using the hospital ID as a query
 * parameter.
 */
using System.Data;
using DAL;

namespace BLL.Stat
{
    /// <summary>预交金统计</summary>
    public static partial class Stat_Prepay
    {
        /// <summary>医院的费别（FeeType）</summary>
        public static DataTable Get_G_B_Fee_Type(string strHospitalID)
        {
            return CBase.myDataTable("select FeeType from G_B_Fee_Type where HospitalID=@HospitalID order by FeeType", "@HospitalID", strHospitalID);
        }
    }
}

/*
 * Loads two staff-related dictionaries: fee types for one hospital, and job titles. Each query
 * result becomes the only table of a new DataSet.
 */
using System.Data;
using DAL;

namespace BLL.Admin
{
    /// <summary>人员相关字典</summary>
    public static class Person
    {
        /// <summary>费别</summary>
        public static DataSet Get_G_B_Fee_Type(string strHospitalID)
        {
            DataSet ds = new DataSet();
            // The hospital ID is sent as the @HospitalID parameter, so fee types of other
            // hospitals are left out.
            ds.Tables.Add(CBase.myDataTable("select FeeType from G_B_Fee_Type where HospitalID=@HospitalID order by FeeType", "@HospitalID", strHospitalID));
            return ds;
        }

        /// <summary>职称</summary>
        public static DataSet Get_G_S_Title()
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(CBase.myDataTable("select TitleCode, TitleName from G_S_Title order by TitleCode"));
            return ds;
        }
    }
}

/*
 * Looks up the folder that holds a hospital's report templates, falling back to ~/Report.
 */
using DAL;

namespace BLL.Admin
{
    /// <summary>打印模板</summary>
    public static class Print_Model
    {
        /// <summary>医院打印模板（.rdlc）所在的虚拟目录，未设置时为 ~/Report</summary>
        public static string get_ReportPath(string strHospitalID)
        {
            object path = CBase.GetSingle("select ReportPath from G_B_Print_Model where HospitalID=@HospitalID", "@HospitalID", strHospitalID);
            // When the lookup yields null, the default folder is returned. Any other value is
            // returned through ToString.
            return path == null ? "~/Report" : path.ToString();
        }
    }
}

/*
 * Admin-side department lookup that hands its list of SQL conditions unchanged to the shared
 * GetDeptInfo query.
 */
using System.Collections;
using System.Data;

namespace BLL.Admin
{
    /// <summary>科室</summary>
    public static class Dept
    {
        /// <summary>科室（DeptID, DeptName）；条件各项为给定的 SQL 条件</summary>
        public static DataTable GetDeptInfo(ArrayList strWhere)
        {
            return global::BLL.BLL.GetDeptInfo(strWhere);
        }
    }
}

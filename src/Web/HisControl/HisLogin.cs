/*
 * Forwards the page login checks to the global HisControl.HisLogin and adds session-based hospital
 * checks for Ajax methods.
 */
using System.Web;

namespace Web.HisControl
{
    /// <summary>
    /// 登录检查。命名空间 Web.Stat 中的页面写 HisControl.HisLogin 时绑定到此类，由它转交 HisControl.HisLogin。
    /// </summary>
    public static class HisLogin
    {
        public static void ChkSession(string strRight)
        {
            global::HisControl.HisLogin.ChkSession(strRight);
        }

        public static void ChkSession()
        {
            global::HisControl.HisLogin.ChkSession();
        }

        public static void SetHeaderNoCache()
        {
            global::HisControl.HisLogin.SetHeaderNoCache();
        }

        /// <summary>
        /// 会话中登录的医院编号，未登录时为 null：Ajax 方法不经过页面的 ChkSession。
        /// </summary>
        public static string SessionHospitalID()
        {
            HttpContext ctx = HttpContext.Current;
            // Returns null when there is no HTTP context, no session state (for example, a handler
            // without session access) or no HospitalID key. Otherwise the stored value is returned
            // through ToString.
            return ctx == null || ctx.Session == null || ctx.Session["HospitalID"] == null ? null : ctx.Session["HospitalID"].ToString();
        }

        /// <summary>
        /// 会话中登录的医院是否为 strHospitalID，以此拒绝未登录或别院的 Ajax 调用。
        /// </summary>
        public static bool IsSessionHospital(string strHospitalID)
        {
            string sessionHospitalID = SessionHospitalID();
            // The comparison is exact and case-sensitive. A null strHospitalID never matches,
            // because the session value must be non-null first.
            return sessionHospitalID != null && sessionHospitalID == strHospitalID;
        }
    }
}

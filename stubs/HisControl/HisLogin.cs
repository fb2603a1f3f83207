// Stand-in for the hospital information system's sign-in (HisControl.HisLogin), which is not rebuilt here:
// ChkSession signs the stand-in user named in Web.config's appSettings (HisLogin.*) into an empty session.
using System.Configuration;
using System.Web;

namespace HisControl
{
    public static class HisLogin
    {
        private static readonly string[] keys = { "HospitalID", "HospitalName", "AccountID", "WorkerID", "WorkerName", "DeptID", "DeptName" };

        public static void ChkSession(string strRight)
        {
            ChkSession();
        }

        public static void ChkSession()
        {
            var session = HttpContext.Current.Session;
            if (session["HospitalID"] != null) return;
            foreach (string key in keys)
            {
                session[key] = ConfigurationManager.AppSettings["HisLogin." + key] ?? "";
            }
        }

        public static void SetHeaderNoCache()
        {
            var response = HttpContext.Current.Response;
            response.Cache.SetCacheability(HttpCacheability.NoCache);
            response.Cache.SetNoStore();
            response.Expires = 0;
        }
    }
}

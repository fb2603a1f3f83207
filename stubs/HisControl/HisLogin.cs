// Stand-in for the hospital information system's sign-in (HisControl.HisLogin), which is not rebuilt here:
// ChkSession signs the stand-in user named in Web.config's appSettings (HisLogin.*) into an empty session,
// of the hospital that the request header named by HISLOGIN_HOSPITAL_HEADER gives, where that is set (the tests only).
using System;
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
            string header = Environment.GetEnvironmentVariable("HISLOGIN_HOSPITAL_HEADER");
            string hospital = string.IsNullOrEmpty(header) ? null : HttpContext.Current.Request.Headers[header];
            foreach (string key in keys)
            {
                session[key] = key == "HospitalID" && !string.IsNullOrEmpty(hospital) ? hospital : ConfigurationManager.AppSettings["HisLogin." + key] ?? "";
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

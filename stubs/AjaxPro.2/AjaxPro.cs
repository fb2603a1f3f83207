// Stand-in for AjaxPro (AjaxPro.2.dll): calls of a page's [AjaxMethod] methods from the browser.
// Utility.RegisterTypeForAjax writes a client proxy into the page: Namespace.Class.Method(args..., callback)
// posts the arguments as JSON to ajaxpro/<type>,<assembly>.ashx and returns, or hands the callback,
// { value, error }. AjaxHandlerFactory (registered for ajaxpro/*.ashx in Web.config) creates the class,
// calls the method and answers JSON; a DataTable is answered as the list of its rows.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.SessionState;
using System.Web.UI;

namespace AjaxPro
{
    public enum HttpSessionStateRequirement
    {
        ReadWrite,
        Read,
        None
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class AjaxMethodAttribute : Attribute
    {
        public AjaxMethodAttribute()
        {
        }

        /// <summary>
        /// requireSessionState is ignored: AjaxHandler always requests read-write session state.
        /// AjaxPro instead uses this value to give the method read-only session or no session.
        /// </summary>
        public AjaxMethodAttribute(HttpSessionStateRequirement requireSessionState)
        {
        }
    }

    public static class Utility
    {
        private const string Core = @"var AjaxPro = window.AjaxPro || {
  invoke: function (url, method, args, callback) {
    var x = new XMLHttpRequest(), async = typeof callback == 'function';
    x.open('POST', url, async);
    x.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
    x.setRequestHeader('X-AjaxPro-Method', method);
    function result() {
      try { return JSON.parse(x.responseText); } catch (e) { return { value: null, error: { Message: x.responseText } }; }
    }
    if (async) x.onreadystatechange = function () { if (x.readyState == 4) callback(result()); };
    x.send(JSON.stringify(args));
    return async ? null : result();
  }
};
";

        public static void RegisterTypeForAjax(Type type)
        {
            Page page = HttpContext.Current.Handler as Page;
            if (page == null) return;
            page.ClientScript.RegisterClientScriptBlock(typeof(Utility), "AjaxPro", Core, true);
            page.ClientScript.RegisterClientScriptBlock(typeof(Utility), type.FullName, Proxy(type), true);
        }

        private static string Proxy(Type type)
        {
            string url = VirtualPathUtility.ToAbsolute("~/ajaxpro/" + type.FullName + "," + type.Assembly.GetName().Name + ".ashx");
            var sb = new StringBuilder("(function () { var ns = window;");
            foreach (string part in type.Namespace.Split('.'))
            {
                sb.AppendFormat(" ns = ns['{0}'] = ns['{0}'] || {{}};", part);
            }
            sb.AppendFormat(" ns['{0}'] = {{", type.Name);
            bool first = true;
            foreach (MethodInfo m in AjaxMethods(type))
            {
                string[] names = m.GetParameters().Select(p => p.Name).ToArray();
                sb.Append(first ? "" : ",").AppendFormat("\n  {0}: function ({1}) {{ return AjaxPro.invoke('{2}', '{0}', {{{3}}}, callback); }}",
                    m.Name, string.Join(", ", names.Concat(new[] { "callback" })), url,
                    string.Join(", ", names.Select(n => n + ": " + n)));
                first = false;
            }
            sb.Append("\n}; })();");
            return sb.ToString();
        }

        internal static IEnumerable<MethodInfo> AjaxMethods(Type type)
        {
            return type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .Where(m => m.IsDefined(typeof(AjaxMethodAttribute), true));
        }
    }

    public class AjaxHandlerFactory : IHttpHandlerFactory
    {
        public IHttpHandler GetHandler(HttpContext context, string requestType, string url, string pathTranslated)
        {
            return new AjaxHandler();
        }

        public void ReleaseHandler(IHttpHandler handler)
        {
        }
    }

    internal class AjaxHandler : IHttpHandler, IRequiresSessionState
    {
        public bool IsReusable { get { return false; } }

        public void ProcessRequest(HttpContext context)
        {
            var json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
            context.Response.ContentType = "application/json";
            object value = null;
            object error = null;
            try
            {
                string typeName = Path.GetFileNameWithoutExtension(context.Request.Path);
                Type type = Type.GetType(typeName, true);
                string name = context.Request.Headers["X-AjaxPro-Method"];
                MethodInfo method = Utility.AjaxMethods(type).First(m => m.Name == name);
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                var args = (json.DeserializeObject(body) as Dictionary<string, object>) ?? new Dictionary<string, object>();
                object[] values = method.GetParameters().Select(p => Argument(args, p)).ToArray();
                object target = method.IsStatic ? null : Activator.CreateInstance(type);
                value = Result(method.Invoke(target, values));
            }
            catch (Exception ex)
            {
                Exception inner = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                error = new Dictionary<string, object> { { "Message", inner.Message }, { "Type", inner.GetType().FullName } };
            }
            context.Response.Write(json.Serialize(new Dictionary<string, object> { { "value", value }, { "error", error } }));
        }

        private static object Argument(Dictionary<string, object> args, ParameterInfo p)
        {
            object v;
            if (!args.TryGetValue(p.Name, out v) || v == null) return p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null;
            return p.ParameterType == typeof(object) ? v : Convert.ChangeType(v, p.ParameterType);
        }

        private static object Result(object o)
        {
            DataTable dt = o as DataTable;
            if (dt != null)
            {
                return dt.Rows.Cast<DataRow>().Select(r => dt.Columns.Cast<DataColumn>()
                    .ToDictionary(c => c.ColumnName, c => r[c] == DBNull.Value ? null : r[c])).ToList();
            }
            DataSet ds = o as DataSet;
            if (ds != null) return ds.Tables.Cast<DataTable>().Select(Result).ToList();
            return o;
        }
    }
}

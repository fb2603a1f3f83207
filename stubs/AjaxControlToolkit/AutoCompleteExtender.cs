// Stand-in for the program's customised AjaxControlToolkit build: AutoCompleteExtender looks up what the
// user types in the TargetControlID text box by running its ZK_sqlstr (SQL in which the text " + TextValue + "
// stands for the typed text) on the program's database (connection string HIS) through AutoComplete.axd,
// shows the rows' second column as choices and puts the chosen row's first column into HiddenFieldID.
// ListSearchExtender is a plain stand-in: browsers already search a list by typing.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.SessionState;
using System.Web.UI;

namespace AjaxControlToolkit
{
    [ParseChildren(true, "ZK_sqlstr")]
    public class AutoCompleteExtender : Control
    {
        private const string Marker = "\" + TextValue + \"";
        private const string Script = @"var ACT = window.ACT || {
  attach: function (box, hidden, url) {
    box = document.getElementById(box); hidden = document.getElementById(hidden);
    if (!box) return;
    var list = document.createElement('select');
    list.size = 8; list.style.position = 'absolute'; list.style.display = 'none'; list.className = 'ACT_list';
    box.parentNode.insertBefore(list, box.nextSibling);
    function pick() {
      var o = list.options[list.selectedIndex];
      if (!o) return;
      box.value = o.text; if (hidden) hidden.value = o.value; list.style.display = 'none';
    }
    list.onclick = pick;
    list.onkeydown = function (e) { if (e.keyCode == 13) { pick(); return false; } };
    box.setAttribute('autocomplete', 'off');
    box.oninput = function () {
      if (hidden) hidden.value = '';
      var x = new XMLHttpRequest();
      x.open('GET', url + '&q=' + encodeURIComponent(box.value), true);
      x.onreadystatechange = function () {
        if (x.readyState != 4 || x.status != 200) return;
        var rows = JSON.parse(x.responseText);
        list.options.length = 0;
        for (var i = 0; i < rows.length; i++) list.options.add(new Option(rows[i][1], rows[i][0]));
        list.style.display = rows.length ? '' : 'none';
      };
      x.send();
    };
  }
};
";

        public string TargetControlID { get; set; }
        public string HiddenFieldID { get; set; }
        /// <summary>The lookup SQL; in markup it may also be written as the element's content.</summary>
        [PersistenceMode(PersistenceMode.InnerDefaultProperty)]
        public string ZK_sqlstr { get; set; }

        internal static string Key(string page, string id)
        {
            return "AutoComplete:" + page + ":" + id;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.Session[Key(Page.AppRelativeVirtualPath, UniqueID)] = ZK_sqlstr;
            Page.ClientScript.RegisterClientScriptBlock(typeof(AutoCompleteExtender), "ACT", Script, true);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            Control box = NamingContainer.FindControl(TargetControlID);
            Control hidden = string.IsNullOrEmpty(HiddenFieldID) ? null : NamingContainer.FindControl(HiddenFieldID);
            string url = VirtualPathUtility.ToAbsolute("~/AutoComplete.axd") + "?page=" + HttpUtility.UrlEncode(Page.AppRelativeVirtualPath)
                + "&id=" + HttpUtility.UrlEncode(UniqueID);
            writer.Write("<script type=\"text/javascript\">ACT.attach('{0}', '{1}', '{2}');</script>",
                box == null ? "" : box.ClientID, hidden == null ? "" : hidden.ClientID, url);
        }

        /// <summary>Runs the lookup SQL with the typed text; rows of (first column, second column).</summary>
        internal static List<object[]> Lookup(string sql, string text)
        {
            var rows = new List<object[]>();
            if (string.IsNullOrEmpty(sql)) return rows;
            var cs = ConfigurationManager.ConnectionStrings["HIS"];
            using (DbConnection conn = DbProviderFactories.GetFactory(cs.ProviderName).CreateConnection())
            {
                conn.ConnectionString = cs.ConnectionString;
                conn.Open();
                using (DbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql.Replace(Marker, (text ?? "").Replace("'", "''"));
                    using (DbDataReader r = cmd.ExecuteReader())
                    {
                        while (r.Read() && rows.Count < 20)
                        {
                            rows.Add(new[] { r.GetValue(0), r.FieldCount > 1 ? r.GetValue(1) : r.GetValue(0) });
                        }
                    }
                }
            }
            return rows;
        }
    }

    public class AutoCompleteHandler : IHttpHandler, IReadOnlySessionState
    {
        public bool IsReusable { get { return true; } }

        public void ProcessRequest(HttpContext context)
        {
            string sql = context.Session[AutoCompleteExtender.Key(context.Request["page"], context.Request["id"])] as string;
            context.Response.ContentType = "application/json";
            context.Response.Write(new JavaScriptSerializer().Serialize(AutoCompleteExtender.Lookup(sql, context.Request["q"])));
        }
    }

    public class ListSearchExtender : Control
    {
        public string TargetControlID { get; set; }
        public string PromptText { get; set; }

        /// <summary>
        /// Renders nothing, so TargetControlID and PromptText have no effect. AjaxControlToolkit's
        /// ListSearchExtender instead attaches script that searches the target list as keys are
        /// typed and shows PromptText.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
        }
    }
}

/*
 * Click rebuilds from rendered HTML the form fields a browser would post back, sets __EVENTTARGET,
 * lets the extra pairs override fields, and posts to the form's action. Report cuts a print view's
 * ReportData table out of the page and relabels it so Site.Grid can read it by id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace Web.Tests
{
    /// <summary>Clicks a server control of a page already shown, as the browser's __doPostBack does.</summary>
    public static class PostBack
    {
        /// <summary>Posts the page's form back with target as __EVENTTARGET; extra name/value pairs replace the form's fields of those names.</summary>
        public static string Click(Site.Browser b, string html, string target, params string[] extra)
        {
            var fields = new List<string>();
            foreach (Match m in Regex.Matches(html, "<input([^>]*)>"))
            {
                string a = m.Groups[1].Value, name = Attr(a, "name"), type = Attr(a, "type") ?? "text";
                // Overridden fields are skipped so they aren't sent twice. The event fields are
                // skipped and re-added with the target, and buttons are left out because none was
                // clicked. An input without a type counts as text.
                if (name == null || Enumerable.Range(0, extra.Length / 2).Any(i => extra[2 * i] == name) || name == "__EVENTTARGET" || name == "__EVENTARGUMENT" || type == "submit" || type == "button") continue;
                // An unchecked radio or checkbox is not posted. The check is a substring test on
                // the whole attribute text.
                if ((type == "radio" || type == "checkbox") && !a.Contains("checked")) continue;
                fields.Add(name);
                fields.Add(Attr(a, "value") ?? "");
            }
            foreach (Match m in Regex.Matches(html, "<select[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                // A selected option wins. Without one, the first option is posted, as a browser
                // does. The pattern expects selected to come before value.
                var option = Regex.Match(m.Groups[2].Value, "<option[^>]*selected=\"selected\"[^>]*value=\"([^\"]*)\"");
                if (!option.Success) option = Regex.Match(m.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"");
                if (option.Success) { fields.Add(m.Groups[1].Value); fields.Add(WebUtility.HtmlDecode(option.Groups[1].Value)); }
            }
            fields.AddRange(new[] { "__EVENTTARGET", target, "__EVENTARGUMENT", "" });
            fields.AddRange(extra);
            string action = WebUtility.HtmlDecode(Regex.Match(html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
            // An action starting with "/" is taken from the site root. Otherwise the leading dots
            // and slashes are trimmed and the rest is put under Stat/, so "./Show.aspx?x=1"
            // becomes "Stat/Show.aspx?x=1".
            return b.Post(action.StartsWith("/") ? action.Substring(1) : "Stat/" + action.TrimStart('.', '/'), fields.ToArray());
        }

        /// <summary>Rows (the first one the header) of the print view's data source of the given name.</summary>
        public static string[] Report(string html, string name)
        {
            var table = Regex.Match(html, "<table class=\"ReportData\" data-name=\"" + name + "\">.*?</table>", RegexOptions.Singleline);
            return Site.Grid(table.Value.Replace("<table class=\"ReportData\"", "<table id=\"report\""), "report").Select(r => string.Join("|", r)).ToArray();
        }

        private static string Attr(string a, string name)
        {
            // The lookbehind stops "name" from matching inside "data-name". A missing attribute
            // gives null, which is not the same as an empty value.
            var m = Regex.Match(a, "(?<![\\w-])" + name + "=\"([^\"]*)\"");
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
        }
    }
}

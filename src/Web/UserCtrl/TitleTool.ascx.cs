/*
 * Renders a title bar from the titles added to the control, in the order they were added. The
 * titles are kept in ViewState, so they persist across postbacks without being added again. Add
 * ignores an exact repeat of a title and URL pair. Render separates the titles with >,
 * HTML-encodes the text and resolves each URL relative to the control.
 */
using System.Collections;
using System.Web;
using System.Web.UI;

namespace Web.UserCtrl
{
    /// <summary>
    /// 页面标题栏：依次加入的标题，给出地址的标题是链接。
    /// </summary>
    public partial class TitleTool : System.Web.UI.UserControl
    {
        private ArrayList Titles
        {
            get
            {
                if (ViewState["Titles"] == null)
                {
                    // The list is created on first access and stored back, so later Adds change
                    // the list that ViewState keeps.
                    ViewState["Titles"] = new ArrayList();
                }
                return (ArrayList)ViewState["Titles"];
            }
        }

        public void Add(string title)
        {
            Add(title, "");
        }

        public void Add(string title, string url)
        {
            // A null url is stored as "", so Render shows the title as plain text. The same title
            // with a different URL is kept as a separate entry.
            string[] item = { title, url ?? "" };
            foreach (string[] t in Titles)
            {
                if (t[0] == item[0] && t[1] == item[1])
                {
                    return;
                }
            }
            Titles.Add(item);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div class=\"TitleTool\">");
            for (int i = 0; i < Titles.Count; i++)
            {
                string[] t = (string[])Titles[i];
                if (i > 0)
                {
                    writer.Write(" &gt; ");
                }
                if (t[1] != "")
                {
                    // ResolveUrl turns ~/ paths into paths under the application root before
                    // encoding.
                    writer.Write("<a href=\"" + HttpUtility.HtmlAttributeEncode(ResolveUrl(t[1])) + "\">" + HttpUtility.HtmlEncode(t[0]) + "</a>");
                }
                else
                {
                    writer.Write("<span>" + HttpUtility.HtmlEncode(t[0]) + "</span>");
                }
            }
            writer.Write("</div>");
        }
    }
}

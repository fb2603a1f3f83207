// Stand-in for the IE WebControls TreeView and TreeNode, a tree renderer not rebuilt here: it shows the nodes
// as nested lists, a node with children as a <details> that is open down to ExpandLevel, and a node with
// CheckBox set as a check box whose value is its NodeData. The tree's attribute onexpand runs when a node opens.
// Nodes are not kept across postbacks.
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.Web.UI.WebControls
{
    public class TreeNodeCollection : List<TreeNode>
    {
    }

    public class TreeNode
    {
        private readonly TreeNodeCollection nodes = new TreeNodeCollection();
        public string Text { get; set; }
        public string NodeData { get; set; }
        public bool CheckBox { get; set; }
        public TreeNodeCollection Nodes { get { return nodes; } }
    }

    public class TreeView : WebControl
    {
        private readonly TreeNodeCollection nodes = new TreeNodeCollection();
        public TreeNodeCollection Nodes { get { return nodes; } }
        public int ExpandLevel { get; set; }

        protected override HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Div; } }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            Render(writer, nodes, 0);
        }

        private void Render(HtmlTextWriter writer, TreeNodeCollection list, int level)
        {
            writer.Write("<ul>");
            foreach (TreeNode node in list)
            {
                string label = node.CheckBox
                    ? "<label><input type=\"checkbox\" name=\"" + UniqueID + "\" value=\"" + HttpUtility.HtmlAttributeEncode(node.NodeData) + "\" />" + HttpUtility.HtmlEncode(node.Text) + "</label>"
                    : HttpUtility.HtmlEncode(node.Text);
                writer.Write("<li>");
                if (node.Nodes.Count == 0) writer.Write(label);
                else
                {
                    string onexpand = Attributes["onexpand"];
                    writer.Write("<details{0}{1}><summary>{2}</summary>", level < ExpandLevel ? " open" : "",
                        onexpand == null ? "" : " ontoggle=\"if(this.open){" + HttpUtility.HtmlAttributeEncode(onexpand) + "}\"", label);
                    Render(writer, node.Nodes, level + 1);
                    writer.Write("</details>");
                }
                writer.Write("</li>");
            }
            writer.Write("</ul>");
        }
    }
}

/*
 * User control that lists live channels and VOD items as two checkbox trees grouped by catalog
 * name. On first load two queries join content with its catalog mappings and catalogs, keeping
 * only rows whose delete_flag is 0. FillTreeView turns each result into root, catalog and program
 * nodes, and each program node carries the nodedata string in NodeData.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using GM.Services;
using GM.Orm.Db;
using GM.Orm.Db.DB;
using Microsoft.Web.UI.WebControls;
using TreeView = Microsoft.Web.UI.WebControls.TreeView;
using TreeNode = Microsoft.Web.UI.WebControls.TreeNode;

namespace Stat
{
	/// <summary>
	/// ProgramPicker 的摘要说明。
	/// </summary>
	public class ProgramPicker : System.Web.UI.UserControl
	{
		protected TreeView _tvLive;
		protected TreeView _tvVOD;
			
		protected void Page_Load(object sender, EventArgs e)
        {
            // The script argument is the rendered client id of each tree, so renaming the controls
            // or changing their naming container breaks expansion.
            this._tvLive.Attributes.Add("onexpand", "tv_expand(ctl00__tvLive)");
            this._tvVOD.Attributes.Add("onexpand", "tv_expand(ctl00__tvVOD)");


            if (!IsPostBack)
            {
                // nodedata joins the quoted opid, the channel id and content type 1 into one
                // string, and the VOD query builds the same shape with type 3. A program mapped to
                // several catalogs yields one row per catalog.
                string sqlCastChannel =
                                        @"
											select 
												'''' || c.opid||''',' || c.id ||'cast_channel_id,1' nodedata,c.name,t.name typename
											from 
												live_channel c,catalog_content_mapping m,catalog t
                                            where 
                                                c.opid = m.opid and c.id = m.content_id 
                                                and m.opid = t.opid and m.catalog_id = t.id
                                                and c.delete_flag = 0 and m.delete_flag = 0 and t.delete_flag = 0      ";
                string sqlVOD =         
                                        @"
											select 
												'''' || v.opid||''','||v.id ||'vod_id,3' nodedata,v.name,c.name typename 
											from
												vod v,catalog c,catalog_content_mapping m
											where 
												v.opid = m.opid and v.id = m.content_id 
												and m.catalog_id = c.ID and m.opid = c.opid
												and v.delete_flag = 0 and m.delete_flag = 0 and c.delete_flag = 0";


                FillTreeView(sqlCastChannel, this._tvLive, "直播频道");
                FillTreeView(sqlVOD, this._tvVOD, "点播内容");
            }
		}

        private void FillTreeView(string sql,TreeView treeView,string rootText)
        {
            // Cleared first so that a repeated call does not duplicate nodes.
            treeView.Nodes.Clear();

            TreeNode rootNode = new TreeNode();
            rootNode.Text = rootText;

            System.Data.DataSet ds = DBManager.GetDs(this, sql);

            if (ds != null)
            {
                //查找类别
                Hashtable htCatalog = new Hashtable();

                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    // Catalog nodes are keyed by name, so distinct catalogs with the same name
                    // share one node.
                    TreeNode catalogNode = (TreeNode)htCatalog[dr["typename"]];
                    if (catalogNode == null)
                    {
                        catalogNode = new TreeNode();
                        catalogNode.Text = dr["typename"].ToString();

                        htCatalog[dr["typename"]] = catalogNode;
                    }

                    TreeNode programNode = new TreeNode();
                    programNode.Text = dr["name"].ToString();
                    programNode.NodeData = dr["nodedata"].ToString();
                    programNode.CheckBox = true;

                    catalogNode.Nodes.Add(programNode);
                }

                // Hashtable enumeration order is unspecified, so catalogs are not added in query
                // order or name order.
                foreach (TreeNode catalogNode in htCatalog.Values)
                {
                    rootNode.Nodes.Add(catalogNode);
                }
            }

            // The root is added even when the query returns null, which gives a tree with just the
            // root.
            treeView.Nodes.Add(rootNode);

            treeView.ExpandLevel = 1;
        }
		
			
		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion
    
	}
}

/*
 * Page for the download curve that hosts the TimePicker control in the _ddlDate placeholder. It
 * loads no data and sets none of its image, button or label fields.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Stat
{
	/// <summary>
	/// DownloadCurve 的摘要说明。
	/// </summary>
	public class st_DownloadCurve : System.Web.UI.Page
	{
		protected HtmlForm Form1;
		protected PlaceHolder _ddlDate;
		protected System.Web.UI.WebControls.Image _image;
		protected HtmlInputButton _btnQuery;
		protected Label Label1;
	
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

		protected void Page_Load(object sender, EventArgs e)
		{
            // Added on every request, postbacks included, so the picker stays in the control tree.
            this._ddlDate.Controls.Add(this.LoadControl("TimePicker.ascx"));
        
		}
	}
}

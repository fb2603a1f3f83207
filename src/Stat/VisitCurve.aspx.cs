/*
 * Page for the visit curve that places ProgramPicker and TimePicker into their placeholders on
 * every load. Page_Load is subscribed to Load in InitializeComponent, which OnInit runs before
 * base.OnInit.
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
	/// VisitCurve 的摘要说明。
	/// </summary>
	public class st_VisitCurve : System.Web.UI.Page
	{
		protected HtmlInputButton _btnQuery;
		protected System.Web.UI.WebControls.Image _image;
		protected Label Label1;
		protected PlaceHolder _placeHolderProgramPicker;
		protected PlaceHolder _PlaceHolderTimePicker;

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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Added on postbacks too, so both controls stay in the control tree.
			this._placeHolderProgramPicker.Controls.Add( this.LoadControl( "ProgramPicker.ascx"));
            this._PlaceHolderTimePicker.Controls.Add(this.LoadControl("TimePicker.ascx"));

		}
	}
}

// Stand-in for the ReportViewer web control (Microsoft.Reporting.WebForms), a report renderer that is not
// rebuilt here: LocalReport keeps the report's path and data sources; the control shows the report's name
// and each data source as a table under its name.
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.Reporting.WebForms
{
    public class ReportDataSource
    {
        public ReportDataSource(string name, DataTable value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public DataTable Value { get; set; }
    }

    public class ReportDataSourceCollection : List<ReportDataSource>
    {
    }

    public class LocalReport
    {
        private readonly ReportDataSourceCollection dataSources = new ReportDataSourceCollection();
        public string ReportPath { get; set; }
        public ReportDataSourceCollection DataSources { get { return dataSources; } }
        /// <summary>
        /// Refresh does nothing here, while LocalReport.Refresh processes the report again.
        /// </summary>
        public void Refresh() { }
    }

    public class ReportViewer : WebControl
    {
        private readonly LocalReport localReport = new LocalReport();
        public LocalReport LocalReport { get { return localReport; } }

        /// <summary>
        /// The report file at ReportPath is never read. The control writes only the report's name
        /// and each data source's rows as plain tables, where ReportViewer lays the data out by the
        /// report definition.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div id=\"{0}\" class=\"ReportViewer\"><h4>{1}</h4>", ClientID,
                HttpUtility.HtmlEncode(Path.GetFileNameWithoutExtension(LocalReport.ReportPath ?? "")));
            foreach (ReportDataSource ds in LocalReport.DataSources)
            {
                writer.Write("<table class=\"ReportData\" data-name=\"{0}\"><caption>{0}</caption><tr>", HttpUtility.HtmlAttributeEncode(ds.Name));
                foreach (DataColumn c in ds.Value.Columns) writer.Write("<th>{0}</th>", HttpUtility.HtmlEncode(c.ColumnName));
                writer.Write("</tr>");
                foreach (DataRow r in ds.Value.Rows)
                {
                    writer.Write("<tr>");
                    foreach (object v in r.ItemArray) writer.Write("<td>{0}</td>", HttpUtility.HtmlEncode(v.ToString()));
                    writer.Write("</tr>");
                }
                writer.Write("</table>");
            }
            writer.Write("</div>");
        }
    }
}

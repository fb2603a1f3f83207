// Stand-in for the Office Web Components spreadsheet (OWC11): the cells set through ActiveCell.Cells[row, col]
// are kept, and Export writes them as an XML spreadsheet (SpreadsheetML) file at the given path.
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Text;

namespace Microsoft.Office.Interop.Owc11
{
    /// <summary>
    /// Format and Action are never read, unlike OWC11. Export always writes SpreadsheetML and never
    /// opens Excel, even where HTML or ssExportActionOpenInExcel is asked for.
    /// </summary>
    public enum SheetExportActionEnum { ssExportActionNone, ssExportActionOpenInExcel }
    public enum SheetExportFormat { ssExportHTML, ssExportXMLSpreadsheet }

    public class Range
    {
        internal readonly SortedDictionary<int, SortedDictionary<int, object>> Values = new SortedDictionary<int, SortedDictionary<int, object>>();

        public Range Cells { get { return this; } }

        public object this[int row, int column]
        {
            get
            {
                SortedDictionary<int, object> r;
                object v;
                return Values.TryGetValue(row, out r) && r.TryGetValue(column, out v) ? v : null;
            }
            set
            {
                if (!Values.ContainsKey(row)) Values[row] = new SortedDictionary<int, object>();
                Values[row][column] = value;
            }
        }
    }

    public interface Spreadsheet
    {
        Range ActiveCell { get; }
        void Export(string Filename, SheetExportActionEnum Action, SheetExportFormat Format);
    }

    public class SpreadsheetClass : Spreadsheet
    {
        private readonly Range cells = new Range();
        public Range ActiveCell { get { return cells; } }

        public void Export(string Filename, SheetExportActionEnum Action, SheetExportFormat Format)
        {
            var sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<?mso-application progid=\"Excel.Sheet\"?>\n"
                + "<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\">\n"
                + "<Worksheet ss:Name=\"Sheet1\"><Table>\n");
            foreach (var row in cells.Values)
            {
                sb.AppendFormat("<Row ss:Index=\"{0}\">", row.Key);
                foreach (var cell in row.Value)
                {
                    // Every cell is written with type String, so a number set in a cell reaches
                    // the file as text rather than as a number, as OWC11 would keep it.
                    sb.AppendFormat("<Cell ss:Index=\"{0}\"><Data ss:Type=\"String\">{1}</Data></Cell>", cell.Key, SecurityElement.Escape(System.Convert.ToString(cell.Value)));
                }
                sb.Append("</Row>\n");
            }
            sb.Append("</Table></Worksheet>\n</Workbook>\n");
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(Filename)));
            File.WriteAllText(Filename, sb.ToString(), Encoding.UTF8);
        }
    }
}

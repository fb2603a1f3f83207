// Stand-in for the dotnetCHARTING chart control, a chart renderer that is not rebuilt here: it keeps the
// chart's settings and the series the page gives it, and shows them as a table of values (one column a series).
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace dotnetCHARTING
{
    public enum ChartType { Combo, ComboHorizontal, Pies }
    public enum SeriesType { Bar, Line }
    public enum ShadingEffectMode { None, One, Two }

    public class Axis
    {
        public int StaticColumnWidth { get; set; }
        public string Label { get; set; }
    }

    public class Element
    {
        public string Name { get; set; }
        public double YValue { get; set; }
    }

    public class ElementCollection : List<Element>
    {
    }

    public class Series
    {
        private readonly ElementCollection elements = new ElementCollection();
        public string Name { get; set; }
        public SeriesType Type { get; set; }
        public ElementCollection Elements { get { return elements; } }
    }

    public class SeriesCollection : List<Series>
    {
        public void Add(SeriesCollection series) { AddRange(series); }
    }

    public class Chart : WebControl
    {
        private readonly Axis xAxis = new Axis(), yAxis = new Axis();
        private readonly Series defaultSeries = new Series();
        private readonly SeriesCollection seriesCollection = new SeriesCollection();

        public ChartType Type { get; set; }
        public ShadingEffectMode ShadingEffectMode { get; set; }
        public string Title { get; set; }
        public string FileName { get; set; }
        public Axis XAxis { get { return xAxis; } }
        public Axis YAxis { get { return yAxis; } }
        public Series DefaultSeries { get { return defaultSeries; } }
        public SeriesCollection SeriesCollection { get { return seriesCollection; } }

        /// <summary>
        /// FileName, ShadingEffectMode, YAxis and StaticColumnWidth are stored but never read in
        /// this stub. The real control uses them when it draws and saves its chart image.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div id=\"{0}\" class=\"Chart\" data-type=\"{1}\" data-series=\"{2}\">", ClientID, Type,
                DefaultSeries.Type == SeriesType.Line ? "Line" : "Bar");
            writer.Write("<h4>{0}</h4><table class=\"Chart_Values\"><tr><th>{1}</th>", HttpUtility.HtmlEncode(Title), HttpUtility.HtmlEncode(XAxis.Label));
            foreach (Series s in SeriesCollection) writer.Write("<th>{0}</th>", HttpUtility.HtmlEncode(s.Name));
            writer.Write("</tr>");
            foreach (string name in SeriesCollection.SelectMany(s => s.Elements).Select(e => e.Name).Distinct())
            {
                writer.Write("<tr><td>{0}</td>", HttpUtility.HtmlEncode(name));
                foreach (Series s in SeriesCollection)
                {
                    Element e = s.Elements.FirstOrDefault(x => x.Name == name);
                    writer.Write("<td>{0}</td>", e == null ? "" : e.YValue.ToString());
                }
                writer.Write("</tr>");
            }
            writer.Write("</table></div>");
        }
    }
}

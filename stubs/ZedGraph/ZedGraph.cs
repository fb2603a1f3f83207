// Stand-in for ZedGraph's old 4.x API (Axis.Title a string, MasterPane[int], ZedGraphWeb in namespace ZedGraph),
// a chart renderer that is not rebuilt here: ZedGraphWeb raises RenderGraph with a pane the size of the control,
// then draws that pane's curves plainly (axes, grid, title, legend) and answers the request with the PNG image,
// as the real control does in its raw-image mode. AxisChange computes nothing: the page sets the scales.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ZedGraph
{
    public enum AxisType { Linear, Log, Date, Text, Ordinal }
    public enum DateUnit { Year, Month, Day, Hour, Minute, Second }

    public class Fill
    {
        public Color Color1, Color2;
        public float Angle;

        public Fill(Color color1, Color color2, float angle)
        {
            Color1 = color1;
            Color2 = color2;
            Angle = angle;
        }
    }

    /// <summary>A date as ZedGraph keeps it: days since 1899-12-30 (the OLE automation date).</summary>
    public class XDate
    {
        private readonly double xlDate;
        public XDate(DateTime date) { xlDate = date.ToOADate(); }
        public double XLDate { get { return xlDate; } }
    }

    public class Axis
    {
        public string Title = "";
        public AxisType Type = AxisType.Linear;
        public string ScaleFormat = "";
        public DateUnit MajorUnit = DateUnit.Day;
        public double Min, Max;
        public bool IsShowGrid, IsShowMinorGrid;

        internal string Label(double value)
        {
            return Type == AxisType.Date ? DateTime.FromOADate(value).ToString(ScaleFormat) : value.ToString("0.##");
        }
    }

    public class XAxis : Axis { }
    public class YAxis : Axis { }

    public class LineItem
    {
        public string Label;
        public double[] X, Y;
        public Color Color;
    }

    public class GraphPane
    {
        public string Title = "";
        public Fill AxisFill;
        public RectangleF PaneRect;
        public readonly List<LineItem> CurveList = new List<LineItem>();
        private readonly XAxis xAxis = new XAxis();
        private readonly YAxis yAxis = new YAxis();

        public GraphPane(RectangleF paneRect) { PaneRect = paneRect; }

        public XAxis XAxis { get { return xAxis; } }
        public YAxis YAxis { get { return yAxis; } }

        public LineItem AddCurve(string label, double[] x, double[] y, Color color)
        {
            LineItem curve = new LineItem { Label = label, X = x, Y = y, Color = color };
            CurveList.Add(curve);
            return curve;
        }

        /// <summary>
        /// Here AxisChange does nothing, whereas ZedGraph's AxisChange recalculates the axis scales
        /// from the curves' data. In this stub the scale is whatever Min and Max the page set.
        /// </summary>
        public void AxisChange(Graphics g) { }

        public void Draw(Graphics g)
        {
            using (Font font = new Font(FontFamily.GenericSansSerif, 8f), big = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold))
            {
                float legend = 16 * CurveList.Count;
                RectangleF r = new RectangleF(PaneRect.X + 60, PaneRect.Y + 30, PaneRect.Width - 80, PaneRect.Height - 90 - legend);
                StringFormat center = new StringFormat { Alignment = StringAlignment.Center };
                g.DrawString(Title, big, Brushes.Black, new RectangleF(PaneRect.X, PaneRect.Y + 6, PaneRect.Width, 20), center);
                if (r.Width <= 0 || r.Height <= 0) return;
                if (AxisFill != null)
                    using (Brush b = new LinearGradientBrush(r, AxisFill.Color1, AxisFill.Color2, AxisFill.Angle)) g.FillRectangle(b, r);
                double x0 = xAxis.Min, x1 = xAxis.Max > xAxis.Min ? xAxis.Max : xAxis.Min + 1;
                double y0 = yAxis.Min, y1 = yAxis.Max > yAxis.Min ? yAxis.Max : yAxis.Min + 1;
                Func<double, float> px = v => r.Left + (float)((v - x0) / (x1 - x0)) * r.Width;
                Func<double, float> py = v => r.Bottom - (float)((v - y0) / (y1 - y0)) * r.Height;
                // Every axis is scaled linearly here, and only the Y grid is drawn. The Log type,
                // MajorUnit, XAxis.IsShowGrid and IsShowMinorGrid are ignored, unlike in ZedGraph,
                // which honours them.
                for (int i = 0; i <= 5; i++)
                {
                    double xv = x0 + (x1 - x0) * i / 5, yv = y0 + (y1 - y0) * i / 5;
                    if (yAxis.IsShowGrid) g.DrawLine(Pens.LightGray, r.Left, py(yv), r.Right, py(yv));
                    g.DrawString(yAxis.Label(yv), font, Brushes.Black, r.Left - 4, py(yv) - 6, new StringFormat { Alignment = StringAlignment.Far });
                    g.DrawString(xAxis.Label(xv), font, Brushes.Black, px(xv), r.Bottom + 4, center);
                }
                g.DrawRectangle(Pens.Black, r.X, r.Y, r.Width, r.Height);
                g.DrawString(xAxis.Title, font, Brushes.Black, r.Left + r.Width / 2, r.Bottom + 20, center);
                g.TranslateTransform(PaneRect.X + 12, r.Top + r.Height / 2);
                g.RotateTransform(-90);
                g.DrawString(yAxis.Title, font, Brushes.Black, 0, 0, center);
                g.ResetTransform();
                g.SetClip(r);
                foreach (LineItem c in CurveList)
                {
                    PointF[] points = new PointF[Math.Min(c.X.Length, c.Y.Length)];
                    for (int i = 0; i < points.Length; i++) points[i] = new PointF(px(c.X[i]), py(c.Y[i]));
                    using (Pen pen = new Pen(c.Color, 2f))
                        if (points.Length > 1) g.DrawLines(pen, points);
                        else if (points.Length == 1) g.DrawEllipse(pen, points[0].X - 2, points[0].Y - 2, 4, 4);
                }
                g.ResetClip();
                float top = r.Bottom + 40;
                foreach (LineItem c in CurveList)
                {
                    using (Pen pen = new Pen(c.Color, 2f)) g.DrawLine(pen, r.Left, top + 7, r.Left + 24, top + 7);
                    g.DrawString(c.Label, font, Brushes.Black, r.Left + 30, top);
                    top += 16;
                }
            }
        }
    }

    public class MasterPane
    {
        public readonly List<GraphPane> PaneList = new List<GraphPane>();
        public GraphPane this[int index] { get { return PaneList[index]; } }
    }

    public delegate void ZedGraphWebControlEventHandler(Graphics g, MasterPane pane);

    public class ZedGraphWeb : WebControl
    {
        public event ZedGraphWebControlEventHandler RenderGraph;

        protected override void Render(HtmlTextWriter writer)
        {
            int width = Width.IsEmpty ? 640 : (int)Width.Value, height = Height.IsEmpty ? 400 : (int)Height.Value;
            MasterPane master = new MasterPane();
            master.PaneList.Add(new GraphPane(new RectangleF(0, 0, width, height)));
            using (Bitmap image = new Bitmap(width, height))
            using (Graphics g = Graphics.FromImage(image))
            using (MemoryStream png = new MemoryStream())
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.Clear(Color.White);
                if (RenderGraph != null) RenderGraph(g, master);
                foreach (GraphPane pane in master.PaneList) pane.Draw(g);
                image.Save(png, ImageFormat.Png);
                Page.Response.Clear();
                Page.Response.ContentType = "image/png";
                Page.Response.BinaryWrite(png.ToArray());
                Page.Response.Flush();
                Page.Response.SuppressContent = true;
            }
        }
    }
}

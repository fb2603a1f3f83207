/*
 * Draws a time-series chart through the ZedGraph web control. OnInit picks a data provider from
 * the g query parameter and subscribes to RenderGraph. At render time the range comes from
 * TimePicker, and a sampling period is derived so the range spans 48 steps. Each table in the
 * provider's DataSet becomes one curve, with gaps filled by zero points, and then the axes and
 * title are fixed. Exceptions while rendering are written to the console.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using GM.Orm.Db;
using System.Drawing.Drawing2D;
using ZedGraph;
using GM.Services;

namespace Stat
{
	/// <summary>
	/// graph 的摘要说明。
	/// </summary>
	public class Graph : System.Web.UI.Page
	{
        protected GraphDataProviderBase   _dataProvider;
        protected HtmlForm Form1;
        protected ZedGraphWeb _zedGraphWeb;

		override protected void OnInit(EventArgs e)
		{
            // The provider must exist before RenderGraph fires, because the pane title and the Y
            // axis title are read from it.
            _dataProvider = this.GetGraphDataProvider(); 
			InitializeZedGraph();
			base.OnInit(e);
		}

        private GraphDataProviderBase GetGraphDataProvider()
        {
            string strDataType = Request.QueryString["g"];
            if (strDataType == null)
                throw new ArgumentException("URL参数不对");

            // Only g=online is handled. A missing g raises ArgumentException and any other value
            // raises NotImplementedException, both during OnInit.
            if (strDataType.ToLower() == "online")
                return new OnlineCountDataProvider(this);
            else
                throw new NotImplementedException();
        }

		#region Web 窗体设计器生成的代码

		private void InitializeZedGraph()
		{
            this._zedGraphWeb.RenderGraph += new ZedGraphWebControlEventHandler(_zedGraphWeb_RenderGraph);

		}

        private void _zedGraphWeb_RenderGraph(System.Drawing.Graphics g, MasterPane pane)
        {
            try
            {
                DateTime dtMinX;
                DateTime dtMaxX;

                this.GetTimeRange(out dtMinX,out dtMaxX);

                string xAsixUnitDesc;
                // A one-day range of 86400 seconds gives a sampling period of 1800 seconds.
                int xAsixUnit = GetXAsixUnit(dtMinX,dtMaxX,out xAsixUnitDesc);
                DataSet curveDataSource = _dataProvider.GetCurveData(dtMinX,dtMaxX,xAsixUnit);

                // A null result becomes an empty DataSet, so no curve is added but the axes and
                // title are still set.
                if (curveDataSource == null)
                    curveDataSource = new DataSet();

                GraphPane MyPan = pane[0];

                // Starting at 1 keeps the Y axis at least 2.1 high when there is no data or every
                // value is below 1.
                double dMaxY = 1;

                BeginUpdatePane(MyPan, xAsixUnit, xAsixUnitDesc);
                foreach (DataTable curveData in curveDataSource.Tables)
                {
                    AddCurve(MyPan, curveData, RandomColorProvider.GetColor(), xAsixUnit, ref dMaxY);
                }

                EndUpdatePane(MyPan, g, dtMinX, dtMaxX, 0, dMaxY);
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private void BeginUpdatePane(GraphPane pan, double xAsixUnit, string xAsixUnitDesc)
        {
            pan.XAxis.Title = "时间 (" + xAsixUnitDesc + ")";

            pan.XAxis.Type = AxisType.Date;
            // Periods of an hour or more, that is ranges of 48 hours or longer, are labelled by
            // day and hour.
            if (xAsixUnit >= 3600)
                pan.XAxis.ScaleFormat = "dd日HH时";
            else
                pan.XAxis.ScaleFormat = "HH时mm分";

            pan.XAxis.MajorUnit = DateUnit.Second;

            pan.YAxis.IsShowMinorGrid = true;
   
            pan.YAxis.Title = _dataProvider.YAxisTitle;
            pan.YAxis.IsShowGrid = true;
            pan.AxisFill = new Fill(Color.FromArgb(255, 255, 245), Color.FromArgb(255, 255, 190), 90F);    

        }

        private void AddCurve(GraphPane pane, DataTable table, Color color, double xAsixUnit, ref double maxY)
        {
            double[] xValues, yValues;
            GetAxisValues(table, out xValues, out yValues);

            DateTime dtBase = new DateTime(2000, 1, 1);
            // The sampling period in the same units as the X values, taken as the difference of
            // two XDates one period apart.
            double LeakInterval = new XDate(dtBase.AddSeconds(xAsixUnit)).XLDate - new XDate(dtBase).XLDate;

            //无效数据点进行填零
            ArrayList arrX = new ArrayList();
            ArrayList arrY = new ArrayList();
            // For each consecutive pair, a zero point is inserted every period while the next real
            // point is more than 1.1 periods ahead. Points at 0 and 3 periods get zeros at 1 and
            // 2.
            for (int i = 0; i < xValues.Length - 1; i++)
            {
                arrX.Add(xValues[i]);
                arrY.Add(yValues[i]);

                for (double xValue = xValues[i]; xValue + 1.1*LeakInterval < xValues[i + 1]; xValue = xValue + LeakInterval)
                {
                    arrX.Add(xValue + LeakInterval);
                    arrY.Add(0d);
                }

                // The loop stops one short of the end, so the last real point is appended here.
                // With a single point the loop never runs, and the original arrays are kept below.
                if (i == xValues.Length - 2)
                {
                    arrX.Add(xValues[i + 1]);
                    arrY.Add(yValues[i + 1]);
                }

            }

            xValues = (arrX.Count == 0 ) ? xValues : (double[]) arrX.ToArray(typeof(double));
            yValues = (arrY.Count == 0) ? yValues : (double[])arrY.ToArray(typeof(double));
            
            double curMaxY = GetMaxValue(yValues);
            // maxY is shared across all curves through ref, so it ends as the highest value of any
            // curve.
            maxY = (curMaxY > maxY) ? curMaxY : maxY;

            pane.AddCurve(table.TableName, xValues, yValues, color);

        }   
 
        private void EndUpdatePane(GraphPane pane, Graphics g, DateTime minX, DateTime maxX,double minY, double maxY)
        {
            // The X axis spans the requested range, not the extent of the data.
            pane.XAxis.Min = new XDate(minX).XLDate;

            //设置MAX，相当于left + width
            pane.XAxis.Max = new XDate(maxX).XLDate;


            // Y runs from minY, 0 here, up to 10% plus one above the highest value; a highest
            // value of 50 gives 56.
            pane.YAxis.Min = minY;

            //设置MAX，相当于top + height
            pane.YAxis.Max = maxY * 1.1 + 1;

            pane.Title = string.Format("{0}({1} - {2})", _dataProvider.Title ,  minX , maxX );
            // AxisChange recalculates the scales from the limits set above, so it comes last.
            pane.AxisChange(g);
        }

        private double GetMaxValue(double[] y)
        {
            // Needs at least one element, which GetAxisValues guarantees.
            double ret = y[0];
            foreach (double d in y)
            {
                if (d > ret)
                    ret = d;
            }
            return ret;
        }

        private void GetTimeRange(out DateTime startTime,out DateTime endTime)
        {
            TimePicker.GetTimeRange(this , out startTime , out endTime);
        }

        private int GetXAsixUnit(DateTime start, DateTime end , out string unitDesc)
        {
            // Integer division truncates; a 100-second range gives a period of 2.
            int xAsixUnit = Convert.ToInt32(end.Subtract(start).TotalSeconds) / 48; //这个数使图表内容相对方便查看，最大48点
            unitDesc = "采样周期：" + xAsixUnit.ToString() + "秒";

            return xAsixUnit;
        }

        private void GetAxisValues(DataTable table,out double[] x , out double[] y)
        {
            // An empty table becomes a single point at 0,0, so later steps have one element to
            // work with.
            if (table.Rows.Count == 0)
            {
                x = new double[1];
                y = new double[1];
                x[0] = 0;
                y[0] = 0;
            }
            else
            {
                x = new double[table.Rows.Count];
                y = new double[x.Length];

                for (int i = 0; i < x.Length; i++)
                {
                    // Column x is parsed as date text and column y is converted to a number.
                    x[i] = new XDate(DateTime.Parse(table.Rows[i]["x"].ToString())).XLDate;
                    y[i] = Convert.ToDouble(table.Rows[i]["y"]);
                }
            }
          
       
        }
        #endregion

    }
}

/*
 * Turns the type, start and end query parameters into a time range for the report pages; the
 * control class has no other code.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Stat
{
	/// <summary>
	/// TimePicker 的摘要说明。
	/// </summary>
	public class TimePicker : System.Web.UI.UserControl
	{

        /// <summary>
        /// today runs from midnight to the next midnight. latestDay, latestWeek and latestMonth end
        /// now and reach back 1, 7 and 30 days. customDateByDay spans one day from start, and any
        /// other or missing type parses both start and end.
        /// </summary>
        public static void GetTimeRange(Page page, out DateTime startTime, out DateTime endTime)
        {
            try
            {
                string StartTime = page.Request.QueryString["start"];
                string EndTime = page.Request.QueryString["end"];
                string type = page.Request.QueryString["type"];

                switch (type)
                {
                    case "today":
                        startTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                        endTime = startTime.AddDays(1);

                        break;
                    case "latestDay":
                        startTime = DateTime.Now.AddDays(-1);
                        endTime = DateTime.Now;

                        break;
                    case "latestWeek":
                        startTime = DateTime.Now.AddDays(-7);
                        endTime = DateTime.Now;

                        break;
                    case "latestMonth":
                        startTime = DateTime.Now.AddDays(-30);
                        endTime = DateTime.Now;

                        break;
                    case "customDateByDay":
                        startTime = DateTime.Parse(StartTime);
                        endTime = startTime.AddDays(1);

                        break;
                    default:
                        startTime = DateTime.Parse(StartTime);
                        endTime = DateTime.Parse(EndTime);

                        break;
                }
            }
            catch
            {
                // Any exception, such as a missing or unparsable date, falls back to the 24 hours
                // ending now.
                endTime = DateTime.Now;
                startTime = endTime.AddDays(-1);
            }
        }
    }

    
}

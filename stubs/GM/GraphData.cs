// Stand-in for the curve data of the audience application's library (GM.Services): a provider hands the curve
// page (Graph.aspx) one table per curve, columns x (a time) and y; RandomColorProvider colours the curves.
using System;
using System.Data;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Web.UI;
using GM.Orm.Db.DB;

namespace GM.Services
{
    public abstract class GraphDataProviderBase
    {
        protected readonly Page Page;

        protected GraphDataProviderBase(Page page)
        {
            Page = page;
        }

        public abstract string Title { get; }
        public abstract string YAxisTitle { get; }

        /// <summary>The curves between start and end, one point per unit seconds.</summary>
        public abstract DataSet GetCurveData(DateTime start, DateTime end, int unit);
    }

    /// <summary>
    /// Users online (online_statistic of the online-statistics file, one row a program and a sampling time):
    /// per step, the mean over the sampling times of the users online at that time, for all programs
    /// and for each program the query string's p names ("'opid',id...,type" as the program picker gives them, ';' between).
    /// </summary>
    public class OnlineCountDataProvider : GraphDataProviderBase
    {
        public OnlineCountDataProvider(Page page) : base(page)
        {
        }

        public override string Title { get { return "在线人数"; } }
        public override string YAxisTitle { get { return "人数"; } }

        public override DataSet GetCurveData(DateTime start, DateTime end, int unit)
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(Curve("全部节目", start, end, unit, ""));
            foreach (Match m in Regex.Matches(Page.Request.QueryString["p"] ?? "", @"'((?:[^';]|'')*)',(\d+)\D*,(\d+)"))
            {
                string opid = m.Groups[1].Value, id = m.Groups[2].Value, type = m.Groups[3].Value;
                DataSet name = DBManager.GetDs(null, "select name from " + (type == "1" ? "live_channel" : "vod") + " where opid = '" + opid + "' and id = " + id);
                string curve = name.Tables[0].Rows.Count > 0 ? name.Tables[0].Rows[0][0].ToString() : opid + "," + id;
                if (!ds.Tables.Contains(curve))
                    ds.Tables.Add(Curve(curve, start, end, unit, " and content_type = " + type + " and cpid = '" + opid + "' and content_id = " + id));
            }
            return ds;
        }

        private static DataTable Curve(string name, DateTime start, DateTime end, int unit, string filter)
        {
            string sql = string.Format(
                @"select datetime(cast(strftime('%s', create_time) as integer) / {0} * {0}, 'unixepoch') x,
                         round(total(online_count) / count(distinct create_time), 2) y
                  from online_statistic where create_time > '{1:yyyy-MM-dd HH:mm:ss}' and create_time <= '{2:yyyy-MM-dd HH:mm:ss}'{3}
                  group by 1 order by 1", Math.Max(unit, 1), start, end, filter);
            using (SQLiteHelper helper = new SQLiteHelper("OnlinestatisticDB"))
            {
                DataTable table = helper.GetFinalTotalDataTable(start, end, sql, false, "");
                table.TableName = name;
                return table;
            }
        }
    }

    public static class RandomColorProvider
    {
        private static readonly Random random = new Random();

        /// <summary>A random colour dark enough to be seen on the light chart background.</summary>
        public static Color GetColor()
        {
            lock (random) return Color.FromArgb(random.Next(0, 200), random.Next(0, 200), random.Next(0, 200));
        }
    }
}

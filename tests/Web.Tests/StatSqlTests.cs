/*
 * Checks the SQL that StatSql.SubTotal builds from "expression |caption|" pieces. Each test runs
 * that SQL on G_B_Worker rows and compares the captions and the row order: detail rows first, a
 * subtotal row after each group, and the grand total last. Each test uses its own hospital id, so
 * its counts ignore the other test's rows.
 */
using System;
using System.Linq;
using BLL.Stat;
using Xunit;

namespace Web.Tests
{
    public class StatSqlTests
    {
        [Fact]
        public void SubtotalAfterEachGroupAndTotalLast()
        {
            // Department A has two ys and one wss and B has one ys, so the subtotals are 3 and 1
            // and the total is 4.
            foreach (var w in new[] { "A,ys", "A,ys", "A,wss", "B,ys" })
            {
                var p = w.Split(',');
                TestDb.Exec("insert into G_B_Worker(HospitalID, WorkerID, DeptIDBelongTo, job) values('S1', 'w', @d, @j)", "@d", p[0], "@j", p[1]);
            }
            string sql = StatSql.SubTotal("DeptIDBelongTo |科室|", "job |职务|", "count(*) |人数|", "from G_B_Worker where HospitalID=@h");
            var dt = DAL.CBase.myDataTable(sql, "@h", "S1");

            // The text between the bars becomes each column's name.
            Assert.Equal(new[] { "科室", "职务", "人数" }, dt.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
            var rows = dt.Rows.Cast<System.Data.DataRow>().Select(r => r[0] + "|" + r[1] + "|" + r[2]).ToArray();
            // Within A, wss sorts before ys; subtotal rows show an empty job, and the total row
            // shows an empty department and job.
            Assert.Equal(new[] { "A|wss|1", "A|ys|2", "A||3", "B|ys|1", "B||1", "||4" }, rows);
        }

        [Fact]
        public void WithoutGroupOnlyTheTotalIsAdded()
        {
            TestDb.Exec("insert into G_B_Worker(HospitalID, WorkerID, job) values('S2', 'a', 'ys'), ('S2', 'b', 'ys'), ('S2', 'c', 'hs')");
            // With an empty group argument, only a grand total row follows the detail rows.
            var dt = DAL.CBase.myDataTable(StatSql.SubTotal("", "job |职务|", "count(*) |人数|", "from G_B_Worker where HospitalID=@h"), "@h", "S2");
            var rows = dt.Rows.Cast<System.Data.DataRow>().Select(r => r[0] + "|" + r[1]).ToArray();
            Assert.Equal(new[] { "hs|1", "ys|2", "|3" }, rows);
        }
    }
}

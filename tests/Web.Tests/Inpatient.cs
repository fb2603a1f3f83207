using System.Collections.Generic;
using System.Linq;

namespace Web.Tests
{
    /// <summary>Rows for the inpatient reports' tests, and their show pages' grids.</summary>
    public static class Inpatient
    {
        /// <summary>Two departments, two doctors, a man on 自费 (V1, age 40) and a woman on 医保 (V2, age 60).</summary>
        public static void Admissions(string h)
        {
            Insert("G_B_Dept", "HospitalID,DeptID,DeptName", R(h, "D1", "内科"), R(h, "D2", "外科"));
            Insert("G_B_Worker", "HospitalID,WorkerID,Name,TitleCode,job", R(h, "W1", "张医生", h + "T1", "ys"), R(h, "W2", "李医生", h + "T2", "ys"));
            Insert("G_S_Title", "TitleCode,TitleName", R(h + "T1", "主任医师"), R(h + "T2", "主治医师"));
            Insert("Pat_Master_Info", "hospitalID,PatientID,Name,Sex", R(h, "P1", "王一", "男"), R(h, "P2", "赵二", "女"));
            Insert("Pat_Admission_Info", "hospitalID,VisitID,PatientID,Age,FeeType,AdmissionDept,DischargeDept,AdmissionDate,DischargeDate",
                R(h, "V1", "P1", 40, "自费", "D1", "D2", "2024-02-20 08:00:00", "2024-03-20 10:00:00"),
                R(h, "V2", "P2", 60, "医保", "D2", "D2", "2024-03-02 09:00:00", null));
        }

        /// <summary>Inserts rows into table: cols is "a,b,c", each row gives the values of those columns.</summary>
        public static void Insert(string table, string cols, params object[][] rows)
        {
            string[] names = cols.Split(',');
            foreach (object[] row in rows)
            {
                var parms = new List<object>();
                for (int i = 0; i < names.Length; i++) { parms.Add("@p" + i); parms.Add(row[i]); }
                TestDb.Exec("insert into " + table + "(" + cols + ") values(" + string.Join(",", names.Select((n, i) => "@p" + i)) + ")", parms.ToArray());
            }
        }

        public static object[] R(params object[] values) { return values; }

        /// <summary>A name-only dictionary row, once.</summary>
        public static void Dict(string table, string col, params string[] values)
        {
            foreach (string v in values)
                TestDb.Exec("insert into " + table + "(" + col + ") select @v where not exists (select 1 from " + table + " where " + col + "=@v)", "@v", v);
        }

        /// <summary>Posts the form a query page's Stat.js posts (prefix tb_Form_ or Txt_Form_) and returns the grid's rows as "a|b|c".</summary>
        public static string[] Show(Site.Browser b, string page, string prefix, string h, string con, string item, string group)
        {
            string text = prefix == "tb_Form_" ? "StrCondition" : "TxtCon";
            var html = b.Post("Stat/" + page, prefix + "Stitle", "", prefix + "HospitalID", h, prefix + "Con", con,
                prefix + "SItem", item, prefix + "Group", group, prefix + text, "开始日期,2024-03-01", "h_itemName", "", "h_groupName", "");
            return Site.Rows(html, "sgv1");
        }

    }
}

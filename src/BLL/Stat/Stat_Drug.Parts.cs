/*
 * Builds the SQL fragments shared by the drug reports: join text that attaches dictionary, spec,
 * classification, department and worker names to a detail table by its alias, and item tables that
 * map a statistic code to an "expression |title|" string. The other Stat_Drug parts concatenate
 * these joins into their FROM clauses, so the aliases e, drug_Info, c, p, t, f and m fixed here
 * are the ones their expressions use.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BLL.Stat
{
    /// <summary>药品统计共用的连接与统计项目（各报表的 FROM 都带别名 e = drug_Dict 与表 drug_Info）</summary>
    public static partial class Stat_Drug
    {
        /// <summary>药品字典、规格信息及其分类字典，按明细表别名 a 的 HospitalID、DrugCode、DrugSpec 连接</summary>
        internal static string DrugJoins(string a)
        {
            // The two inner joins drop detail rows whose drug code or spec has no dictionary or
            // spec entry. The left joins keep the row, with a null name, when a class, form, toxin
            // or manufacturer is missing. drug_Dict and drug_Class are matched without HospitalID.
            return " inner join drug_Dict e on e.DrugCode=" + a + ".DrugCode"
                + " inner join drug_Info on drug_Info.HospitalID=" + a + ".HospitalID and drug_Info.DrugCode=" + a + ".DrugCode and drug_Info.DrugSpec=" + a + ".DrugSpec"
                + " left join drug_Class c on c.ClassCode=e.DrugFlag"
                + " left join drug_Pharmacology p on p.HospitalID=" + a + ".HospitalID and p.ClassCode=e.Pharmacology"
                + " left join drug_Toxin t on t.HospitalID=" + a + ".HospitalID and t.ToxinCode=e.Toxin"
                + " left join drug_Form f on f.HospitalID=" + a + ".HospitalID and f.FormCode=e.DrugForm"
                + " left join drug_Manufacturer m on m.HospitalID=drug_Info.HospitalID and m.ManufacturerID=drug_Info.ManufacturerID";
        }

        /// <summary>科室（G_B_Dept）或人员（G_B_Worker）名称的连接</summary>
        internal static string DeptJoin(string alias, string a, string col)
        {
            // The alias parameter lets G_B_Dept be joined several times under different names, as
            // RecipeJoins does with d and od.
            return " left join G_B_Dept " + alias + " on " + alias + ".HospitalID=" + a + ".HospitalID and " + alias + ".DeptID=" + a + "." + col;
        }

        internal static string WorkerJoin(string alias, string a, string col)
        {
            return " left join G_B_Worker " + alias + " on " + alias + ".HospitalID=" + a + ".HospitalID and " + alias + ".WorkerID=" + a + "." + col;
        }

        /// <summary>药品分类的统计项目（代码 → "表达式 |标题|"），各报表再加上自己的项目</summary>
        internal static Hashtable DrugItems(params string[] more)
        {
            Hashtable h = new Hashtable
            {
                { "DRUGCLASS", "c.ClassName |药品类别|" },
                { "PHARMACOLOGY", "p.ClassName |药理分类|" },
                { "TOXIN", "t.ToxinName |毒麻性质|" },
                { "DRUGFORM", "f.FormName |剂型|" },
                { "MANUFACTURER", "m.ManufacturerName |生产厂家|" },
            };
            // Extra arguments are read as code and expression pairs, and a pair whose code already
            // exists replaces the default. An odd trailing argument is ignored. For example,
            // DrugItems("X", "a.Y |T|") gives six entries.
            for (int i = 0; i + 1 < more.Length; i += 2) h[more[i]] = more[i + 1];
            return h;
        }

        /// <summary>"表达式 |标题|" 列表的标题</summary>
        internal static string Labels(string list)
        {
            List<string> labels = new List<string>();
            foreach (string[] c in StatSql.Columns(list)) labels.Add(c[1]);
            return string.Join(",", labels.ToArray());
        }

        internal static bool Is(string a, string b)
        {
            // The comparison is ordinal and ignores case. Two nulls compare equal, while null and
            // a non-null string do not.
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }
}

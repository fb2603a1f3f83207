using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;

namespace Web.Tests
{
    /// <summary>Shared seeds of the drug reports' tests: dictionaries of a hospital of the test's own.</summary>
    internal static class DrugDb
    {
        /// <summary>Drugs h+"A" 阿莫西林 (西药, 0.25g 盒, 华北制药) and h+"B" 板蓝根 (中成药, 10g 袋, 同仁堂); depts W1 内科药房, W2 外科药房,
        /// O1 内科, O2 外科; doctors Y1 张医生 (内科), Y2 李医生 (外科).</summary>
        public static void Dict(string h)
        {
            foreach (var c in new[] { "1|西药", "2|中成药", "3|草药" })
                TestDb.Exec("insert into drug_Class(ClassCode, ClassName) select @c, @n where not exists (select 1 from drug_Class where ClassCode=@c)",
                    "@c", c.Split('|')[0], "@n", c.Split('|')[1]);
            TestDb.Exec("insert into drug_Manufacturer(HospitalID, ManufacturerID, ManufacturerName) values(@h, 'M1', '华北制药'), (@h, 'M2', '同仁堂')", "@h", h);
            TestDb.Exec("insert into drug_Dict(DrugCode, DrugName, DrugFlag, PhoneticCode) values(@h || 'A', '阿莫西林', '1', 'AMXL'), (@h || 'B', '板蓝根', '2', 'BLG')", "@h", h);
            TestDb.Exec(@"insert into drug_Info(HospitalID, DrugCode, DrugSpec, Unit, ManufacturerID, Essentialflag) values
                (@h, @h || 'A', '0.25g', '盒', 'M1', '1'), (@h, @h || 'B', '10g', '袋', 'M2', null)", "@h", h);
            TestDb.Exec(@"insert into G_B_Dept(HospitalID, DeptID, DeptName) values(@h, 'W1', '内科药房'), (@h, 'W2', '外科药房'), (@h, 'O1', '内科'), (@h, 'O2', '外科')", "@h", h);
            TestDb.Exec(@"insert into G_B_Worker(HospitalID, WorkerID, Name, DeptIDBelongTo, DeptIDServe, job) values
                (@h, 'Y1', '张医生', 'O1', 'O1', 'ys'), (@h, 'Y2', '李医生', 'O2', 'O2', 'ys')", "@h", h);
        }

        /// <summary>The name/value pairs of a page's hidden inputs (view state, previous page...), as a browser posts them back.</summary>
        public static List<string> Hidden(string html)
        {
            var fields = new List<string>();
            foreach (Match m in Regex.Matches(html, "<input type=\"hidden\"[^>]*>"))
            {
                fields.Add(Regex.Match(m.Value, "name=\"([^\"]*)\"").Groups[1].Value);
                fields.Add(WebUtility.HtmlDecode(Regex.Match(m.Value, "value=\"([^\"]*)\"").Groups[1].Value));
            }
            return fields;
        }

        /// <summary>An attribute of the element with the given id.</summary>
        public static string Attr(string html, string id, string name)
        {
            var element = Regex.Match(html, "<[^>]*id=\"" + id + "\"[^>]*>", RegexOptions.Singleline).Value;
            return WebUtility.HtmlDecode(Regex.Match(element, name + "=\"([^\"]*)\"").Groups[1].Value);
        }

    }
}

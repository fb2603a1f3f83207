/*
 * Produces examination and laboratory statistics from application headers and their item rows,
 * counting applications once per ApplyNo and summing quantities and costs per item row. The two
 * apply reports share Apply, and the two report statistics share Report; each pair differs only in
 * the ExamFlag value bound as a parameter. The workload report queries the distinct exam periods
 * first, then builds one pair of conditional sums per period over items chosen from
 * WorkloadColumns.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using DAL;

namespace BLL.Stat
{
    /// <summary>
    /// 检查（ExamFlag 0）与检验（ExamFlag 1）统计：申请 Exam_Apply（别名 a，含报告状态与结果）、申请项目 Exam_Apply_Item（别名 i）。
    /// 病人 p（Pat_Master_Info），申请科室 d1、执行科室 d2，申请医生 w，项目名称 pl（申请日有效的价表）。
    /// a.Status：1 已申请，2 初步报告，3 确认报告，9 其他；a.ResultFlag 1 为阳性。
    /// </summary>
    public static partial class Stat_Exam
    {
        #region 字典

        /// <summary>检查（strFlag 0）或检验（1）类别（ExamClass）</summary>
        public static DataTable Get_ExamClass(string HospitalID, string strFlag)
        {
            // The classes are read from the applications themselves, so only classes already used
            // appear.
            return CBase.myDataTable("select distinct ExamClass from Exam_Apply where HospitalID=@HospitalID and ExamFlag=@ExamFlag"
                + " and ExamClass is not null order by ExamClass", "@HospitalID", HospitalID, "@ExamFlag", strFlag);
        }

        /// <summary>国籍（CountryCode, CountryName）</summary>
        public static DataTable Get_G_S_Country()
        {
            return CBase.myDataTable("select CountryCode, CountryName from G_S_Country order by CountryCode");
        }

        #endregion

        #region 检查、检验统计

        private static readonly Hashtable Columns = new Hashtable
        {
            { "REQDEPT", "d1.DeptName |申请科室|" },
            { "REQDOCTOR", "w.Name |申请医生|" },
            { "PERFORMDEPT", "d2.DeptName |执行科室|" },
            { "EXAMCLASS", "a.ExamClass |类别|" },
            { "ITEM", "pl.Name |项目|" },
            { "PATIENTSOURCE", "a.PatientSource |病人来源|" },
            { "FEETYPE", "p.FeeType |费别|" },
            { "SEX", "p.Sex |性别|" },
        };

        /// <summary>
        /// The text ends with the hospital filter and a trailing space, so callers append
        /// conditions directly. The inner join drops applications with no items. price_list is
        /// matched without HospitalID and picks the price row in force on ReqDate: started on or
        /// before it, and stopped after it or not at all.
        /// </summary>
        private const string From = " from Exam_Apply a"
            + " inner join Exam_Apply_Item i on i.HospitalID=a.HospitalID and i.ApplyNo=a.ApplyNo"
            + " left join Pat_Master_Info p on p.hospitalID=a.HospitalID and p.PatientID=a.PatientID"
            + " left join G_B_Dept d1 on d1.HospitalID=a.HospitalID and d1.DeptID=a.ReqDept"
            + " left join G_B_Dept d2 on d2.HospitalID=a.HospitalID and d2.DeptID=a.PerformDept"
            + " left join G_B_Worker w on w.HospitalID=a.HospitalID and w.WorkerID=a.ReqDoctor"
            + " left join price_list pl on pl.class=i.PriceClass and pl.code=i.PriceCode and pl.StartDate<=a.ReqDate"
            + " and (pl.StopDate is null or pl.StopDate>a.ReqDate)"
            + " where a.HospitalID=@HospitalID ";

        private static string Item(string strSItem)
        {
            // Null and unknown codes both fall back to the performing department.
            return (string)Columns[(strSItem ?? "").ToUpper()] ?? (string)Columns["PERFORMDEPT"];
        }

        // 申请统计：三级条件（总、项目、申请）同为 where 条件；人次为申请数
        private static DataTable Apply(string flag, string strHospitalID, string strCon, string strConItem, string strConApply, string strSItem, string strGroup, ref string strSql)
        {
            // A null or unknown group code gives an empty group.
            string group = (string)Columns[(strGroup ?? "").ToUpper()] ?? "";
            // count(distinct) counts each application once even though the item join repeats it
            // per item, while the sums run over item rows.
            string sql = StatSql.SubTotal(group, Item(strSItem),
                "count(distinct a.ApplyNo) |人次|, sum(i.Amount) |数量|, sum(i.Cost) |费用|, sum(i.Fee) |应收费用|",
                From + "and a.ExamFlag=@ExamFlag " + strCon + strConApply + strConItem);
            // strSql gets the text CBase.Inline builds from the statement and both values, while
            // the query itself runs with them bound.
            strSql = CBase.Inline(sql, "@HospitalID", strHospitalID, "@ExamFlag", flag);
            return CBase.myDataTable(sql, "@HospitalID", strHospitalID, "@ExamFlag", flag);
        }

        // 报告统计：初步、确认报告的人次与费用，合计列由页面相加（此处为 0）；检查另有阳性人次。末行合计。
        private static DataTable Report(string flag, string strHospitalID, string strCon, string strSItem, bool abnormal, out string textItem, out string strSql)
        {
            string item = Item(strSItem);
            // textItem is the title of the first column of the chosen item.
            textItem = StatSql.Columns(item)[0][1];
            string measures = "";
            foreach (string[] r in new[] { new[] { "initial", "2" }, new[] { "Confirm", "3" } })
            {
                // Status 2 feeds the initial_ columns and status 3 the Confirm_ columns. Example:
                // a confirmed application with items costing 50 and 30 adds 1 to Confirm_Count and
                // 80 to Confirm_Cost.
                string when = "case when a.Status='" + r[1] + "' then ";
                measures += "count(distinct " + when + "a.ApplyNo end) |" + r[0] + "_Count|, isnull(sum(" + when + "i.Cost else 0 end),0) |" + r[0]
                    + "_Cost|, isnull(sum(" + when + "i.Fee else 0 end),0) |" + r[0] + "_Fee|, ";
            }
            // AbnormalCount counts distinct applications with ResultFlag 1. It exists only when
            // abnormal is true, which Get_Exam_Report passes and Get_Lis_Report does not.
            measures += "0 |Count|, 0.0 |Cost|, 0.0 |Fee|" + (abnormal ? ", count(distinct case when a.ResultFlag='1' then a.ApplyNo end) |AbnormalCount|" : "");
            // Only statuses 2 and 3 are read, so applications at status 1 or 9 contribute nothing,
            // not even to the total.
            string sql = StatSql.SubTotal("", item, measures, From + "and a.ExamFlag=@ExamFlag and a.Status in ('2','3') " + strCon);
            strSql = CBase.Inline(sql, "@HospitalID", strHospitalID, "@ExamFlag", flag);
            return CBase.myDataTable(sql, "@HospitalID", strHospitalID, "@ExamFlag", flag);
        }

        /// <summary>检查统计：按统计项目与分组汇总人次、数量、费用、应收费用，带小计与合计</summary>
        public static DataTable Get_Exam_Apply(string strHospitalID, string strCon, string strConItem, string strConApply, string strSItem, string strTitleDz, ref string strSql)
        {
            // strTitleDz is passed as the group code.
            return Apply("0", strHospitalID, strCon, strConItem, strConApply, strSItem, strTitleDz, ref strSql);
        }

        /// <summary>检查报告统计：初步报告、确认报告、合计（人次、费用、应收费用）与阳性人次</summary>
        public static DataTable Get_Exam_Report(string hospitalID, string con, string sitem, out string textItem, out string sql)
        {
            return Report("0", hospitalID, con, sitem, true, out textItem, out sql);
        }

        /// <summary>检验统计：同检查统计，取检验申请</summary>
        public static DataTable Get_Lis_Apply(string strHospitalID, string strCon, string strConItem, string strConApply, string strSItem, string strGroup, ref string _Sql)
        {
            return Apply("1", strHospitalID, strCon, strConItem, strConApply, strSItem, strGroup, ref _Sql);
        }

        /// <summary>检验报告统计：初步报告、确认报告、合计（人次、费用、应收费用）</summary>
        public static DataTable Get_Lis_Report(string strHospitalID, string strCon, string strSItem, ref string textItem)
        {
            string sql;
            // The SQL text that Report builds is discarded here.
            return Report("1", strHospitalID, strCon, strSItem, false, out textItem, out sql);
        }

        #endregion

        #region 医技科室工作量

        /// <summary>
        /// ITEM yields three columns, price class, code and name, so a row's class and code can be
        /// handed to Get_ExamWorkerloadDetailInfo.
        /// </summary>
        private static readonly Hashtable WorkloadColumns = new Hashtable
        {
            { "ORDERDEPT", "d1.DeptName |开单科室|" },
            { "ORDERDOCTOR", "w.Name |开单医生|" },
            { "PERFORMDEPT", "d2.DeptName |执行科室|" },
            { "ITEM", "i.PriceClass |PriceClass|, i.PriceCode |PriceCode|, pl.Name |项目|" },
        };

        // 统计周期：DAY 日，YEAR 年，其他为月
        private static string Period(string group)
        {
            string n = (group ?? "").ToUpper() == "DAY" ? "10" : (group ?? "").ToUpper() == "YEAR" ? "4" : "7";
            // Style 120 is yyyy-mm-dd hh:mi:ss, so lengths 10, 7 and 4 keep the day, the month and
            // the year.
            return "convert(varchar(" + n + "), a.ExamDate, 120)";
        }

        /// <summary>
        /// 医技科室工作量：检查日期在各统计周期（group：DAY/MONTH/YEAR）内的项目数量与费用，其后为合计；末行合计。
        /// strDateColumn 为各周期与“合计”，以逗号分隔。统计项目 Item 时前两列为价表类别、代码（明细页用）。
        /// </summary>
        public static DataTable Get_ExamWorkerloadInfo(string hospitalID, string con, string sitem, string group, out string strDateColumn)
        {
            // Rows without ExamDate are left out of both the period list and the totals, so 合计数量
            // and 合计费用 equal the sums of the period columns.
            string period = Period(group), from = From + "and a.ExamDate is not null " + con;
            List<object> parms = new List<object> { "@HospitalID", hospitalID };
            List<string> heads = new List<string>();
            string measures = "";
            // This query is bound with only @HospitalID, so con must not use other parameters.
            foreach (DataRow r in CBase.myDataTable("select distinct " + period + " as p" + from + " order by p", "@HospitalID", hospitalID).Rows)
            {
                // Periods become @P0, @P1 and so on in query order, and each adds a quantity
                // column and a cost column named after the period.
                string p = r[0].ToString(), name = "@P" + heads.Count;
                heads.Add(p);
                parms.Add(name);
                parms.Add(p);
                measures += "isnull(sum(case when " + period + "=" + name + " then i.Amount else 0 end),0) |" + p + "数量|, "
                    + "isnull(sum(case when " + period + "=" + name + " then i.Cost else 0 end),0) |" + p + "费用|, ";
            }
            heads.Add("合计");
            strDateColumn = string.Join(",", heads.ToArray());
            // An unknown or null item code falls back to the performing department.
            string item = (string)WorkloadColumns[(sitem ?? "").ToUpper()] ?? (string)WorkloadColumns["PERFORMDEPT"];
            return CBase.myDataTable(StatSql.SubTotal("", item, measures + "isnull(sum(i.Amount),0) |合计数量|, isnull(sum(i.Cost),0) |合计费用|", from),
                parms.ToArray());
        }

        /// <summary>工作量明细：一个项目（价表类别、代码）按 sGroup（0 开单科室，1 开单医生，2 执行科室）的数量与费用，末行合计</summary>
        public static DataTable Get_ExamWorkerloadDetailInfo(string HospitalID, string sWhere, string PriceClass, string PriceCode, string sGroup)
        {
            // Any sGroup other than 1 or 2, null included, gives the ordering department.
            string item = sGroup == "1" ? "ORDERDOCTOR" : sGroup == "2" ? "PERFORMDEPT" : "ORDERDEPT";
            // The same ExamDate filter as Get_ExamWorkerloadInfo applies, with the item fixed by
            // the two price parameters.
            return CBase.myDataTable(StatSql.SubTotal("", (string)WorkloadColumns[item], "sum(i.Amount) |数量|, sum(i.Cost) |费用|",
                From + "and a.ExamDate is not null and i.PriceClass=@PriceClass and i.PriceCode=@PriceCode " + sWhere),
                "@HospitalID", HospitalID, "@PriceClass", PriceClass, "@PriceCode", PriceCode);
        }

        #endregion
    }
}

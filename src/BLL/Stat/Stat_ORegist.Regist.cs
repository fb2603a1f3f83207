/*
 * Serves outpatient registration and appointment reports and their lookup lists. The dictionary
 * methods read one hospital's registration types, time slices and the distinct registration IDs
 * found in Regist_Master. The registration report picks an item column. When a known group key is
 * given, it first queries that group's distinct values and turns each value into a parameterized
 * sum column. The appointment report instead hands its item and group to StatSql.SubTotal. Both
 * reports bind @HospitalID and append the caller's condition to a FROM clause ending in the
 * hospital filter.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using DAL;

namespace BLL.Stat
{
    /// <summary>
    /// 门诊挂号统计：挂号（Regist_Master）、挂号预约（Regist_Appoint）与其字典（时段、出诊类别）。
    /// </summary>
    public static partial class Stat_ORegist
    {
        #region 字典

        /// <summary>出诊类别（registtype）</summary>
        public static DataTable Get_RegistType(string strHospitalID)
        {
            return CBase.myDataTable("select RegistType as registtype from Regist_Type where HospitalID=@HospitalID order by RegistType",
                "@HospitalID", strHospitalID);
        }

        /// <summary>门诊时段（timename），按开始时间排</summary>
        public static DataTable Get_TimeSlice(string strHospitalID)
        {
            return CBase.myDataTable("select TimeName as timename from Regist_TimeSlice where HospitalID=@HospitalID order by StartTime, TimeName",
                "@HospitalID", strHospitalID);
        }

        /// <summary>挂号类别（registid）：挂号记录中出现过的</summary>
        public static DataTable Get_RegistID(string strHospitalID)
        {
            // Values come from recorded registrations rather than a dictionary, so only IDs
            // already used appear, and null IDs are left out.
            return CBase.myDataTable("select distinct RegistID as registid from Regist_Master where HospitalID=@HospitalID and RegistID is not null order by RegistID",
                "@HospitalID", strHospitalID);
        }

        #endregion

        #region 门诊挂号

        private static readonly Hashtable RegistItems = new Hashtable
        {
            { "DEPT", "d.DeptName |科室|" },
            { "ONDUTYDOCTOR", "d.DeptName |科室|, w.Name |医生|" },
            { "REGISTID", "r.RegistID |挂号类别|" },
            { "REGISTTYPE", "r.RegistType |出诊类别|" },
            { "TIMESLICE", "r.TimeSlice |时段|" },
            { "FEETYPE", "r.FeeType |费别|" },
            { "SEX", "r.Sex |性别|" },
            { "REGISTOPERATOR", "o.Name |挂号员|" },
            { "REGISTDATE", "convert(varchar(10),r.RegistDate,120) |挂号日期|" },
        };

        /// <summary>
        /// Entries are bare expressions without "|title|" because they are placed inside
        /// isnull(...) and used as the distinct-value column. The pivot column titles come from the
        /// data instead.
        /// </summary>
        private static readonly Hashtable RegistGroups = new Hashtable
        {
            { "DEPT", "d.DeptName" },
            { "REGISTID", "r.RegistID" },
            { "REGISTTYPE", "r.RegistType" },
            { "TIMESLICE", "r.TimeSlice" },
            { "FEETYPE", "r.FeeType" },
            { "SEX", "r.Sex" },
        };

        // 挂号与其收费单据（obill_recipe_detail 按单据汇总成一行，其 Fee 为该次挂号的实收金额）
        private const string RegistFrom = " from Regist_Master r"
            + " left join G_B_Dept d on d.HospitalID=r.HospitalID and d.DeptID=r.DeptID"
            + " left join G_B_Worker w on w.HospitalID=r.HospitalID and w.WorkerID=r.DoctorID"
            + " left join G_B_Worker o on o.HospitalID=r.HospitalID and o.WorkerID=r.RegistOperator"
            + " left join (select hospitalID, oBillID, sum(Fee) as Fee from obill_recipe_detail group by hospitalID, oBillID) obill_recipe_detail"
            + " on obill_recipe_detail.hospitalID=r.HospitalID and obill_recipe_detail.oBillID=r.oBillID"
            + " where r.HospitalID=@HospitalID ";

        /// <summary>
        /// 门诊挂号（门诊接诊）：各统计项目一行，最后一行合计。不分组时列为挂号人次与各项费用；
        /// 分组时分组的各值成列（再加合计列），数值为所选数据项 strType：count(*) 或 1 计人次，其余为求和的费用列。
        /// ListMethod 为 col（分组成列，两页都用此排法）。
        /// </summary>
        public static DataTable Get_Drug_Regist_Master(string hospitalID, string timeType, string sItemValue, string sGroupValue, string strType, string ListMethod, ref string Sqlstr)
        {
            // The item goes through StatSql.Pick with "DEPT" as the default key. The group lookup
            // returns null for any key not in RegistGroups, which keeps the five standard
            // measures.
            string item = StatSql.Pick(RegistItems, sItemValue, "DEPT");
            string group = (string)RegistGroups[sGroupValue.ToUpper()];
            // RegistFrom joins each registration to its bill's Fee summed once per oBillID, so
            // count(*) stays one per registration instead of one per bill line.
            string from = RegistFrom + timeType;
            // parms starts with the hospital pair and gains one pair per group value. The same
            // array then serves both CBase.Inline and the query.
            List<object> parms = new List<object> { "@HospitalID", hospitalID };
            string measures = "count(*) |挂号人次|, sum(r.RegistFee) |挂号费|, sum(r.ClinicFee) |诊疗费|, sum(r.ExtensionFee) |附加费|, sum(obill_recipe_detail.Fee) |实收金额|";
            if (group != null)
            {
                // With "count(*)" the field becomes 1, so each sum counts rows; any other strType
                // is summed as a column expression, with null treated as 0.
                string field = strType.Trim() == "count(*)" ? "1" : strType.Trim();
                // The distinct query uses the same FROM text and condition as the report, so the
                // columns match the rows being summed. Nulls become '' and the values come out
                // sorted, fixing the column order.
                DataTable values = CBase.myDataTable("select distinct isnull(" + group + ",'') as g" + from + " order by g", parms.ToArray());
                measures = "";
                for (int i = 0; i < values.Rows.Count; i++)
                {
                    string v = values.Rows[i]["g"].ToString();
                    // Each value is bound as @g0, @g1 and so on, and an empty value is titled 其他.
                    // Example: group r.Sex with values '', 女 and 男 and strType count(*) gives 其他,
                    // 女 and 男 columns, each counting rows of that sex, then a 合计 column summing 1
                    // per row.
                    measures += "sum(case when isnull(" + group + ",'')=@g" + i + " then isnull(" + field + ",0) else 0 end) |" + (v == "" ? "其他" : v) + "|, ";
                    parms.Add("@g" + i);
                    parms.Add(v);
                }
                measures += "sum(isnull(" + field + ",0)) |合计|";
            }
            // The group is passed as an empty string here because, when set, the pivot columns
            // already split the figures by it.
            string sql = StatSql.SubTotal("", item, measures, from);
            Sqlstr = CBase.Inline(sql, parms.ToArray());
            return CBase.myDataTable(sql, parms.ToArray());
        }

        #endregion

        #region 门诊挂号预约

        private static readonly Hashtable AppointItems = new Hashtable
        {
            { "DEPT", "d.DeptName |科室|" },
            { "ONDUTYDOCTOR", "d.DeptName |科室|, w.Name |医生|" },
            { "REGISTID", "a.RegistID |挂号类别|" },
            { "TIMESLICE", "a.TimeSlice |时段|" },
            { "FEETYPE", "a.FeeType |费别|" },
            { "SEX", "a.Sex |性别|" },
            { "APPOINTPERSON", "p.Name |预约登记人|" },
            { "VISITDATE", "convert(varchar(10),a.VisitDate,120) |就诊日期|" },
        };

        private static readonly Hashtable AppointGroups = new Hashtable
        {
            { "DEPT", "d.DeptName |科室|" },
            { "REGISTID", "a.RegistID |挂号类别|" },
            { "TIMESLICE", "a.TimeSlice |时段|" },
            { "FEETYPE", "a.FeeType |费别|" },
            { "SEX", "a.Sex |性别|" },
        };

        private const string AppointFrom = " from Regist_Appoint a"
            + " left join G_B_Dept d on d.HospitalID=a.HospitalID and d.DeptID=a.DeptID"
            + " left join G_B_Worker w on w.HospitalID=a.HospitalID and w.WorkerID=a.DoctorID"
            + " left join G_B_Worker p on p.HospitalID=a.HospitalID and p.WorkerID=a.AppointRegistPerson"
            + " where a.HospitalID=@HospitalID ";

        /// <summary>门诊挂号预约：按统计项目与分组汇总预约、已挂号、未挂号人次，带小计与合计</summary>
        public static DataTable Get_Drug_RegistAppoint_Master(string hospitalID, string con, string strSItem, string strGroup)
        {
            string item = (string)AppointItems[strSItem.ToUpper()] ?? (string)AppointItems["DEPT"];
            string group = (string)AppointGroups[strGroup.ToUpper()] ?? "";
            // Any RegistFlag other than '1', null included, counts as not registered. Example:
            // flags '1', '0' and null give 预约人次 3, 已挂号人次 1 and 未挂号人次 2.
            string sql = StatSql.SubTotal(group, item,
                "count(*) |预约人次|, sum(case when a.RegistFlag='1' then 1 else 0 end) |已挂号人次|, sum(case when a.RegistFlag='1' then 0 else 1 end) |未挂号人次|",
                AppointFrom + con);
            return CBase.myDataTable(sql, "@HospitalID", hospitalID);
        }

        #endregion
    }
}

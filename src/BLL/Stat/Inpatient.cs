/*
 * Shared pieces for inpatient statistics SQL. They are a fixed join text from admission records
 * (alias a) to patients, departments, doctors and occupations; code tables that map upper-case
 * codes to "expression |title|" columns; and builders for visit-based and cost-based from clauses.
 * Column resolves a code against the report's own table first and then against Items. SubTotal
 * uses it to pick the item and group columns, passes them to StatSql.SubTotal, and runs the text
 * with @HospitalID.
 */
using System.Collections;
using System.Data;
using DAL;

namespace BLL.Stat
{
    /// <summary>
    /// 住院统计公用部分：住院记录 Pat_Admission_Info（别名 a，病案首页）与病人 p、科室（入院 ad、入院病区 aw、出院 dd、出院病区 dw）、
    /// 医生（主治 wa、住院 wo）、职业 oc 的连接，按住院记录的统计项目与分组，以及小计/合计形状的统计。
    /// </summary>
    internal static class Inpatient
    {
        /// <summary>
        /// Every join except the patient join is a left join, so admissions with an unknown
        /// department, doctor or occupation still count, with NULL names. The patient join is
        /// inner, so admissions without a patient row are dropped.
        /// </summary>
        internal const string Joins = " inner join Pat_Master_Info p on p.hospitalID=a.hospitalID and p.PatientID=a.PatientID"
            + " left join G_B_Dept ad on ad.HospitalID=a.hospitalID and ad.DeptID=a.AdmissionDept"
            + " left join G_B_Dept aw on aw.HospitalID=a.hospitalID and aw.DeptID=a.AdmissionWard"
            + " left join G_B_Dept dd on dd.HospitalID=a.hospitalID and dd.DeptID=a.DischargeDept"
            + " left join G_B_Dept dw on dw.HospitalID=a.hospitalID and dw.DeptID=a.DischargeWard"
            + " left join G_B_Worker wa on wa.HospitalID=a.hospitalID and wa.WorkerID=a.AttendDoctor"
            + " left join G_B_Worker wo on wo.HospitalID=a.hospitalID and wo.WorkerID=a.OnDutyDoctor"
            + " left join G_S_Occupation oc on oc.OccupationCode=a.Occupation";

        /// <summary>住院记录的统计项目（统计项目与分组共用）</summary>
        internal static readonly Hashtable Items = new Hashtable
        {
            { "ADMISSIONDEPT", "ad.DeptName |入院科室|" },
            { "ADMISSIONWARD", "aw.DeptName |入院病区|" },
            { "DISCHARGEDEPT", "dd.DeptName |出院科室|" },
            { "DISCHARGEWARD", "dw.DeptName |出院病区|" },
            { "ATTENDDOCTOR", "wa.Name |主治医师|" },
            { "ONDUTYDOCTOR", "wo.Name |住院医师|" },
            { "FEETYPE", "a.FeeType |费别|" },
            { "SEX", "p.Sex |性别|" },
            { "MARRIAGE", "a.Marriage |婚姻|" },
            { "OCCUPATION", "oc.OccupationName |职业|" },
            { "NATION", "a.Nation |民族|" },
            { "NATIVE", "a.Native |籍贯|" },
            { "BLOODTYPE", "a.BloodType |血型|" },
            { "ADMISSIONTYPE", "a.AdmissionType |入院途径|" },
            { "ILLNESSSTATE", "a.ADMIllnessState |入院病情|" },
            { "ADMISSIONAIM", "a.AdmissionAim |入院目的|" },
            { "DISCHARGETYPE", "a.DischargeType |出院方式|" },
            { "PATIENT", "a.PatientID |病人ID|, p.Name |姓名|" },
        };

        /// <summary>实体表 table（别名 alias）按住院流水号连住院记录及其连接</summary>
        internal static string Visit(string table, string alias)
        {
            // For example, Visit("pat_cost_detail", "c") gives " from pat_cost_detail c inner join
            // Pat_Admission_Info a on a.hospitalID=c.hospitalID and a.VisitID=c.VisitID" followed
            // by Joins. Rows without a matching admission are dropped.
            return " from " + table + " " + alias + " inner join Pat_Admission_Info a on a.hospitalID=" + alias + ".hospitalID and a.VisitID=" + alias + ".VisitID" + Joins;
        }

        /// <summary>住院费用 pat_cost_detail（c）的统计项目：开单科室 od、开单医生 ow、执行科室 pd、价表类别</summary>
        internal static readonly Hashtable CostItems = new Hashtable
        {
            { "ORDERDEPT", "od.DeptName |开单科室|" },
            { "ORDERDOCTOR", "ow.Name |开单医生|" },
            { "PERFORMDEPT", "pd.DeptName |执行科室|" },
            { "PRICECLASS", "c.PriceClass |价表类别|" },
        };

        /// <summary>住院费用连住院记录、开单科室与医生、执行科室，joins 为另加的连接；至 where c.hospitalID=@HospitalID 止</summary>
        internal static string Cost(string joins)
        {
            // The text ends in a where clause on c.hospitalID, so callers append further
            // conditions starting with and.
            return Visit("pat_cost_detail", "c")
                + " left join G_B_Dept od on od.HospitalID=c.hospitalID and od.DeptID=c.OrderDept"
                + " left join G_B_Worker ow on ow.HospitalID=c.hospitalID and ow.WorkerID=c.OrderDoctor"
                + " left join G_B_Dept pd on pd.HospitalID=c.hospitalID and pd.DeptID=c.PerformDept"
                + joins + " where c.hospitalID=@HospitalID ";
        }

        /// <summary>统计项目或分组的列表：先查本报表的项目，再查住院记录的；未知或 no 时为 null</summary>
        internal static string Column(Hashtable own, string code)
        {
            // The code is upper-cased before lookup, so "sex" and "SEX" find the same entry. A
            // null code becomes an empty key.
            string key = (code ?? "").ToUpper();
            // When both tables hold the key, the report's own entry wins. A null own table skips
            // straight to Items.
            return (string)(own == null ? null : own[key]) ?? (string)Items[key];
        }

        /// <summary>
        /// 按统计项目（未知时用 dflt）与分组汇总 measures，带小计与合计；from 为 from/join/where（含 @HospitalID），con 为页面的条件。
        /// sql 返回可单独再执行的文本。
        /// </summary>
        internal static DataTable SubTotal(string h, string con, string item, string group, Hashtable own, string dflt, string measures, string from, out string sql)
        {
            // A missing group becomes "", so there is no grouping. A missing item falls back to
            // the dflt column. If dflt is also unknown, the item is null, which StatSql.Columns
            // treats as an empty list. The page condition is appended right after from, so from
            // must already end in its where clause.
            string text = StatSql.SubTotal(Column(own, group) ?? "", Column(own, item) ?? Column(own, dflt), measures, from + con);
            sql = CBase.Inline(text, "@HospitalID", h);
            return CBase.myDataTable(text, "@HospitalID", h);
        }
    }
}

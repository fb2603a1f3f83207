/*
 * Builds two outpatient doctor reports, consultations and prescription charges, from fixed SQL
 * fragments. Each report looks up the caller's item and group keys, upper-cased, in a pair of
 * Hashtables of "expression |title|" columns. An unknown item key falls back to a default, and an
 * unknown group key yields an empty group string. The caller's condition text is appended to a
 * FROM clause ending in the hospital filter, and StatSql.SubTotal composes the query. That query
 * runs with @HospitalID as a parameter, while CBase.Inline, given the same pair, produces the SQL
 * text returned to the caller.
 */
using System.Collections;
using System.Data;
using DAL;

namespace BLL.Stat
{
    /// <summary>
    /// 门诊医生统计：门诊会诊（oDoct_Consultation）与医生开方费用（obill_recipe_*）。
    /// </summary>
    public static partial class Stat_ODoct
    {
        #region 门诊会诊

        /// <summary>
        /// The doctor entries list the department column first, so each doctor appears under a
        /// department. Lookups upper-case the caller's key, which is why every key here is written
        /// in upper case.
        /// </summary>
        private static readonly Hashtable ConsultationItems = new Hashtable
        {
            { "CONSULTATIONDEPT", "cd.DeptName |会诊科室|" },
            { "CONSULTATIONDOCTOR", "cd.DeptName |会诊科室|, cw.Name |会诊医生|" },
            { "TITLE", "t.TitleName |职称|" },
            { "APPLYDEPT", "ad.DeptName |申请科室|" },
            { "APPLYDOCTOR", "ad.DeptName |申请科室|, aw.Name |申请医生|" },
            { "FEETYPE", "c.FeeType |费别|" },
            { "SEX", "c.Sex |性别|" },
        };

        /// <summary>
        /// Holds only single-column entries, so grouping by a doctor is not possible and a doctor
        /// key falls to the empty group.
        /// </summary>
        private static readonly Hashtable ConsultationGroups = new Hashtable
        {
            { "CONSULTATIONDEPT", "cd.DeptName |会诊科室|" },
            { "APPLYDEPT", "ad.DeptName |申请科室|" },
            { "TITLE", "t.TitleName |职称|" },
            { "FEETYPE", "c.FeeType |费别|" },
            { "SEX", "c.Sex |性别|" },
        };

        /// <summary>
        /// Left joins keep consultations whose department, doctor or title is missing. The title
        /// comes from the consulting doctor cw, so TITLE splits by the consultant's title rather
        /// than the applicant's. The trailing space lets the appended timeType start with "and".
        /// </summary>
        private const string ConsultationFrom = " from oDoct_Consultation c"
            + " left join G_B_Dept cd on cd.HospitalID=c.HospitalID and cd.DeptID=c.ConsultationDept"
            + " left join G_B_Worker cw on cw.HospitalID=c.HospitalID and cw.WorkerID=c.ConsultationDoctor"
            + " left join G_S_Title t on t.TitleCode=cw.TitleCode"
            + " left join G_B_Dept ad on ad.HospitalID=c.HospitalID and ad.DeptID=c.ApplyDept"
            + " left join G_B_Worker aw on aw.HospitalID=c.HospitalID and aw.WorkerID=c.ApplyDoctor"
            + " where c.HospitalID=@HospitalID ";

        /// <summary>
        /// 门诊会诊：按统计项目与分组（no 为不分组）汇总会诊人次与会诊费用，带小计与合计。timeType 为条件片段。
        /// </summary>
        public static DataTable Get_ODoct_Consultation_Master(string hospitalID, string timeType, string sItemValue, string sGroupValue, ref string sqlStr)
        {
            // sItemValue and sGroupValue must be non-null because ToUpper is called on them. Any
            // group key not in ConsultationGroups, "no" included, yields an empty group string.
            string item = (string)ConsultationItems[sItemValue.ToUpper()] ?? (string)ConsultationItems["CONSULTATIONDEPT"];
            string group = (string)ConsultationGroups[sGroupValue.ToUpper()] ?? "";
            string sql = StatSql.SubTotal(group, item, "count(*) |会诊人次|, sum(c.Fee) |会诊费用|", ConsultationFrom + timeType);
            sqlStr = CBase.Inline(sql, "@HospitalID", hospitalID);
            return CBase.myDataTable(sql, "@HospitalID", hospitalID);
        }

        #endregion

        #region 开方费用

        /// <summary>
        /// PRICECODE reads price_list.Name, which FeeFrom joins as the price row valid on the
        /// recipe master's visitDate. Prescriptions with no such price row still count, with a null
        /// item name.
        /// </summary>
        private static readonly Hashtable FeeItems = new Hashtable
        {
            { "ORDERDEPT", "od.DeptName |开单科室|" },
            { "ORDERDOCTOR", "od.DeptName |开单科室|, ow.Name |开单医生|" },
            { "PERFORMDEPT", "pd.DeptName |执行科室|" },
            { "RECKONCLASS", "obill_recipe_detail.PriceClass |核算类别|" },
            { "PRICECODE", "price_list.Name |收费项目|" },
            { "FEETYPE", "obill_master.FeeType |费别|" },
        };

        /// <summary>
        /// Offers the item keys minus ORDERDOCTOR and PRICECODE; any other Group value yields an
        /// empty group string.
        /// </summary>
        private static readonly Hashtable FeeGroups = new Hashtable
        {
            { "ORDERDEPT", "od.DeptName |开单科室|" },
            { "PERFORMDEPT", "pd.DeptName |执行科室|" },
            { "RECKONCLASS", "obill_recipe_detail.PriceClass |核算类别|" },
            { "FEETYPE", "obill_master.FeeType |费别|" },
        };

        // 开方明细：单据主表、价表（就诊日有效的一行）、挂号（时段、性别、年龄）、科室与医生
        private const string FeeFrom = " from obill_recipe_detail"
            + " inner join obill_recipe_master on obill_recipe_master.hospitalID=obill_recipe_detail.hospitalID and obill_recipe_master.VisitNo=obill_recipe_detail.VisitNo"
            + " and obill_recipe_master.RecipeNo=obill_recipe_detail.RecipeNo and obill_recipe_master.oBillID=obill_recipe_detail.oBillID"
            + " inner join obill_master on obill_master.hospitalID=obill_recipe_detail.hospitalID and obill_master.oBillID=obill_recipe_detail.oBillID"
            + " left join price_list on price_list.class=obill_recipe_detail.PriceClass and price_list.code=obill_recipe_detail.PriceCode"
            + " and price_list.Specification=obill_recipe_detail.PriceSpec and price_list.Unit=obill_recipe_detail.Unit"
            + " and price_list.StartDate<=obill_recipe_master.visitDate and (price_list.StopDate>obill_recipe_master.visitDate or price_list.StopDate is null)"
            + " left join Regist_Master r on r.HospitalID=obill_recipe_master.hospitalID and r.VisitNo=obill_recipe_master.VisitNo"
            + " left join G_B_Dept od on od.HospitalID=obill_recipe_master.hospitalID and od.DeptID=obill_recipe_master.OrderDept"
            + " left join G_B_Worker ow on ow.HospitalID=obill_recipe_master.hospitalID and ow.WorkerID=obill_recipe_master.OrderDoctor"
            + " left join G_B_Dept pd on pd.HospitalID=obill_recipe_master.hospitalID and pd.DeptID=obill_recipe_master.PerformDept"
            + " where obill_recipe_detail.hospitalID=@HospitalID ";

        /// <summary>
        /// 门诊医生开方费用：按统计项目与分组汇总数量、应收费用、实收费用，带小计与合计。
        /// ListMethod 为 row（分组为行，本报表唯一的排法）；flag 1 为门诊收费处方。
        /// </summary>
        public static DataTable Get_oDoctFeeInfo(string HospitalID, string Con, string SItem, string Group, string ListMethod, int flag, out string sql)
        {
            // Each detail joins its recipe master on four keys and its obill_master by oBillID.
            // Regist_Master r supplies no column and is reachable only from conditions in Con. An
            // unknown SItem falls back to ORDERDEPT.
            string item = (string)FeeItems[SItem.ToUpper()] ?? (string)FeeItems["ORDERDEPT"];
            string group = (string)FeeGroups[Group.ToUpper()] ?? "";
            string select = StatSql.SubTotal(group, item,
                "convert(float,sum(obill_recipe_detail.Amount)) |数量|, convert(float,sum(obill_recipe_detail.cost)) |应收费用|, convert(float,sum(obill_recipe_detail.Fee)) |实收费用|",
                FeeFrom + Con);
            // Both calls get the same parameter pair, so the text returned in sql describes the
            // query that actually runs.
            sql = CBase.Inline(select, "@HospitalID", HospitalID);
            return CBase.myDataTable(select, "@HospitalID", HospitalID);
        }

        #endregion
    }
}

/*
 * Builds prepayment reports for one hospital from a single derived table that stacks deposit and
 * refund rows with outpatient deduction rows. The three public reports differ only in the kinds
 * they select and the measures they sum. PrepayTable resolves the item and group keys, builds the
 * header text and the SQL through StatSql, and runs the query with @HospitalID. Two lookups supply
 * hospital IDs and payment types.
 */
using System.Collections;
using System.Data;
using DAL;

namespace BLL.Stat
{
    /// <summary>
    /// 预交金收退：交退费（Pat_Prepayment，Kind 1）与门诊扣款（Pat_OPrepayment，Kind 2）写成一个派生表 p，
    /// 查询页的条件写作 p.列（病人费别 pm.FeeType）。
    /// </summary>
    public static partial class Stat_Prepay
    {
        /// <summary>各医院（hospitalid）</summary>
        public static DataTable Get_HospitalID()
        {
            // Hospitals are taken from department rows, so a hospital appears once it has at least
            // one department.
            return CBase.myDataTable("select distinct HospitalID as hospitalid from G_B_Dept order by HospitalID");
        }

        /// <summary>医院的结算方式（paymenttype）</summary>
        public static DataTable Get_PaymentType(string strHospitalID)
        {
            return CBase.myDataTable("select PaymentType as paymenttype from G_B_payment_type where HospitalID=@HospitalID order by PaymentType", "@HospitalID", strHospitalID);
        }

        /// <summary>
        /// One table serves as both the item list and the group list, so any key may be used for
        /// either.
        /// </summary>
        private static readonly Hashtable PrepayColumns = new Hashtable
        {
            { "OPERATOR", "op.Name |操作员|" },
            { "PAYMENTTYPE", "p.PaymentType |支付方式|" },
            { "FEETYPE", "pm.FeeType |费别|" },
            { "HANDLETYPE", "p.HandleType |交退类型|" },
            { "FEEDATE", "convert(varchar(10),p.FeeDate,120) |日期|" },
        };

        /// <summary>
        /// union all keeps every row, duplicates included. Deduction rows carry the fixed
        /// HandleType '门诊扣款' with null PaymentType and Bank, so grouping by PAYMENTTYPE puts them
        /// under null.
        /// </summary>
        private const string PrepayFrom = " from (select hospitalID, PatientID, HandleType, PaymentType, Bank, OperatorNo, FeeDate, CheckoutDate, Fee, 1 as Kind from Pat_Prepayment"
            + " union all select hospitalID, PatientID, '门诊扣款', null, null, OperatorNo, FeeDate, CheckoutDate, Fee, 2 from Pat_OPrepayment) p"
            + " left join Pat_Master_Info pm on pm.hospitalID=p.hospitalID and pm.PatientID=p.PatientID"
            + " left join G_B_Worker op on op.HospitalID=p.hospitalID and op.WorkerID=p.OperatorNo"
            + " where p.hospitalID=@HospitalID ";

        private static DataTable PrepayTable(string strHospitalID, string strDate, string strSItem, string strGroup, string kinds, string measures, out string strHeader, out string selSql)
        {
            // A null or unknown item key falls back to OPERATOR, and a null or unknown group key
            // to an empty string.
            string item = (string)PrepayColumns[(strSItem ?? "").ToUpper()] ?? (string)PrepayColumns["OPERATOR"];
            string group = (string)PrepayColumns[(strGroup ?? "").ToUpper()] ?? "";
            // Example: strGroup "feetype" with an unknown strSItem gives the 费别 title, a comma,
            // then the 操作员 title.
            strHeader = (group == "" ? "" : StatSql.Columns(group)[0][1] + ",") + StatSql.Columns(item)[0][1];
            // The hospital filter's trailing space separates it from "and p.Kind in (...)". The
            // kinds list goes into the SQL as given, and strDate follows as extra condition text.
            string sql = StatSql.SubTotal(group, item, measures, PrepayFrom + "and p.Kind in (" + kinds + ") " + strDate);
            selSql = CBase.Inline(sql, "@HospitalID", strHospitalID);
            return CBase.myDataTable(sql, "@HospitalID", strHospitalID);
        }

        /// <summary>交退费：人次、费用（退款为负），带小计与合计</summary>
        public static DataTable Get_Prepay_Prepay_Master(string strHospitalID, string strDate, string strSItem, string strGroup, out string selSql)
        {
            string header;
            return PrepayTable(strHospitalID, strDate, strSItem, strGroup, "1", "count(*) |人次|, sum(p.Fee) |费用|", out header, out selSql);
        }

        /// <summary>门诊扣款：人次、费用，带小计与合计</summary>
        public static DataTable Get_Prepay_OPrepay_Master(string strHospitalID, string strDate, string strSItem, string strGroup, out string selSql)
        {
            string header;
            return PrepayTable(strHospitalID, strDate, strSItem, strGroup, "2", "count(*) |人次|, sum(p.Fee) |费用|", out header, out selSql);
        }

        /// <summary>交退费与门诊扣款：收退费（人次、费用）、扣款（人次、费用）、结余费用；strHeader 为表头的“分组标题,项目标题”或“项目标题”</summary>
        public static DataTable Get_Prepay_PrepayOPrepay_Master(string strHospitalID, string strDate, string strSItem, string strGroup, out string strHeader, out string selSql)
        {
            // Kind 1 fees add to the balance and Kind 2 fees subtract from it. Example: a 500
            // deposit, a -100 refund and an 80 deduction give 收退费用 400, 扣款费用 80 and 结余费用 320.
            return PrepayTable(strHospitalID, strDate, strSItem, strGroup, "1,2",
                "sum(case when p.Kind=1 then 1 else 0 end) |收退人次|, sum(case when p.Kind=1 then p.Fee else 0 end) |收退费用|,"
                + " sum(case when p.Kind=2 then 1 else 0 end) |扣款人次|, sum(case when p.Kind=2 then p.Fee else 0 end) |扣款费用|,"
                + " sum(case when p.Kind=1 then p.Fee else -p.Fee end) |结余费用|", out strHeader, out selSql);
        }
    }
}

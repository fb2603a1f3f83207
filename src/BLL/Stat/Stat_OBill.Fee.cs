/*
 * Produces the fee reports. The outpatient and inpatient fee reports build their fee fact derived
 * table f and pass it through FactFrom to FeeTable. The hospital-wide report stacks the outpatient
 * and inpatient facts with union all and keeps the two sources in separate measure columns. The
 * settlement report runs its own joins over settlement masters and their fee lines. Each report
 * writes a display copy of its SQL with CBase.Inline, and all except the settlement report also
 * run the parameterized text.
 */
using System.Collections;
using System.Data;
using DAL;

namespace BLL.Stat
{
    /// <summary>全院收费统计（门诊、住院或两者）与住院病人费用结算统计</summary>
    public static partial class Stat_OBill
    {
        /// <summary>结算方式：flag 为 G_B_payment_type.UseFlag（1 门诊，2 住院）</summary>
        public static DataTable Get_PaymentType(string HospitalID, int flag)
        {
            // flag is compared with UseFlag as a parameter, so only payment types registered for
            // that use are returned.
            return CBase.myDataTable("select PaymentType as paymentType from G_B_payment_type where HospitalID=@HospitalID and UseFlag=@Flag order by PaymentType",
                "@HospitalID", HospitalID, "@Flag", flag);
        }

        /// <summary>门诊收费：全部门诊收费明细（收费与挂号），条件 sOBillCon，数值为 sdataField 之和</summary>
        public static DataTable Get_OBill_Fee(string sHospitalID, string sOBillCon, string sSItem, string sGroup, string sListMethod, string sdataField, ref string sSql)
        {
            // Unlike Get_OBillInfo, no BillType filter is added, so both charge and registration
            // bills are counted.
            string from = FactFrom(OBillFact(sdataField)) + " where f.HospitalID=@HospitalID " + sOBillCon;
            return FeeTable(from, sSItem, sGroup, sdataField, sListMethod, ref sSql, "@HospitalID", sHospitalID);
        }

        /// <summary>住院收费：同 Get_IBillInfo</summary>
        public static DataTable Get_IBill_Fee(string sHospitalID, string sIBillCon, string sSItem, string sGroup, string sListMethod, string sDateType, ref string sSql, string sdataField)
        {
            // The argument order differs: dataField and sDateType swap places when passed to
            // Get_IBillInfo.
            return Get_IBillInfo(sHospitalID, sIBillCon, sSItem, sGroup, sListMethod, ref sSql, sdataField, sDateType);
        }

        /// <summary>
        /// 全院收费：门诊收费明细（条件 sOBillCon）与住院收费明细（条件 sIBillCon，按 sDateType 记账或结算）相接，
        /// 费用、应收费用各分门诊、住院、小计三列，带小计与合计；strItem 为表头的“分组标题,项目标题”或“项目标题”。两种费用都列出，sdataField 不用。
        /// </summary>
        public static DataTable Get_Fee(string sHospitalID, string sOBillCon, string sIBillCon, string sSItem, string sGroup, ref string strItem, string sListMethod,
            string sDateType, ref string sSql, string sdataField)
        {
            // An unknown or empty item code falls back to ordering department. An unknown group
            // gives an empty string, meaning no group.
            string item = FeeColumn(sSItem) ?? FeeColumns["ORDERDEPT"].ToString();
            string group = FeeColumn(sGroup) ?? "";
            // The header takes the title of the first column in each fragment. For group OPERATOR
            // and item ORDERDEPT it becomes "收款员,开单科室".
            strItem = (group == "" ? "" : StatSql.Columns(group)[0][1] + ",") + StatSql.Columns(item)[0][1];
            // Each branch filters its own rows with its own condition and shares the single
            // @HospitalID parameter. Outpatient rows carry their fee in oFee and 0 in iFee, and
            // inpatient rows the reverse. sum(f.Fee) is therefore the sum of both columns. v is
            // null in both branches because no single measure is chosen.
            string fact = "select " + FactColumns + ", Fee as oFee, Cost as oCost, 0 as iFee, 0 as iCost from (" + OBillFact("null") + ") f where f.HospitalID=@HospitalID " + sOBillCon
                + " union all select " + FactColumns + ", 0, 0, Fee, Cost from (" + IBillFact(sDateType, sSItem, "null") + ") f where f.HospitalID=@HospitalID " + sIBillCon;
            // The six measures are fixed, so sdataField plays no part in the result.
            string text = StatSql.SubTotal(group, item, "sum(f.oFee) |门诊费用|, sum(f.iFee) |住院费用|, sum(f.Fee) |费用小计|,"
                + " sum(f.oCost) |门诊应收费用|, sum(f.iCost) |住院应收费用|, sum(f.Cost) |应收费用小计|", FactFrom(fact));
            // sSql receives a display copy with the hospital value written in. The query itself
            // still runs with the parameter.
            sSql = CBase.Inline(text, "@HospitalID", sHospitalID);
            return CBase.myDataTable(text, "@HospitalID", sHospitalID);
        }

        /// <summary>
        /// Aliases refer to the joins built in Get_Cost_Settle, so these fragments only fit that
        /// query.
        /// </summary>
        private static readonly Hashtable SettleColumns = new Hashtable
        {
            { "PATIENT", "pm.Name |病人|" },
            { "FEETYPE", "pm.FeeType |费别|" },
            { "OPERATOR", "op.Name |收款员|" },
            { "PRICECLASS", "pc.className |收费类别|" },
            { "MRFEECLASS", "price_list.MRFeeClass |病案费用分类|" },
            { "ACCOUNTANTCLASS", "price_list.AccountantClass |会计科目|" },
            { "SETTLEDATE", "convert(varchar(10),s.SettleDate,120) |结算日期|" },
        };

        /// <summary>
        /// 住院病人费用结算：结算单 s、其费用 v、病人 pm、结算时有效的价表、结算方式 sp（多种时取其一），条件 strCon；
        /// 结算次数、数量、应收费用、实收费用，带小计与合计。
        /// </summary>
        public static DataTable Get_Cost_Settle(string strHospitalID, string strCon, string txt_ststItem, string txt_StatGroup)
        {
            // Codes are matched case-insensitively. An unknown or null item becomes fee type, and
            // an unknown group becomes no group.
            string item = (string)SettleColumns[(txt_ststItem ?? "").ToUpper()] ?? (string)SettleColumns["FEETYPE"];
            string group = (string)SettleColumns[(txt_StatGroup ?? "").ToUpper()] ?? "";
            // Each settlement joins to many fee lines, so settlements are counted with
            // count(distinct s.InvoiceNo). A settlement with 3 fee lines adds 1 to 结算次数 but 3
            // lines to the sums. sp holds one row per invoice, so joining it does not multiply fee
            // lines. Its PaymentType is in scope for strCon.
            return CBase.myDataTable(StatSql.SubTotal(group, item,
                "count(distinct s.InvoiceNo) |结算次数|, sum(v.amount) |数量|, sum(v.Cost) |应收费用|, sum(v.Fee) |实收费用|",
                " from Pat_Cost_Settle_Master s"
                + " inner join PatCost_Vs_SettleMaster v on v.hospitalID=s.hospitalID and v.InvoiceNo=s.InvoiceNo"
                + " left join Pat_Master_Info pm on pm.hospitalID=s.hospitalID and pm.PatientID=s.PatientID"
                + " left join G_B_Worker op on op.HospitalID=s.hospitalID and op.WorkerID=s.OperatorNo"
                + " left join G_B_Price_Class pc on pc.HospitalID=s.hospitalID and pc.classCode=v.PriceClass"
                + " left join (select hospitalID, InvoiceNo, min(PaymentType) as PaymentType from Pat_Cost_Settle_Payment group by hospitalID, InvoiceNo) sp"
                + " on sp.hospitalID=s.hospitalID and sp.InvoiceNo=s.InvoiceNo"
                + " left join price_list on price_list.class=v.PriceClass and price_list.code=v.PriceCode and price_list.Specification=v.Pricespec and price_list.Unit=v.unit"
                + " and price_list.StartDate<=s.SettleDate and (price_list.StopDate>s.SettleDate or price_list.StopDate is null)"
                + " where s.hospitalID=@HospitalID " + strCon), "@HospitalID", strHospitalID);
        }
    }
}

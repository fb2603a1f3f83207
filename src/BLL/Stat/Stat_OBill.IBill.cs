/*
 * Supplies the department lists for the registration and charge pages and the inpatient side of
 * the fee statistics. IBillFact picks one of three inpatient sources by date type and item, then
 * maps it onto the common fact columns through Fact. Get_IBillInfo wraps that fact with FactFrom
 * and a hospital filter and passes it to FeeTable. The checkout report reuses CheckOutTable over
 * the inpatient checkout table.
 */
using System.Data;
using DAL;

namespace BLL.Stat
{
    /// <summary>住院收费、住院收费结账统计与挂号收费页的科室字典</summary>
    public static partial class Stat_OBill
    {
        /// <summary>开单科室：临床科室（deptID, deptName, wangCode, phoneticCode）</summary>
        public static DataTable Get_OrderDept(string strHospitalID)
        {
            // Only departments with ClinicFlag '1' are offered as ordering departments.
            return CBase.myDataTable("select DeptID as deptID, DeptName as deptName, WangCode as wangCode, PhoneticCode as phoneticCode from G_B_Dept"
                + " where HospitalID=@HospitalID and ClinicFlag='1' order by DeptID", "@HospitalID", strHospitalID);
        }

        /// <summary>执行科室：医院的全部科室（deptID, deptName, wangCode, phoneticCode）</summary>
        public static DataTable Get_PerformDept(string strHospitalID)
        {
            // No flag filter is applied, so every department of the hospital can be a performing
            // department.
            return CBase.myDataTable("select DeptID as deptID, DeptName as deptName, WangCode as wangCode, PhoneticCode as phoneticCode from G_B_Dept"
                + " where HospitalID=@HospitalID order by DeptID", "@HospitalID", strHospitalID);
        }

        /// <summary>
        /// 住院收费明细 f：按记账日期（BillDate）取费用明细 pat_cost_detail，FeeDate 为记账日期；否则取已结算的费用 PatCost_Vs_SettleMaster，
        /// FeeDate 为结算日期；按结算方式统计时取结算单的各结算方式 Pat_Cost_Settle_Payment。
        /// </summary>
        private static string IBillFact(string dateType, string sItem, string value)
        {
            // {0} is the source table's name. In price, {1} is the date at which a price_list row
            // must be in force.
            const string patient = " left join Pat_Master_Info on Pat_Master_Info.hospitalID={0}.hospitalID and Pat_Master_Info.PatientID={0}.PatientID";
            const string price = " left join price_list on price_list.class={0}.PriceClass and price_list.code={0}.PriceCode"
                + " and price_list.Specification={0}.Pricespec and price_list.Unit={0}.unit and price_list.StartDate<={1} and (price_list.StopDate>{1} or price_list.StopDate is null)";
            // The settle text uses Replace rather than Format, so the BillDate branch can also
            // turn inner into left.
            const string settle = " inner join Pat_Cost_Settle_Master on Pat_Cost_Settle_Master.hospitalID={0}.hospitalID and Pat_Cost_Settle_Master.InvoiceNo={0}.InvoiceNo";
            // The comparison is case-sensitive. Any other value, including null, takes the settled
            // branches below.
            if (dateType == "BillDate")
            {
                // The left join keeps detail rows that are not yet settled, and their CheckoutDate
                // is null. FeeDate is BillDate, while BillType, VisitDate and PaymentType are
                // null. BillDate is checked first, so a payment-type item still reads detail rows
                // here.
                return Fact("from pat_cost_detail" + settle.Replace("inner", "left").Replace("{0}", "pat_cost_detail") + string.Format(patient, "pat_cost_detail")
                    + string.Format(price, "pat_cost_detail", "pat_cost_detail.BillDate"),
                    "pat_cost_detail.hospitalID", "null", "pat_cost_detail.BillDate", "null", "Pat_Cost_Settle_Master.CheckoutDate",
                    "pat_cost_detail.OrderDept", "pat_cost_detail.OrderDoctor", "pat_cost_detail.PerformDept", "pat_cost_detail.OperatorNo", "Pat_Master_Info.FeeType",
                    "pat_cost_detail.PatientID", "pat_cost_detail.Ward", "pat_cost_detail.PriceClass", "pat_cost_detail.PriceCode", "price_list.InvoiceClass",
                    "price_list.ReckonClass", "null", "pat_cost_detail.amount", "pat_cost_detail.Cost", "pat_cost_detail.Fee", value);
            }
            // The payment-type item is matched case-insensitively. Each payment line becomes a row
            // whose Fee fills both Cost and Fee, and Amount is null. The department and price
            // columns are also null, so conditions on them match no rows.
            if ((sItem ?? "").ToUpper() == "PAYMENTTYPE")
            {
                return Fact("from Pat_Cost_Settle_Payment" + settle.Replace("{0}", "Pat_Cost_Settle_Payment") + string.Format(patient, "Pat_Cost_Settle_Master"),
                    "Pat_Cost_Settle_Payment.hospitalID", "null", "Pat_Cost_Settle_Master.SettleDate", "null", "Pat_Cost_Settle_Master.CheckoutDate",
                    "null", "null", "null", "Pat_Cost_Settle_Master.OperatorNo", "Pat_Master_Info.FeeType",
                    "Pat_Cost_Settle_Master.PatientID", "null", "null", "null", "null",
                    "null", "Pat_Cost_Settle_Payment.PaymentType", "null", "Pat_Cost_Settle_Payment.Fee", "Pat_Cost_Settle_Payment.Fee", value);
            }
            // Settled fee lines are priced at the settlement date, and FeeDate is SettleDate.
            return Fact("from PatCost_Vs_SettleMaster" + settle.Replace("{0}", "PatCost_Vs_SettleMaster") + string.Format(patient, "PatCost_Vs_SettleMaster")
                + string.Format(price, "PatCost_Vs_SettleMaster", "Pat_Cost_Settle_Master.SettleDate"),
                "PatCost_Vs_SettleMaster.hospitalID", "null", "Pat_Cost_Settle_Master.SettleDate", "null", "PatCost_Vs_SettleMaster.CheckoutDate",
                "PatCost_Vs_SettleMaster.OrderDept", "PatCost_Vs_SettleMaster.OrderDoctor", "PatCost_Vs_SettleMaster.PerformDept", "Pat_Cost_Settle_Master.OperatorNo", "Pat_Master_Info.FeeType",
                "PatCost_Vs_SettleMaster.PatientID", "PatCost_Vs_SettleMaster.Ward", "PatCost_Vs_SettleMaster.PriceClass", "PatCost_Vs_SettleMaster.PriceCode", "price_list.InvoiceClass",
                "price_list.ReckonClass", "null", "PatCost_Vs_SettleMaster.amount", "PatCost_Vs_SettleMaster.Cost", "PatCost_Vs_SettleMaster.Fee", value);
        }

        /// <summary>
        /// 住院收费：f 为住院收费明细（dataType 为 BillDate 时按记账，否则按结算；按结算方式统计时为结算单的结算方式），
        /// 条件 Con（f.列），按 rowcol 排成行或列，数值为 dataField 之和。
        /// </summary>
        public static DataTable Get_IBillInfo(string HospitalID, string Con, string SItem, string Group, string rowcol, ref string strSql, string dataField, string dataType)
        {
            // dataField becomes the fact's v column. It must therefore name columns of tables
            // joined in the branch IBillFact picks.
            string from = FactFrom(IBillFact(dataType, SItem, dataField)) + " where f.HospitalID=@HospitalID " + Con;
            return FeeTable(from, SItem, Group, dataField, rowcol, ref strSql, "@HospitalID", HospitalID);
        }

        /// <summary>住院收费结账：Pat_Checkout_Master 的 11 项，同门诊收费结账（页面只按行统计，dataField 不用）</summary>
        public static DataTable Get_IBill_CheckOut_Master(string strHospitalID, string strCon, string strSItem, string strGroup, string dataField, string whoe, ref string strSqlText)
        {
            // An empty where text adds no type filter, and dataField and whoe are not read.
            return CheckOutTable("Pat_Checkout_Master", "", strCon, strSItem, strGroup, ref strSqlText, "@HospitalID", strHospitalID);
        }
    }
}

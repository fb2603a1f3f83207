/*
 * Serves the charge pages. Its parameterized dictionary queries fill the page lists, and the fee
 * fact machinery is shared with the inpatient and hospital-wide reports. Fact lays out any source
 * in FactColumns order, OBillFact supplies the outpatient source, and FactFrom joins the
 * dictionaries that the FeeColumns fragments name. FeeTable turns the chosen item, group and list
 * method into either a row report with subtotals or a pivot with one column per group value. It
 * then runs the query and returns a display copy of the SQL. CheckOutTable does the same for
 * checkout masters with its own column map and eleven fixed measures.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using DAL;

namespace BLL.Stat
{
    /// <summary>
    /// 门诊收费、收费结账统计与收费用的字典。
    /// 收费明细写成派生表 f（门诊、住院各一，列名相同）：查询页的条件写作 f.列，统计项目与分组取 f 及其字典的列，
    /// 统计的数值（页面的 dataField，如 obill_recipe_detail.Fee）在 f 内算成列 v。
    /// </summary>
    public static partial class Stat_OBill
    {
        #region 字典

        /// <summary>科室的医生（WorkerID, Name）；表名为查询处理程序按 XML 输出时的元素名</summary>
        public static DataTable Get_DoctorByOrderDept(string hospId, string strOrderDept)
        {
            // Only workers of the given department whose job code is 'ys' are listed.
            DataTable dt = CBase.myDataTable("select WorkerID, Name from G_B_Worker where HospitalID=@HospitalID and DeptIDBelongTo=@Dept and job='ys' order by WorkerID",
                "@HospitalID", hospId, "@Dept", strOrderDept);
            dt.TableName = "Doctor";
            return dt;
        }

        /// <summary>收费类别下在用的收费项目（code, Name）</summary>
        public static DataTable Get_PriceCodeBy_PriceClass(string hospId, string strPriceClass)
        {
            // hospId is not read, and price_list is filtered only by class. A null StopDate marks
            // a price in use, and distinct merges codes listed under several specifications or
            // units.
            DataTable dt = CBase.myDataTable("select distinct code, Name from price_list where class=@Class and StopDate is null order by code", "@Class", strPriceClass);
            dt.TableName = "PriceCode";
            return dt;
        }

        /// <summary>医院的结算方式（PaymentType）</summary>
        public static DataTable Get_G_B_payment_type(string hosid)
        {
            return CBase.myDataTable("select PaymentType from G_B_payment_type where HospitalID=@HospitalID order by PaymentType", "@HospitalID", hosid);
        }

        /// <summary>收费类别（classCode, className, wangCode, phoneticCode）</summary>
        public static DataTable Get_G_B_Price_Class(string strHospitalID)
        {
            return CBase.myDataTable("select classCode, className, wangCode, phoneticCode from G_B_Price_Class where HospitalID=@HospitalID order by classCode",
                "@HospitalID", strHospitalID);
        }

        /// <summary>门诊发票项目（classCode, classname, wangCode, phoneticCode）</summary>
        public static DataTable Get_G_B_obill_invoice_class(string strHospitalID)
        {
            return CBase.myDataTable("select classCode, classname, wangCode, phoneticCode from G_B_obill_invoice_class where HospitalID=@HospitalID order by classCode",
                "@HospitalID", strHospitalID);
        }

        #endregion

        #region 收费明细 f、统计项目与透视

        /// <summary>f 的列，门诊与住院的派生表都按此顺序给出（住院之全院统计以 union all 相接）</summary>
        private const string FactColumns = "HospitalID, BillType, FeeDate, VisitDate, CheckoutDate, OrderDept, OrderDoctor, PerformDept, OperatorNo, FeeType,"
            + " PatientID, Ward, PriceClass, PriceCode, InvoiceClass, ReckonClass, PaymentType, Amount, Cost, Fee, v";

        /// <summary>f 的一种：各列（按 FactColumns 的顺序）的表达式与 from 部分</summary>
        private static string Fact(string from, params string[] exprs)
        {
            // Splitting gives 21 names. exprs must supply at least 21 expressions in the same
            // order, or indexing throws. Trim removes the spaces after each comma, so the first
            // entry reads, for example, "obill_recipe_detail.hospitalID as HospitalID".
            string[] names = FactColumns.Split(',');
            List<string> cols = new List<string>();
            for (int i = 0; i < names.Length; i++) cols.Add(exprs[i] + " as " + names[i].Trim());
            return "select " + string.Join(", ", cols.ToArray()) + " " + from;
        }

        /// <summary>门诊收费明细：处方明细、处方、收费单、就诊时有效的价表；结算方式取收费单的（多种时取其一）</summary>
        private static string OBillFact(string value)
        {
            // pay holds one row per bill (the minimum PaymentType), so joining it keeps one row
            // per recipe line. Prices are those in force on the visit date. Ward has no outpatient
            // source, so it is null.
            return Fact("from obill_recipe_detail"
                + " inner join obill_recipe_master on obill_recipe_master.hospitalID=obill_recipe_detail.hospitalID and obill_recipe_master.VisitNo=obill_recipe_detail.VisitNo"
                + " and obill_recipe_master.RecipeNo=obill_recipe_detail.RecipeNo and obill_recipe_master.oBillID=obill_recipe_detail.oBillID"
                + " inner join obill_master on obill_master.hospitalID=obill_recipe_detail.hospitalID and obill_master.oBillID=obill_recipe_detail.oBillID"
                + " left join (select hospitalID, oBillID, min(PaymentType) as PaymentType from obill_payment group by hospitalID, oBillID) pay"
                + " on pay.hospitalID=obill_master.hospitalID and pay.oBillID=obill_master.oBillID"
                + " left join price_list on price_list.class=obill_recipe_detail.PriceClass and price_list.code=obill_recipe_detail.PriceCode"
                + " and price_list.Specification=obill_recipe_detail.PriceSpec and price_list.Unit=obill_recipe_detail.Unit"
                + " and price_list.StartDate<=obill_recipe_master.visitDate and (price_list.StopDate>obill_recipe_master.visitDate or price_list.StopDate is null)",
                "obill_recipe_detail.hospitalID", "obill_master.BillType", "obill_master.BillDate", "obill_recipe_master.visitDate", "obill_master.CheckoutDate",
                "obill_recipe_master.OrderDept", "obill_recipe_master.OrderDoctor", "obill_recipe_master.PerformDept", "obill_master.OperatorNo", "obill_master.FeeType",
                "obill_master.PatientID", "null", "obill_recipe_detail.PriceClass", "obill_recipe_detail.PriceCode", "price_list.InvoiceClass", "price_list.ReckonClass",
                "pay.PaymentType", "obill_recipe_detail.Amount", "obill_recipe_detail.Cost", "obill_recipe_detail.Fee", value);
        }

        /// <summary>f 与其字典：开单科室 od、开单医生 dr、执行科室 pd、收款员 op、收费类别 pc、发票项目 ic、病区 wd</summary>
        private static string FactFrom(string fact)
        {
            // All joins are left joins, so a fact row whose code has no dictionary entry stays in
            // the report with a null name.
            return " from (" + fact + ") f"
                + " left join G_B_Dept od on od.HospitalID=f.HospitalID and od.DeptID=f.OrderDept"
                + " left join G_B_Worker dr on dr.HospitalID=f.HospitalID and dr.WorkerID=f.OrderDoctor"
                + " left join G_B_Dept pd on pd.HospitalID=f.HospitalID and pd.DeptID=f.PerformDept"
                + " left join G_B_Worker op on op.HospitalID=f.HospitalID and op.WorkerID=f.OperatorNo"
                + " left join G_B_Price_Class pc on pc.HospitalID=f.HospitalID and pc.classCode=f.PriceClass"
                + " left join G_B_obill_invoice_class ic on ic.HospitalID=f.HospitalID and ic.classCode=f.InvoiceClass"
                + " left join G_B_Dept wd on wd.HospitalID=f.HospitalID and wd.DeptID=f.Ward";
        }

        /// <summary>收费统计的统计项目与分组（标题即结果列名，也是查询页选项的文字）</summary>
        private static readonly Hashtable FeeColumns = new Hashtable
        {
            { "ORDERDEPT", "od.DeptName |开单科室|" },
            { "ORDERDOCTOR", "dr.Name |开单医生|" },
            { "PERFORMDEPT", "pd.DeptName |执行科室|" },
            { "OPERATOR", "op.Name |收款员|" },
            { "FEETYPE", "f.FeeType |费别|" },
            { "PRICECLASS", "pc.className |收费类别|" },
            { "INVOICECLASS", "ic.classname |发票项目|" },
            { "RECKONCLASS", "f.ReckonClass |核算类别|" },
            { "PAYMENTTYPE", "f.PaymentType |结算方式|" },
            { "WARD", "wd.DeptName |病区|" },
        };

        private static string FeeColumn(string code)
        {
            // Lookup is case-insensitive. A null or unknown code returns null, and each caller
            // chooses its own default.
            return (string)FeeColumns[(code ?? "").ToUpper()];
        }

        /// <summary>所选数值（dataField）的标题</summary>
        private static string MeasureLabel(string dataField)
        {
            // The label is guessed from the expression text. len( means settled and isnull( means
            // unsettled. Otherwise the part after the last dot decides, so
            // "obill_recipe_detail.Amount" gives 数量. Without a dot, LastIndexOf returns -1 and the
            // whole text is compared. Anything unmatched is 实收费用.
            string f = (dataField ?? "").ToLower();
            if (f.Contains("len(")) return "已结账费用";
            if (f.Contains("isnull(")) return "未结账费用";
            string column = f.Substring(f.LastIndexOf('.') + 1).Trim();
            if (column == "amount") return "数量";
            if (column == "cost") return "应收费用";
            return "实收费用";
        }

        /// <summary>
        /// 按行：分组、项目、所选数值的小计/合计形状。
        /// 按列（"col"）：项目为行、分组的各值为列（另加合计列），末行合计；按开单医生时前两列为开单科室、开单医生，各科室后有小计行。
        /// </summary>
        private static DataTable FeeTable(string from, string item, string group, string dataField, string listMethod, ref string sql, params object[] parms)
        {
            // An unknown or empty item falls back to ordering department. groupCol stays null when
            // no group is chosen.
            string itemCol = FeeColumn(item) ?? FeeColumns["ORDERDEPT"].ToString();
            string groupCol = FeeColumn(group);
            // The list p, not parms, reaches Inline and the final query, so anything PivotColumns
            // leaves in it is used too.
            List<object> p = new List<object>(parms);
            string measures;
            if (listMethod == "col")
            {
                // Pivot columns come from the group's expression (the first part of its first
                // column) summed over f.v. With no group, no pivot columns are made.
                List<string> cols = groupCol == null ? new List<string>() : StatSql.PivotColumns(StatSql.Columns(groupCol)[0][0], "f.v", from, p);
                // coalesce turns an empty sum into 0. The closing column is a row total titled 合计
                // when pivoted; otherwise it carries the measure label.
                cols.Add("coalesce(sum(f.v),0) |" + (groupCol == null ? MeasureLabel(dataField) : "合计") + "|");
                measures = string.Join(", ", cols.ToArray());
                // After pivoting, the chosen group serves only as columns. The row group becomes
                // ordering department only when the item is ordering doctor. For example, item
                // ORDERDOCTOR with group FEETYPE gives rows by department and doctor, one column
                // per fee type, and 合计.
                groupCol = (item ?? "").ToUpper() == "ORDERDOCTOR" ? FeeColumns["ORDERDEPT"].ToString() : "";
            }
            else
            {
                measures = "coalesce(sum(f.v),0) |" + MeasureLabel(dataField) + "|";
            }
            // In row mode with no group, ?? turns the null group into an empty string.
            string text = StatSql.SubTotal(groupCol ?? "", itemCol, measures, from);
            // sql gets a display copy with the parameter values written in. The query below still
            // runs parameterized.
            sql = CBase.Inline(text, p.ToArray());
            return CBase.myDataTable(text, p.ToArray());
        }

        #endregion

        #region 门诊收费

        /// <summary>
        /// 门诊收费（iType 1）或挂号收费（iType 2）：f 为门诊收费明细，条件 Str_StatType（f.列），按 ListMethod 排成行或列，数值为 dataField 之和。
        /// </summary>
        public static DataTable Get_OBillInfo(string HospitalID, string str_StatType, string Str_Item, string Str_Group, string ListMethod, int iType, string dataField, ref string strSQL)
        {
            // iType is passed as @BillType, so 1 and 2 separate charge bills from registration
            // bills.
            string from = FactFrom(OBillFact(dataField)) + " where f.HospitalID=@HospitalID and f.BillType=@BillType " + str_StatType;
            return FeeTable(from, Str_Item, Str_Group, dataField, ListMethod, ref strSQL, "@HospitalID", HospitalID, "@BillType", iType);
        }

        #endregion

        #region 收费结账

        /// <summary>
        /// tp is joined on TallyOperator and c is the checkout table, both set up in CheckOutTable.
        /// </summary>
        private static readonly Hashtable CheckOutColumns = new Hashtable
        {
            { "OPERATOR", "op.Name |收款员|" },
            { "TALLYOPERATOR", "tp.Name |记账员|" },
            { "CHECKOUTDATE", "convert(varchar(10),c.CheckoutDate,120) |结账日期|" },
            { "TALLYDATE", "convert(varchar(10),c.TallyDate,120) |记账日期|" },
        };

        /// <summary>
        /// A sum over only null values yields null. isnull makes the reprint columns 0 instead,
        /// while the other sums stay null in that case.
        /// </summary>
        private const string CheckOutMeasures = "count(*) |结账次数|, sum(c.InvoiceNum) |发票张数|, sum(c.RefundNum) |退费发票张数|, sum(c.RefundFee) |退费金额|,"
            + " sum(c.NoInvoiceNum) |未打发票张数|, sum(c.NoInvoiceCost) |未打票费用|, sum(c.NoInvoiceFee) |未打票收入|, sum(c.Cost) |总费用|, sum(c.Fee) |总收入|,"
            + " sum(isnull(c.PrnInvoiceNum,0)) |补打发票张数|, sum(isnull(c.PrnInvoiceFee,0)) |补打票收入|";

        /// <summary>结账单（别名 c）按收款员、记账员、结账日期、记账日期汇总的 11 项，带小计与合计</summary>
        private static DataTable CheckOutTable(string table, string where, string con, string sItem, string sGroup, ref string sql, params object[] parms)
        {
            // An unknown or empty item falls back to cashier, and an unknown group gives no group.
            string item = (string)CheckOutColumns[(sItem ?? "").ToUpper()] ?? (string)CheckOutColumns["OPERATOR"];
            string group = (string)CheckOutColumns[(sGroup ?? "").ToUpper()] ?? "";
            // where is appended straight after the hospital filter, so it must start with " and"
            // or be empty. con follows after a space.
            string text = StatSql.SubTotal(group, item, CheckOutMeasures, " from " + table + " c"
                + " left join G_B_Worker op on op.HospitalID=c.hospitalID and op.WorkerID=c.OperatorNo"
                + " left join G_B_Worker tp on tp.HospitalID=c.hospitalID and tp.WorkerID=c.TallyOperator"
                + " where c.hospitalID=@HospitalID" + where + " " + con);
            sql = CBase.Inline(text, parms);
            return CBase.myDataTable(text, parms);
        }

        /// <summary>
        /// 门诊收费结账（iType 1）或挂号结账（iType 2）：obill_checkout_master 的 11 项。页面只按行（"row"）统计，dataField 只用于按列，此处不用。
        /// </summary>
        public static DataTable Get_OBill_CheckOut_Master(string hospitalID, string con, string sItem, string sGroup, int iType, string dataField, string reportType, ref string sql)
        {
            // iType is bound to CheckoutType as @Type. dataField and reportType are not read.
            return CheckOutTable("obill_checkout_master", " and c.CheckoutType=@Type", con, sItem, sGroup, ref sql, "@HospitalID", hospitalID, "@Type", iType);
        }

        #endregion
    }
}

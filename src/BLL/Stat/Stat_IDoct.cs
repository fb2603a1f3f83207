/*
 * Supplies inpatient dictionary lookups and four doctor-side summaries: consultations,
 * transfusions, orders and inpatient costs. Each summary builds a FROM clause on a visit-linked
 * source (Inpatient.Visit or Inpatient.Cost). It pairs that clause with a Hashtable mapping
 * upper-case item keys to column expressions and passes both, with its measures and a default item
 * key, to Inpatient.SubTotal; the generated SQL comes back through the ref or out string. The cost
 * summary instead pivots by price class when grouped by RECKONCLASS.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using DAL;

namespace BLL.Stat
{
    /// <summary>
    /// 住院医生统计：院内会诊 iDoct_Consultation（c）、输血 Pat_Transfusion（t）、医嘱 Pat_Order（o）、住院费用 pat_cost_detail（c，住院史），
    /// 各连住院记录（见 Inpatient）；住院字典。
    /// </summary>
    public static partial class Stat_IDoct
    {
        #region 字典

        /// <summary>医生（workid, name）：G_B_Worker 中 job 为 ys 的人员</summary>
        public static DataTable Get_Doctor(string strHospitalID)
        {
            // Only workers whose job is 'ys' are listed, and the columns are renamed to workid and
            // name.
            return CBase.myDataTable("select WorkerID as workid, Name as name from G_B_Worker where HospitalID=@HospitalID and job='ys' order by WorkerID",
                "@HospitalID", strHospitalID);
        }

        /// <summary>入院途径（AdmissionType）</summary>
        public static DataTable GetAdmissionType()
        {
            return CBase.myDataTable("select AdmissionType from G_S_AdmissionType order by AdmissionType");
        }

        /// <summary>入院病情（IllnessStateName）</summary>
        public static DataTable GetADMIllnessState()
        {
            return CBase.myDataTable("select IllnessStateName from G_S_ADMIllnessState order by IllnessStateName");
        }

        /// <summary>入院目的（AdmissionAimName）</summary>
        public static DataTable GetAdmissionAim()
        {
            return CBase.myDataTable("select AdmissionAimName from G_S_AdmissionAim order by AdmissionAimName");
        }

        /// <summary>出院方式（DischargeTypeName）</summary>
        public static DataTable GetDischargeType()
        {
            return CBase.myDataTable("select DischargeTypeName from G_S_DischargeType order by DischargeTypeName");
        }

        /// <summary>职业（OccupationCode, OccupationName）</summary>
        public static DataTable GetOccupation()
        {
            return CBase.myDataTable("select OccupationCode, OccupationName from G_S_Occupation order by OccupationCode");
        }

        /// <summary>医嘱类别（ClassCode, ClassName）</summary>
        public static DataTable GetOrderClass(string strHospitalID)
        {
            // Order classes are the only lookup here filtered by hospital; the other dictionaries
            // are read whole.
            return CBase.myDataTable("select ClassCode, ClassName from G_B_OrderClass where HospitalID=@HospitalID order by ClassCode", "@HospitalID", strHospitalID);
        }

        /// <summary>给药途径（Administration）</summary>
        public static DataTable GetAdministration()
        {
            return CBase.myDataTable("select Administration from G_S_Administration order by Administration");
        }

        /// <summary>输血种类（BloodType）</summary>
        public static DataTable GetTransfusionType()
        {
            return CBase.myDataTable("select BloodType from G_S_TransfusionType order by BloodType");
        }

        #endregion

        #region 住院会诊

        /// <summary>
        /// Keys are the item codes the caller sends, and each value carries a column expression
        /// with its title between bars. TITLE reads the consulting doctor's title through the cw
        /// join.
        /// </summary>
        private static readonly Hashtable ConsultationColumns = new Hashtable
        {
            { "CONSULTATIONDEPT", "cd.DeptName |会诊科室|" },
            { "CONSULTATIONDOCTOR", "cw.Name |会诊医生|" },
            { "APPLYDEPT", "pd.DeptName |申请科室|" },
            { "APPLYDOCTOR", "pw.Name |申请医生|" },
            { "TITLE", "t.TitleName |职称|" },
        };

        /// <summary>住院会诊：按统计项目与分组汇总会诊次数、会诊费用，带小计与合计</summary>
        public static DataTable Get_IDoct_Consultation_Master(string hospitalID, string conSql, string sItemSql, string groupSql, ref string strGetSql)
        {
            // Consulting and applying department and doctor join the same two tables under
            // separate aliases. The title joins on cw.TitleCode, so it belongs to the consulting
            // doctor.
            string from = Inpatient.Visit("iDoct_Consultation", "c")
                + " left join G_B_Dept cd on cd.HospitalID=c.hospitalID and cd.DeptID=c.ConsultationDept"
                + " left join G_B_Worker cw on cw.HospitalID=c.hospitalID and cw.WorkerID=c.ConsultationDoctor"
                + " left join G_B_Dept pd on pd.HospitalID=c.hospitalID and pd.DeptID=c.ApplyDept"
                + " left join G_B_Worker pw on pw.HospitalID=c.hospitalID and pw.WorkerID=c.ApplyDoctor"
                + " left join G_S_Title t on t.TitleCode=cw.TitleCode"
                + " where c.hospitalID=@HospitalID ";
            // CONSULTATIONDEPT is the item used when the caller's item key is not given.
            return Inpatient.SubTotal(hospitalID, conSql, sItemSql, groupSql, ConsultationColumns, "CONSULTATIONDEPT",
                "count(*) |会诊次数|, sum(c.Fee) |会诊费用|", from, out strGetSql);
        }

        #endregion

        #region 病人输血

        private static readonly Hashtable TransfusionColumns = new Hashtable
        {
            { "TRANSFUSIONTYPE", "t.TransfusionType |输血种类|" },
        };

        /// <summary>病人输血：按统计项目与分组汇总输血次数、输血人数、输血量，带小计与合计</summary>
        public static DataTable Get_IDoct_Transfusion_Master(string HospitalID, string str_StatType, string Str_Item, string Str_Group, ref string strSQL)
        {
            string from = Inpatient.Visit("Pat_Transfusion", "t") + " where t.hospitalID=@HospitalID ";
            // count(*) counts transfusion records, while count(distinct t.VisitID) counts
            // admissions. For example, one visit with three transfusions adds 3 to the times and 1
            // to the patients.
            return Inpatient.SubTotal(HospitalID, str_StatType, Str_Item, Str_Group, TransfusionColumns, "TRANSFUSIONTYPE",
                "count(*) |输血次数|, count(distinct t.VisitID) |输血人数|, sum(t.Amount) |输血量|", from, out strSQL);
        }

        #endregion
    
        #region 病人医嘱

        private static readonly Hashtable OrderColumns = new Hashtable
        {
            { "ORDERCLASS", "k.ClassName |医嘱类别|" },
            { "ORDERNAME", "o.OrderText |医嘱内容|" },
            { "ORDERDOCTOR", "ow.Name |开单医生|" },
            { "ORDERDEPT", "od.DeptName |开单科室|" },
            { "ADMINISTRATION", "o.Administration |给药途径|" },
            { "REPEATFLAG", "o.RepeatFlag |长期/临时|" },
            { "ORDERSTATUS", "o.OrderStatus |医嘱状态|" },
            { "NURSE", "nw.Name |校对护士|" },
        };

        /// <summary>病人医嘱：按统计项目与分组汇总医嘱条数、病人数，带小计与合计</summary>
        public static DataTable Get_IDoct_Order_Master(string hospitalID, string Con, string SItem, string group, out string strSql)
        {
            // The two worker joins use separate aliases: ow is the ordering doctor and nw is the
            // checking nurse.
            string from = Inpatient.Visit("Pat_Order", "o")
                + " left join G_B_OrderClass k on k.HospitalID=o.hospitalID and k.ClassCode=o.OrderClass"
                + " left join G_B_Worker ow on ow.HospitalID=o.hospitalID and ow.WorkerID=o.OrderDoctor"
                + " left join G_B_Dept od on od.HospitalID=o.hospitalID and od.DeptID=o.OrderDept"
                + " left join G_B_Worker nw on nw.HospitalID=o.hospitalID and nw.WorkerID=o.Nurse"
                + " where o.hospitalID=@HospitalID ";
            // count(distinct o.VisitID) counts each admission once, however many orders it has.
            return Inpatient.SubTotal(hospitalID, Con, SItem, group, OrderColumns, "ORDERCLASS",
                "count(*) |医嘱条数|, count(distinct o.VisitID) |病人数|", from, out strSql);
        }

        #endregion

        #region 住院史（住院病人费用）

        /// <summary>
        /// 住院史：住院病人的费用（数量、应收费用、实收费用）按统计项目与分组汇总，带小计与合计。
        /// 分组为 RECKONCLASS（核算类别）时为交叉表：各统计项目一行，各价表类别的实收费用各一列与合计列，末行为合计（打印模板读此形状）。
        /// </summary>
        public static DataTable Get_IDoct_Patients(string HospitalID, string sCon, string sItem, string sGroup, ref string sql)
        {
            // The comparison ignores case; a null group is treated as not RECKONCLASS and takes
            // the plain summary path.
            if ((sGroup ?? "").ToUpper() != "RECKONCLASS")
            {
                // Items come from Inpatient.CostItems, with ORDERDEPT as the default item key.
                return Inpatient.SubTotal(HospitalID, sCon, sItem, sGroup, Inpatient.CostItems, "ORDERDEPT",
                    "sum(c.amount) |数量|, sum(c.Cost) |应收费用|, sum(c.Fee) |实收费用|", Inpatient.Cost(""), out sql);
            }
            // The condition text is appended straight after the cost FROM clause. It therefore
            // limits both the discovery of price-class columns and the final query.
            string from = Inpatient.Cost("") + sCon;
            List<object> parms = new List<object> { "@HospitalID", HospitalID };
            // There is one column per PriceClass value, each filled from c.Fee. The sum(c.Fee)
            // total then follows as the last column.
            List<string> measures = StatSql.PivotColumns("c.PriceClass", "c.Fee", from, parms);
            measures.Add("sum(c.Fee) |合计|");
            // If the requested item key has no column, the row item falls back to the ORDERDEPT
            // column.
            string text = StatSql.SubTotal("", Inpatient.Column(Inpatient.CostItems, sItem) ?? Inpatient.Column(Inpatient.CostItems, "ORDERDEPT"),
                string.Join(", ", measures.ToArray()), from);
            // sql receives the text with parameter values inlined, while the query itself runs
            // with parameters.
            sql = CBase.Inline(text, parms.ToArray());
            DataTable dt = CBase.myDataTable(text, parms.ToArray());
            // The last row, the total row, is labelled only when the first column holds strings.
            // Writing text into a column of another type would make the assignment throw.
            if (dt.Rows.Count > 0 && dt.Columns[0].DataType == typeof(string))
            {
                dt.Rows[dt.Rows.Count - 1][0] = "合计";
            }
            return dt;
        }

        #endregion
    }
}

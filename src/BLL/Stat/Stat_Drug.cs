/*
 * Supplies the lookup lists for the drug report pages and the stock summary. Most lookups are one
 * query filtered by hospital, while the drug class list is read for all hospitals, matching how
 * DrugJoins joins drug_Class. Get_Drug_Stock_Master picks item and group expressions from
 * StockColumns and sums stock over StockFrom plus the caller's condition through StatSql.SubTotal.
 * It returns both the table and the SQL text.
 */
using System.Collections;
using System.Data;
using DAL;

namespace BLL.Stat
{
    /// <summary>
    /// 药品统计。药品字典 drug_Dict（别名 e：名称、类别、药理、毒麻、剂型）与规格信息 drug_Info（单位、厂家、价格、各标志）。
    /// </summary>
    public static partial class Stat_Drug
    {
        #region 字典

        /// <summary>保存的统计名称，同 Stat_OBill.Get_SItemIDFrom_G_S_Stat_User</summary>
        public static DataTable Get_SItemIDFrom_G_S_Stat_User(string strSubSysId, string strStatID, string strHospitalID)
        {
            // The call is delegated unchanged, so both classes return the same rows for the same
            // arguments.
            return Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(strSubSysId, strStatID, strHospitalID);
        }

        /// <summary>有药品库存的科室（deptid, deptname）</summary>
        public static DataTable Get_StockDept(string HospitalID)
        {
            // distinct over id and name gives one row per stocked department. The left join keeps
            // departments missing from G_B_Dept, with a null name.
            return CBase.myDataTable(
                "select distinct s.StockDept as deptid, d.DeptName as deptname from drug_Stock s"
                + " left join G_B_Dept d on d.HospitalID=s.HospitalID and d.DeptID=s.StockDept"
                + " where s.HospitalID=@HospitalID order by s.StockDept",
                "@HospitalID", HospitalID);
        }

        /// <summary>药库/药房（StoreHouse）</summary>
        public static DataTable Get_StoreHouse(string strHospitalID)
        {
            // Nulls are excluded, so only named store houses are listed.
            return CBase.myDataTable(
                "select distinct StoreHouse from drug_Stock where HospitalID=@HospitalID and StoreHouse is not null order by StoreHouse",
                "@HospitalID", strHospitalID);
        }

        /// <summary>剂型（formcode, formname）</summary>
        public static DataTable Get_DrugForm(string strHospitalID)
        {
            return CBase.myDataTable("select FormCode as formcode, FormName as formname from drug_Form where HospitalID=@HospitalID order by FormCode",
                "@HospitalID", strHospitalID);
        }

        /// <summary>毒麻性质（toxincode, toxinname）</summary>
        public static DataTable Get_DrugToxin(string strHospitalID)
        {
            return CBase.myDataTable("select ToxinCode as toxincode, ToxinName as toxinname from drug_Toxin where HospitalID=@HospitalID order by ToxinCode",
                "@HospitalID", strHospitalID);
        }

        /// <summary>药理分类（classcode, classname），代码分级，下级以上级代码开头</summary>
        public static DataTable Get_Pharmacology(string strHospitalID)
        {
            // Ordering by code places each class before the classes whose codes begin with it.
            return CBase.myDataTable("select ClassCode as classcode, ClassName as classname from drug_Pharmacology where HospitalID=@HospitalID order by ClassCode",
                "@HospitalID", strHospitalID);
        }

        /// <summary>药品类别（ClassCode, ClassName），即 drug_Dict.DrugFlag 的取值</summary>
        public static DataTable Get_DrugClass()
        {
            return CBase.myDataTable("select ClassCode, ClassName from drug_Class order by ClassCode");
        }

        /// <summary>生产厂家（ManufacturerID, ManufacturerName）</summary>
        public static DataTable Get_Manufacturer(string strHospitalID)
        {
            return CBase.myDataTable("select ManufacturerID, ManufacturerName from drug_Manufacturer where HospitalID=@HospitalID order by ManufacturerID",
                "@HospitalID", strHospitalID);
        }

        #endregion

        #region 药品库存

        /// <summary>
        /// DRUGNAME expands to three columns, so one drug held in different specs is listed
        /// separately with its unit.
        /// </summary>
        private static readonly Hashtable StockColumns = new Hashtable
        {
            { "DRUGCLASS", "c.ClassName |药品类别|" },
            { "DRUGNAME", "e.DrugName |药品名称|, s.DrugSpec |规格|, drug_Info.Unit |单位|" },
            { "PHARMACOLOGY", "p.ClassName |药理分类|" },
            { "TOXIN", "t.ToxinName |毒麻性质|" },
            { "DRUGFORM", "f.FormName |剂型|" },
            { "MANUFACTURER", "m.ManufacturerName |生产厂家|" },
            { "STOCKDEPT", "d.DeptName |库存科室|" },
            { "STOREHOUSE", "s.StoreHouse |药库/药房|" },
        };

        /// <summary>
        /// The text ends with the hospital filter and a trailing space, so the caller's condition
        /// can follow directly. The inner joins drop stock rows whose drug code or spec has no
        /// dictionary or spec entry.
        /// </summary>
        private const string StockFrom = " from drug_Stock s"
            + " inner join drug_Dict e on e.DrugCode=s.DrugCode"
            + " inner join drug_Info on drug_Info.HospitalID=s.HospitalID and drug_Info.DrugCode=s.DrugCode and drug_Info.DrugSpec=s.DrugSpec"
            + " left join G_B_Dept d on d.HospitalID=s.HospitalID and d.DeptID=s.StockDept"
            + " left join drug_Class c on c.ClassCode=e.DrugFlag"
            + " left join drug_Pharmacology p on p.HospitalID=s.HospitalID and p.ClassCode=e.Pharmacology"
            + " left join drug_Toxin t on t.HospitalID=s.HospitalID and t.ToxinCode=e.Toxin"
            + " left join drug_Form f on f.HospitalID=s.HospitalID and f.FormCode=e.DrugForm"
            + " left join drug_Manufacturer m on m.HospitalID=drug_Info.HospitalID and m.ManufacturerID=drug_Info.ManufacturerID"
            + " where s.HospitalID=@HospitalID ";

        /// <summary>
        /// 药品库存：按统计项目（strFormSItem）与分组（strFormGroup，no 为不分组）汇总数量、进价金额、零售金额，带小计与合计。
        /// 按药品类别统计时不分组，只有各类别与合计（页面据此算所占百分比）。SQL 返回可单独再执行的文本。
        /// </summary>
        public static DataTable Get_Drug_Stock_Master(string strFormHospitalID, string strFormCon, string strFormSItem, string strFormGroup, out string SQL)
        {
            string item = StatSql.Pick(StockColumns, strFormSItem, "DRUGCLASS");
            // strFormSItem must not be null, because ToUpper is called on it. Statistics by drug
            // class ignore strFormGroup, so the rows are just the classes and a total.
            string group = strFormSItem.ToUpper() == "DRUGCLASS" ? "" : StatSql.Pick(StockColumns, strFormGroup, null);
            // Each stock row is priced before summing. For example, 5 units at wholesale 2.0 and
            // retail 3.0 add 10.0 and 15.0.
            string sql = StatSql.SubTotal(group, item,
                "sum(s.Amount) |数量|, sum(s.Amount*s.WholesalePrice) |进价金额|, sum(s.Amount*s.RetailPrice) |零售金额|",
                StockFrom + strFormCon);
            // SQL receives the text CBase.Inline builds from the statement and hospital id. The
            // query itself runs with the id as a parameter.
            SQL = CBase.Inline(sql, "@HospitalID", strFormHospitalID);
            return CBase.myDataTable(sql, "@HospitalID", strFormHospitalID);
        }

        #endregion
    }
}

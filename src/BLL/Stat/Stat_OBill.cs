/*
 * Keeps saved statistic definitions in G_S_Stat_User and answers shared lookups for fee types,
 * operators and a per-account permission. A saved definition is keyed by subSysId, sStatID,
 * sItemID and hospitalID. Insert refuses a key that already exists, while update, delete and read
 * address rows by those columns or by conditions the caller gives. Every statement goes through
 * CBase with its parameters passed as a flat list of name, value pairs. The write methods report
 * success when CBase.ExecuteSql returns a count above zero.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using DAL;

namespace BLL.Stat
{
    /// <summary>
    /// 门诊/住院收费统计；保存的统计（G_S_Stat_User）与各模块共用的字典查询也在此。
    /// </summary>
    public static partial class Stat_OBill
    {
        #region 保存的统计 G_S_Stat_User

        /// <summary>新增统计；同名统计已存在时返回 false</summary>
        public static bool Insert_G_S_Stat_User(Hashtable ht)
        {
            // The duplicate check reads the four key values from ht by their exact key names, so
            // ht must use subSysId, sStatID, sItemID and hospitalID as keys for the check to find
            // an existing row.
            object n = CBase.GetSingle(
                "select count(*) from G_S_Stat_User where subSysId=@subSysId and sStatID=@sStatID and sItemID=@sItemID and hospitalID=@hospitalID",
                "@subSysId", ht["subSysId"], "@sStatID", ht["sStatID"], "@sItemID", ht["sItemID"], "@hospitalID", ht["hospitalID"]);
            if (System.Convert.ToInt32(n) > 0)
            {
                return false;
            }
            List<string> cols = new List<string>();
            List<string> names = new List<string>();
            List<object> parms = new List<object>();
            // The column list and the parameter names are built in the same pass, so they stay
            // aligned in whatever order the Hashtable enumerates, with parameters named by
            // position. Example: entries sStatID and sTitle, enumerated in that order, give
            // "insert into G_S_Stat_User(sStatID,sTitle) values(@p0,@p1)". Every key must be a
            // string, or the cast throws InvalidCastException.
            foreach (DictionaryEntry de in ht)
            {
                string name = "@p" + cols.Count;
                cols.Add((string)de.Key);
                names.Add(name);
                parms.Add(name);
                parms.Add(de.Value);
            }
            string sql = "insert into G_S_Stat_User(" + string.Join(",", cols.ToArray()) + ") values(" + string.Join(",", names.ToArray()) + ")";
            return CBase.ExecuteSql(sql, parms.ToArray()) > 0;
        }

        /// <summary>修改统计：ht 为要改的列与值，strwhere 为页面给出的条件，以 and 相连</summary>
        public static bool Update_G_S_Stat_User(Hashtable ht, string[] strwhere)
        {
            List<string> sets = new List<string>();
            List<object> parms = new List<object>();
            // Each entry becomes "column=@pN", with N its position in the loop. The strwhere items
            // are joined verbatim with " and ", so they must not use the @pN names that the set
            // values occupy.
            foreach (DictionaryEntry de in ht)
            {
                string name = "@p" + sets.Count;
                sets.Add(de.Key + "=" + name);
                parms.Add(name);
                parms.Add(de.Value);
            }
            string sql = "update G_S_Stat_User set " + string.Join(",", sets.ToArray()) + " where " + string.Join(" and ", strwhere);
            return CBase.ExecuteSql(sql, parms.ToArray()) > 0;
        }

        /// <summary>删除统计</summary>
        public static bool Delete_G_S_Stat_User(string strSubSysId, string strStatID, string strItemID, string strHospitalID)
        {
            return CBase.ExecuteSql(
                "delete from G_S_Stat_User where subSysId=@subSysId and sStatID=@sStatID and sItemID=@sItemID and hospitalID=@hospitalID",
                "@subSysId", strSubSysId, "@sStatID", strStatID, "@sItemID", strItemID, "@hospitalID", strHospitalID) > 0;
        }

        /// <summary>取一条统计的全部列</summary>
        public static DataTable Get_G_S_Stat_User(string strHospitalID, string strSubSysId, string strStatID, string strItemID)
        {
            DataTable dt = CBase.myDataTable(
                "select * from G_S_Stat_User where subSysId=@subSysId and sStatID=@sStatID and sItemID=@sItemID and hospitalID=@hospitalID",
                "@subSysId", strSubSysId, "@sStatID", strStatID, "@sItemID", strItemID, "@hospitalID", strHospitalID);
            // The table is renamed after the query, so callers receive it as G_S_Stat_User rather
            // than under whatever name CBase gives it.
            dt.TableName = "G_S_Stat_User";
            return dt;
        }

        /// <summary>某模块某统计下保存的统计名称（SItemID）</summary>
        public static DataTable Get_SItemIDFrom_G_S_Stat_User(string strSubSysId, string strSStatID, string strHospitalID)
        {
            DataTable dt = CBase.myDataTable(
                "select sItemID as SItemID from G_S_Stat_User where subSysId=@subSysId and sStatID=@sStatID and hospitalID=@hospitalID order by sItemID",
                "@subSysId", strSubSysId, "@sStatID", strSStatID, "@hospitalID", strHospitalID);
            dt.TableName = "SItemID";
            return dt;
        }

        #endregion

        #region 共用字典

        /// <summary>费别字典（FeeType）</summary>
        public static DataTable Get_G_S_FeeType(string strHospitalID)
        {
            return CBase.myDataTable("select FeeType from G_S_FeeType order by FeeType");
        }

        /// <summary>操作员：B1 收费员，B2 记账员（G_B_Worker.OperatorType）</summary>
        public static DataTable Get_OperatorNo(string hospitalID, string strOperatorType)
        {
            // The lowercase aliases wangCode and phoneticCode are the column names callers
            // receive. Rows are limited to one hospital and one operator type, ordered by
            // WorkerID.
            return CBase.myDataTable(
                "select WorkerID, Name, WangCode as wangCode, PhoneticCode as phoneticCode from G_B_Worker where HospitalID=@HospitalID and OperatorType=@OperatorType order by WorkerID",
                "@HospitalID", hospitalID, "@OperatorType", strOperatorType);
        }

        /// <summary>帐号可否按医生统计：有行即可（G_B_UserPower 中的“医生统计”）</summary>
        public static DataTable getAccess(string accountID, string strHospitalID)
        {
            // Permission rests on row presence: the table has the matching ActionName row when the
            // account holds "医生统计" at that hospital, and is empty otherwise.
            return CBase.myDataTable(
                "select ActionName from G_B_UserPower where AccountID=@AccountID and HospitalID=@HospitalID and ActionName='医生统计'",
                "@AccountID", accountID, "@HospitalID", strHospitalID);
        }

        #endregion
    }
}

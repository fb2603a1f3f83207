/*
 * Handles an AJAX lookup request and writes one DataTable from Stat_OBill as JSON or XML. Caching
 * is switched off and the hospital ID is read from the session. The request parameters present
 * choose the query, and type=xml chooses the XML serializer; otherwise a bare JSON array is
 * written.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Text;
using BLL.Stat; 
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Collections.Generic;

namespace Web.Stat
{
[WebService(Namespace = "http://tempuri.org/")]
[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
public class Stat_OBill_Fee1 : System.Web.IHttpHandler, System.Web.SessionState.IReadOnlySessionState, IRequiresSessionState
{


    public void ProcessRequest(HttpContext context)
    {
        //避免IE缓存
        context.Response.Cache.SetNoStore();
        context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
        // Expiring immediately, together with no-store and no-cache, makes each lookup reach the
        // server rather than a cached copy.
        context.Response.Cache.SetExpires(DateTime.Now);
        context.Response.Cache.SetValidUntilExpires(false);
        context.Response.ContentType = "text/plain";

        // Requires HospitalID in the session, which the session interfaces make readable here.
        string hospId = context.Session["HospitalID"].ToString();         
        DataTable dt = null;
        // The checks are not exclusive. When several parameter sets are present, the last matching
        // one (subSysId with sStatID) decides dt, and with none present dt stays null.
        if (context.Request["OrderDept"] != null)
        {
            dt = Stat_OBill.Get_DoctorByOrderDept(hospId, context.Request["OrderDept"].ToString());
        }
        if (context.Request["PriceClass"] != null)
        {
            dt = Stat_OBill.Get_PriceCodeBy_PriceClass(hospId, context.Request["PriceClass"].ToString());
        }
        if (context.Request["subSysId"] != null && context.Request["sStatID"] != null)
        {
            dt = Stat_OBill.Get_SItemIDFrom_G_S_Stat_User(context.Request["subSysId"].ToString(), context.Request["sStatID"].ToString(), hospId);
        }

        if (context.Request.Params["type"] == "xml")
        {
            context.Response.ContentType = "text/xml";
            context.Response.Write(DataTable2Xml(dt));            
            return;
        }
        context.Response.Write(DataTable2Json(dt,false));
    }

    private string DataTable2Xml(System.Data.DataTable dt)
    {

        System.Text.StringBuilder returnStr = new StringBuilder();
        // Uses a fixed documentElement root. Each row becomes an element named after dt.TableName,
        // with one child per column holding the value's ToString text.
        returnStr.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
        returnStr.Append("<documentElement>");
        for (int i = 0; i < dt.Rows.Count; i++)
        {
            returnStr.Append("<" + dt.TableName + ">");
            for (int j = 0; j < dt.Columns.Count; j++)
            {
                returnStr.Append("<" + dt.Columns[j].ColumnName + ">");
                returnStr.Append(dt.Rows[i][j].ToString());
                returnStr.Append("</" + dt.Columns[j].ColumnName + ">");
            }            
            returnStr.Append("</" + dt.TableName + ">");
        }
        returnStr.Append("</documentElement>");
        return returnStr.ToString();
    }
    /// <summary>
    /// Every value is written as a quoted string. For example, rows with ID 1 and 2 give
    /// [{"ID":"1"},{"ID":"2"}] when withTableName is false.
    /// </summary>
    private string DataTable2Json(System.Data.DataTable dt,Boolean withTableName)
    {
        //"{"Table":[{"ID":"1","NAME":"xxx"},{"ID":"2","NAME":"xxx2"}]}"
        System.Text.StringBuilder returnStr = new StringBuilder();
        if (withTableName)
        {
            returnStr.Append("{\"");
            returnStr.Append(dt.TableName);
            returnStr.Append("\":");
        }
        returnStr.Append("[");
        for (int i = 0; i < dt.Rows.Count; i++)
        {
            returnStr.Append("{");
            for (int j = 0; j < dt.Columns.Count; j++)
            {
                returnStr.Append("\"");
                returnStr.Append(dt.Columns[j].ColumnName);
                returnStr.Append("\":\"");
                returnStr.Append(dt.Rows[i][j].ToString());
                returnStr.Append("\",");
            }
            // Drops the comma after the row's last column.
            returnStr.Remove(returnStr.Length - 1, 1);
            returnStr.Append("},");
        }
        // Drops the comma after the last object only when there are rows, so an empty table yields
        // [].
        if (dt.Rows.Count > 0)
        {
            returnStr.Remove(returnStr.Length - 1, 1);
        }
        returnStr.Append("]");
        if (withTableName)
        {
            returnStr.Append("}");
        }
        return returnStr.ToString();
    }

    public bool IsReusable
    {
        get
        {
            // Returning false makes ASP.NET create a new handler instance for each request.
            return false;
        }
    }
}
}

/*
 * Shows a hospital's fee types as a checkbox list and pre-checks the ones named in the FeeType
 * query string. Page_Load works out the hospital ID and stores the raw FeeType value in a hidden
 * field, then calls BindFeeType. BindFeeType reads that hidden field back, so the field has to be
 * set before the call.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using YYControls;
namespace Stat
{
    public class Stat_FeeType : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected CheckBoxList ck_FeeType;
        protected HiddenField hid_FeeType;

        protected void Page_Load(object sender, EventArgs e)
        {
            string HospitalID = "";
            HisControl.HisLogin.ChkSession("");
            HisControl.HisLogin.SetHeaderNoCache();


            // This throws if the session has no HospitalID entry. When the query string carries a
            // HospitalID key, with any value, the next step replaces this value.
            HospitalID = Session["HospitalID"].ToString();
            if (Request.QueryString["HospitalID"] != null)
            {
                HospitalID = Web.HisControl.HisLogin.SessionHospitalID();
            }
            if (Request.QueryString["FeeType"] != null)
            {
                this.hid_FeeType.Value = Request.QueryString["FeeType"].Trim();
            }
            BindFeeType(HospitalID);
        }
        private void BindFeeType(string strHospitalID)
        {
            string[] strChecks;
            string FeeType = this.hid_FeeType.Value;
            DataTable dtFeeType = BLL.Stat.Stat_OBill.Get_G_S_FeeType(strHospitalID);
            this.ck_FeeType.Items.Clear();
            for (int i = 0; i < dtFeeType.Rows.Count; i++)
            {
                // The item's text, its value and its Type attribute all come from the same FeeType
                // column.
                ListItem item = new ListItem(dtFeeType.Rows[i]["FeeType"].ToString(), dtFeeType.Rows[i]["FeeType"].ToString());
                item.Attributes.Add("Type", dtFeeType.Rows[i]["FeeType"].ToString());
                if (FeeType != "" && FeeType !=null)
                {
                    // Parentheses and quotes are stripped and a comma is appended. For example,
                    // ('A','B') becomes A,B, which splits into A, B and an empty last entry. The
                    // inner loop stops before that last entry.
                    FeeType = FeeType.Replace("(", "").Replace(")", "").Replace("'", "") + ",";
                    if (FeeType.Contains(','))
                    {
                        strChecks = FeeType.Split(',');
                        for (int j = 0; j < strChecks.Length - 1; j++)
                        {
                            if (strChecks[j] == dtFeeType.Rows[i]["FeeType"].ToString())
                            {
                                item.Selected = true;
                            }
                        }
                    }
                }
                this.ck_FeeType.Items.Add(item);
            }
        }
    }
}

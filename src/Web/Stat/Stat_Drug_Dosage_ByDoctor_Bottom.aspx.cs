/*
 * Shows drug-usage statistics for criteria posted across from the query page and can spread a
 * per-group ranking across extra columns. Page_Load copies the query page's public fields and
 * converts the row limits to integers; any failure clears strCon. BindData binds nothing while
 * strCon is blank. Otherwise it loads one row per drug and, when a ranking dimension is set, fills
 * statTopNum × 3 extra columns per row from a comma-separated detail string. sgv1_RowCreated needs
 * statItem and statTopNum already set; it rebuilds the header as two rows and hides the first two
 * columns.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Linq;

namespace Web.Stat
{
    public partial class Stat_Drug_Dosage_ByDoctor_Bottom : System.Web.UI.Page
    {
        //获取查询条件
        public string strCon = "";
        public string statItem = "";
        public string strOrder = "";
        public int topNum = 20;
        public int statTopNum = 20;
        public string Flag = "0";
        public string supplyID = "";
        public string dateType = "";
        public string startDate = "";
        public string stopDate = "";
        public string stockDept = ""; 
        protected void Page_Load(object sender, EventArgs e)
        {
            HisControl.HisLogin.ChkSession("");
            // PreviousPage is non-null only when another page handed this request over, by
            // cross-page post or transfer.
            if (Page.PreviousPage != null)
            {
                // A cast to the wrong page type or a non-numeric row limit throws here; the catch
                // blanks strCon so no query runs, though fields copied before the failure keep
                // their values.
                try 
                { 
                    if (PreviousPage.IsCrossPagePostBack)
                    {
                        Stat_Drug_Dosage_ByDoctor priorPage = (Stat_Drug_Dosage_ByDoctor)PreviousPage;
                        strCon = priorPage.strCon;
                        statItem = priorPage.statItem;
                        strOrder = priorPage.strOrder;
                        topNum = int.Parse(priorPage.topNum);
                        statTopNum = int.Parse(priorPage.statTopNum);
                        Flag = priorPage.Flag;
                        supplyID = priorPage.supply;
                        dateType = priorPage.dateType;
                        startDate = priorPage.startDate;
                        stopDate = priorPage.stopDate;
                        stockDept = priorPage.stockDept;
                } 
                }
                catch { strCon = ""; }
            }
            // On a cross-page post the target page's IsPostBack is false, so the grid binds on
            // that first arrival; later postbacks from this page do not rebind.
            if (!IsPostBack)
            {
                BindData();
            }
        }

        public void BindData()
        {
            string strTemp = ""; string[] arrTemp = null;
            if (strCon != "")
            {
                string hospitalId = Session["HospitalID"].ToString();
                DataTable dtMain = BLL.Stat.Stat_Drug.Get_Drug_Dosage_ByDoctor(hospitalId, topNum, strCon, strOrder, Flag, statItem, supplyID);
                // Ranking columns are added only when there are rows and a dimension; otherwise
                // the grid shows just the main columns.
                if(dtMain.Rows.Count > 0 && statItem != "")
                {
                    // Three columns per rank, as name, quantity and amount: with statTopNum 20
                    // this makes Item0 to Item59.
                    for (int i = 0; i < statTopNum * 3; i++)
                    {
                        dtMain.Columns.Add("Item" + i);
                    }

                    for (int i = 0; i < dtMain.Rows.Count; i++)
                    {
                        strTemp = BLL.Stat.Stat_Drug.Get_Drug_Dosage_ByDoctor_Detail2(hospitalId, statTopNum, dtMain.Rows[i]["DrugCode"].ToString(), dtMain.Rows[i]["drugspec"].ToString(), strCon, statItem, Flag, strOrder);
                        // A result with no comma leaves the row's Item columns empty; the split
                        // parts fill Item0 onward in order, so the string must hold at most
                        // statTopNum × 3 parts.
                        if (strTemp.Contains(','))
                        {
                            arrTemp = strTemp.Split(',');
                            for (int j = 0; j < arrTemp.Length; j++)
                            {
                                dtMain.Rows[i]["Item" + j] = arrTemp[j].ToString();
                            }
                        }
                    }
                }
                sgv1.DataSource = dtMain;
                sgv1.DataBind();
            }
        }

        protected void sgv1_RowCreated(object sender, GridViewRowEventArgs e)
        {
            if (statItem != "")
            {
                switch (e.Row.RowType)
                {
                    case DataControlRowType.Header:  //标题信息
                        TableCellCollection tcHeader = e.Row.Cells;
                        // The first header row gets three cells: a blank one spanning two columns,
                        // a totals cell spanning three, and the ranking title spanning all Item
                        // columns.
                        tcHeader.Clear();
                        tcHeader.Add(new TableHeaderCell());
                        tcHeader[0].Attributes.Add("colspan", "2");
                        tcHeader[0].Text = "";
                        tcHeader[0].Attributes.Add("nowrap", "nowrap");
                        tcHeader.Add(new TableHeaderCell());
                        tcHeader[1].Attributes.Add("colspan", "3");
                        tcHeader[1].Text = "合计";
                        tcHeader[1].Attributes.Add("nowrap", "nowrap");
                        int colSpan = statTopNum * 3;
                        tcHeader.Add(new TableHeaderCell());
                        tcHeader[2].Attributes.Add("colspan", colSpan.ToString());
                        tcHeader[2].Attributes.Add("height", "24px");
                        string spanString = "";
                        // ToUpper makes the match case-insensitive; an unmatched name leaves the
                        // label blank.
                        if (statItem.ToUpper() == "ORDERDOCTOR")
                            spanString = "医生";
                        else if (statItem.ToUpper() == "ORDERDEPT")
                            spanString = "科室";
                        else if (statItem.ToUpper() == "FEETYPE")
                            spanString = "费别";
                        // Cell text goes into the HTML as is, so the trailing tags close the first
                        // header row and open a second; every later cell lands in that second row.
                        tcHeader[2].Text = "排名情况（" + spanString + "前" + statTopNum + "名）</th></tr><tr>";

                        tcHeader.Add(new TableHeaderCell());
                        tcHeader[3].Attributes.Add("nowrap", "nowrap");
                        tcHeader[3].Attributes.Add("height", "24px");
                        tcHeader[3].Text = "名次";
                        tcHeader.Add(new TableHeaderCell());
                        tcHeader[4].Attributes.Add("nowrap", "nowrap");
                        tcHeader[4].Text = "药品名称";
                        tcHeader[4].Attributes.Add("nowrap", "nowrap");
                        tcHeader.Add(new TableHeaderCell());
                        tcHeader[5].Text = "数量";
                        tcHeader[5].Attributes.Add("nowrap", "nowrap");
                        tcHeader.Add(new TableHeaderCell());
                        tcHeader[6].Text = "单位";
                        tcHeader[6].Attributes.Add("nowrap", "nowrap");
                        tcHeader.Add(new TableHeaderCell());
                        tcHeader[7].Text = "金额";
                        tcHeader[7].Attributes.Add("nowrap", "nowrap");
                        // Each group of three becomes label n, quantity n, amount n; for i = 4, i
                        // % 3 is 1 and i / 3 + 1 is 2, giving quantity 2.
                        for (int i = 0; i < colSpan; i++)
                        {
                            tcHeader.Add(new TableHeaderCell());
                            tcHeader[8 + i].Attributes.Add("nowrap", "nowrap");
                            int intMod = i % 3;
                            switch (intMod)
                            {
                                case 0: 
                                        {
                                            tcHeader[8 + i].Text = spanString + (i / 3 + 1).ToString();
                                            break;
                                        }
                                case 1: {
                                            tcHeader[8 + i].Text = "数量" + (i / 3 + 1).ToString();
                                            break;
                                }
                                case 2:
                                {
                                    tcHeader[8 + i].Text =  "金额" + (i / 3 + 1).ToString();
                                break;
                        }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            // Data rows always hide their first two cells, whether or not a ranking is shown.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                e.Row.Cells[0].CssClass = "Hidden";
                e.Row.Cells[1].CssClass = "Hidden";
            }

            // With no ranking the default header is kept, so its first two cells are hidden to
            // line up with the data rows.
            if (statItem == "" && e.Row.RowType == DataControlRowType.Header)
            {
                e.Row.Cells[0].CssClass = "Hidden";
                e.Row.Cells[1].CssClass = "Hidden";
            }
        }
    }
}

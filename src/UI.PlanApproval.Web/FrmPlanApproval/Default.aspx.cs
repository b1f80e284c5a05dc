/*
 * Lists plan approval records in a paged GridView with a search panel above it. Page_Load checks
 * menu permission on every request and ends the response when checkMenu returns a blank mode. On
 * the first request Page_PreRender builds PageBar from config and the query string, fills the
 * travel-kind list and calls ReLoad. ReLoad reads the search panel into SearchValue, fetches one
 * page from actPlanApprovalDAO and copies the paging state into hidden fields. Search and paging
 * postbacks rebuild PageBar, from config or from those hidden fields, and call ReLoad again.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.WebControls;
using DBModel;
using ShareTable.DAO;
using MyLibrary;
using Core.Model;
using ShareFunc;

namespace UI.PlanApproval.Web.FrmPlanApproval
{
    public partial class Default : Core.BaseForm.basePage
    {
        protected void Page_PreRender(object sender, EventArgs e)
        {
            // Runs only on the first request, because the postback handlers below build their own
            // PageBar before reloading.
            if (!IsPostBack)
            {
                // PageIndex and SelectedIndex come from the query string that RowDataBound writes
                // into each select link, so following a link reopens the same page with that row
                // marked.
                base.PageBar = new PageBar()
                {
                    PageSize = DBConver.ToInt(ConfigExt.GetAppConfig("PageSize")),
                    PageIndex = DBConver.ToInt(QueryString.GetValue("pageIndex")),
                    ItemsCount = 0,
                    SelectedIndex = DBConver.ToInt(QueryString.GetValue("selectedIndex"))
                };
                // These items are added only when the request is not a postback, which keeps them
                // from being added twice.
                ddlplnTrlKind.Items.Add(new ListItem("029201 大陸旅費", "029201"));
                ddlplnTrlKind.Items.Add(new ListItem("029301 國外旅費", "029301"));
                ddlplnTrlKind.Items.Add(new ListItem("020102 訓練費", "020102"));

                // IndexOf is case-sensitive and matches "WIN" anywhere in the query, including
                // inside a parameter value.
                if (Request.Url.Query.IndexOf("WIN") > -1) //開新視窗用的
                    DataFunc.SetSearchCtrls(pnlSearch.Controls, SearchValue);
                else SearchValue.Clear();//清掉之前的搜尋條件

                ReLoad();
            }
        }

        /// <summary>
        /// Page_Load runs before PreRender and before click handlers, so a failed check here stops
        /// both the list and any postback action.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string menuid = Request.QueryString["MenuID"];
            short usrsys = DBConver.ToShort(Session["default_UserSysNo"]);

            using (sysMenuBaseDAO dao = new sysMenuBaseDAO())
            {
                Mod = dao.checkMenu(menuid, usrsys);
            }
            if (string.IsNullOrWhiteSpace(Mod))
            {
                ToolsFun.WebMsgFun.Show("您沒有權限進入此單元。");
                Response.End();
            }
            hdfMenuID.Value = menuid;
        }

        /// <summary>
        /// SearchValue is filled from the panel first, with DefYear, so the query uses the current
        /// criteria. rowCount is the total match count returned through the out parameter, not the
        /// count on this page. The hidden fields mirror PageBar so that btnPage_Click can rebuild
        /// it on the next postback.
        /// </summary>
        public void ReLoad()
        {
            int rowCount = 0;
            DataFunc.SetSearchValue(SearchValue, pnlSearch, DefYear.ToString());
            IEnumerable<actPlanApproval> ol = null;
            using (actPlanApprovalDAO dao = new actPlanApprovalDAO())
            {
                ol = dao.get_List(
                    DBConver.ToShort(DefYear)
                    , SearchValue
                    , PageBar.PageIndex
                    , PageBar.PageSize
                    , out rowCount);
            }
            PageBar.ItemsCount = rowCount;

            GridView1.DataSource = ol;
            GridView1.DataBind();

            hdfPageSize.Value = PageBar.PageSize.ToString();
            hdfPageIndex.Value = PageBar.PageIndex.ToString();
            hdfItemsCount.Value = rowCount.ToString();
            hdfSelectedIndex.Value = PageBar.SelectedIndex.ToString();
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            GridViewRow row = e.Row;

            // The cast runs for header and footer rows too, but item is only used inside the
            // data-row branch.
            actPlanApproval item = row.DataItem as actPlanApproval;
            if (row.RowType == DataControlRowType.DataRow)
            {
                if ((row.RowState & DataControlRowState.Selected) == DataControlRowState.Selected)
                    row.SetControlValue("hlkSelect", "V");

                LinkButton hlkSelect = (LinkButton)row.FindControl("hlkSelect");

                string url = Request.Url.LocalPath;
                // Example: row 3 on page 2 gives "...?MenuID=X&selectedIndex=3&pageIndex=2", and
                // Page_PreRender reads these values back.
                url = string.Format("{0}?MenuID={1}&selectedIndex={2}&pageIndex={3}",
                    url, QueryString.GetValue("MenuID"), row.RowIndex, PageBar.PageIndex);
                hlkSelect.PostBackUrl = url;

                // RowIndex counts from 0 within the current page, so SelectedIndex is relative to
                // the page shown, not to the whole result set.
                if (PageBar.SelectedIndex == row.RowIndex) hlkSelect.Text = "V";

                // The tooltip holds the record key as year_code; for example, year 112 with code 5
                // gives "112_5".
                string keys = item.acmYear + "_"+ item.plnTrlAppCode.ToString();
                row.SetControlToolTip(keys);

            }
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                // A new search starts again at the first page and the first row. ItemsCount stays
                // at its default until ReLoad sets it.
                PageBar = new PageBar()
                {
                    PageIndex = 0,
                    SelectedIndex = 0,
                    PageSize = DBConver.ToInt(ConfigExt.GetAppConfig("PageSize"))
                };
                ReLoad();
            }
            catch (Exception ex)
            {
                string msg = "資料查詢發生錯誤！" + Environment.NewLine;
                // When there is an inner exception, its message is shown instead of the outer one.
                if (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                    msg += DBConver.ToErrorMsg(ex.Message);
                }
                else
                    msg += DBConver.ToErrorMsg(ex.Message);

                JavaScriptExt.Alert(msg);
            }
        }

        protected void hlkSelect_Click(object sender, EventArgs e)
        {
            // Only the row whose index matches the query-string selectedIndex shows "V"; every
            // other row is reset to "選取".
            int selectedIndex = DBConver.ToInt(QueryString["selectedIndex"]);
            hdfSelectedIndex.Value = selectedIndex.ToString();
            for (int i = 0; i < GridView1.Rows.Count; i++)
            {
                LinkButton hlkSelect = (LinkButton)GridView1.Rows[i].FindControl("hlkSelect");
                if (selectedIndex == i) hlkSelect.Text = "V";
                else hlkSelect.Text = "選取";
            }
        }

        protected void btnSearchClear_Click(object sender, EventArgs e)
        {
            // This clears the controls only. The grid and SearchValue stay as they are until the
            // next ReLoad.
            DataFunc.ClearCtrlsData(pnlSearch.Controls);
        }

        protected void btnPage_Click(object sender, EventArgs e)
        {
            // The posted hdfPageIndex value decides which page loads, since ReLoad passes
            // PageBar.PageIndex to the query.
            PageBar = new PageBar()
            {
                PageSize = DBConver.ToInt(hdfPageSize.Value),
                PageIndex = DBConver.ToInt(hdfPageIndex.Value),
                ItemsCount = DBConver.ToInt(hdfItemsCount.Value),
                SelectedIndex = DBConver.ToInt(hdfSelectedIndex.Value)
            };
            ReLoad();
        }
    }
}

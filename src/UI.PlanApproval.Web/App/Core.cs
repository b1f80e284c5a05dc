/*
 * Defines the paging model and the form-mode enum, and a base page that gives derived pages typed
 * access to session values, query-string parameters and a per-path search dictionary. It also has
 * a script that closes a popup and reloads its opener.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Core.Model;
using MyLibrary;

namespace Core.Model
{
    public class PageBar
    {
        public int PageSize { get; set; }
        public int PageIndex { get; set; }
        public int ItemsCount { get; set; }
        public int SelectedIndex { get; set; }
    }

    public enum PageFormStatus { 新增, 查詢, 修改, 刪除 }
}

namespace Core.BaseForm
{
    public class basePage : System.Web.UI.Page
    {
        public PageBar PageBar { get; set; }
        public string Mod { get; set; }
        public NameValueCollection QueryString => Request.QueryString;
        /// <summary>
        /// DBConver.ToInt turns a missing or non-numeric session value into 0.
        /// </summary>
        public int DefYear => DBConver.ToInt(Session["default_Year"]);
        public string UserName => Session["default_UserName"] as string;

        //搜尋條件存於Session，每頁一份
        public Dictionary<string, string> SearchValue
        {
            get
            {
                // Keying by Request.Path keeps one dictionary per page, so a page's filters
                // survive a trip to another page and back.
                string key = "SearchValue" + Request.Path;
                if (Session[key] == null) Session[key] = new Dictionary<string, string>();
                return (Dictionary<string, string>)Session[key];
            }
        }

        public PageFormStatus FormStatus
        {
            get
            {
                PageFormStatus status;
                // If FormStatus is absent or unparsable, TryParse leaves status at its default,
                // the first member 新增.
                Enum.TryParse(QueryString.GetValue("FormStatus"), out status);
                return status;
            }
        }

        //顯示訊息，重新載入開啟本視窗的列表(WIN)後關閉視窗
        public void PageCloseAndBack(string msg)
        {
            // Adds WIN=1 to the opener's URL unless it already contains WIN. The list tests show
            // WIN=1 restores the stored search.
            ClientScript.RegisterStartupScript(GetType(), "close", JavaScriptExt.AlertScript(msg)
                + "if(window.opener){var u=opener.location.href;opener.location.href=u.indexOf('WIN')<0?u+'&WIN=1':u;}window.close();", true);
        }
    }
}

/*
 * Test client that acts like a browser. One HttpClient with a cookie jar keeps the session, and
 * the constructor logs in through a stub login page. Get stores the returned HTML, and Post
 * rebuilds the form from that stored HTML before posting back. Tests run one at a time because
 * they share a server and a database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UI.PlanApproval.Tests
{
    //瀏覽器般的使用者：以替身登入頁登入，GET 頁面，並帶著畫面上的欄位回傳(postback)
    public class Site
    {
        public const string List = "FrmPlanApproval/Default.aspx?MenuID=PLN01", Edit = "FrmPlanApprovalT_PlanApproval/Modify.aspx?MenuID=PLN01";
        readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri("http://127.0.0.1:8079/") };
        public static readonly short Year = (short)DateTime.Today.Year;
        public string Html;


        /// <summary>
        /// A usrSysNo of 0 or below skips login and leaves an anonymous session.
        /// </summary>
        public Site(int usrSysNo = 1)
        {
            if (usrSysNo > 0) Get("stubs/Login.aspx?usrSysNo=" + usrSysNo);
        }

        public string Get(string url) => Html = http.GetStringAsync(url).Result;

        /// <summary>
        /// Posts JSON to a page method on the edit page and returns the raw response body.
        /// </summary>
        public string Call(string method, string json)
            => http.PostAsync("FrmPlanApprovalT_PlanApproval/Modify.aspx/" + method + "?MenuID=PLN01", new StringContent(json, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;

        static string Attr(string tag, string name)
        {
            // Requires whitespace before the attribute name, so name does not match inside
            // data-name. The value is HTML-decoded.
            var m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        //送出畫面上的欄位，再以 "name=value" 覆寫；button 為按鈕名稱或 __EVENTTARGET 的目標
        public string Post(string url, string button, params string[] fields)
        {
            var form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(Html, "<input[^>]*>"))
            {
                string type = Attr(m.Value, "type"), name = Attr(m.Value, "name");
                // Submit and button inputs are left out so only the chosen button is sent. A
                // checkbox counts only if checked, and defaults to on.
                if (name != null && type != "submit" && type != "button" && (type != "checkbox" || m.Value.Contains("checked")))
                    form[name] = Attr(m.Value, "value") ?? (type == "checkbox" ? "on" : "");
            }
            foreach (Match m in Regex.Matches(Html, "<select[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                var options = Regex.Matches(m.Groups[1].Value, "<option[^>]*>").Cast<Match>().Select(o => o.Value).ToList();
                // Uses the selected option, or else the first one, as a browser would.
                string selected = options.FirstOrDefault(o => o.Contains("selected")) ?? options.FirstOrDefault();
                form[Attr(m.Value, "name")] = selected == null ? "" : Attr(selected, "value");
            }
            // A name containing $ is a control UniqueID raised through __EVENTTARGET. Any other
            // name is sent as a clicked submit button.
            if (button.Contains("$")) form["__EVENTTARGET"] = button;
            else form[button] = button;
            // Each override splits at its first =, so a value may itself contain =.
            foreach (string f in fields) form[f.Substring(0, f.IndexOf('='))] = f.Substring(f.IndexOf('=') + 1);
            var response = http.PostAsync(url, new FormUrlEncodedContent(form)).Result;
            return Html = response.Content.ReadAsStringAsync().Result;
        }
    }
}

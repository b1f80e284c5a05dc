/*
 * Small shared helpers. They convert loose values to numbers, look up app settings, build and
 * register JavaScript alerts, and extend query strings and grid rows.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace MyLibrary
{
    public static class DBConver
    {
        public static int ToInt(object value)
        {
            int result;
            // Null, empty, non-numeric or out-of-range text yields 0, because TryParse sets result
            // to 0 on failure.
            int.TryParse(Convert.ToString(value), out result);
            return result;
        }

        public static short ToShort(object value)
        {
            short result;
            short.TryParse(Convert.ToString(value), out result);
            return result;
        }

        /// <summary>
        /// Drops carriage returns and turns newlines into spaces so the message stays on one line.
        /// A null message becomes empty.
        /// </summary>
        public static string ToErrorMsg(string msg) => (msg ?? "").Replace("\r", "").Replace("\n", " ");
    }

    public static class ConfigExt
    {
        public static string GetAppConfig(string key) => ConfigurationManager.AppSettings[key];
    }

    public static class JavaScriptExt
    {
        /// <summary>
        /// JavaScriptStringEncode escapes quotes and backslashes so the message cannot end the
        /// single-quoted string.
        /// </summary>
        public static string AlertScript(string msg) => "alert('" + HttpUtility.JavaScriptStringEncode(msg) + "');";

        public static void Alert(string msg)
        {
            Page page = (Page)HttpContext.Current.Handler;
            // The message doubles as the script key, so an identical message registered twice on
            // one page shows only once.
            page.ClientScript.RegisterStartupScript(typeof(JavaScriptExt), msg, AlertScript(msg), true);
        }
    }

    public static class WebExt
    {
        public static string GetValue(this NameValueCollection query, string name, bool emptyIfNull = false)
            => query[name] ?? (emptyIfNull ? "" : null);

        /// <summary>
        /// Throws when id is not found or the control has no Text, since the cast needs
        /// ITextControl.
        /// </summary>
        public static void SetControlValue(this GridViewRow row, string id, string text)
            => ((ITextControl)row.FindControl(id)).Text = text;

        public static void SetControlToolTip(this GridViewRow row, string text) => row.ToolTip = text;
    }
}

namespace ToolsFun
{
    public static class WebMsgFun
    {
        public static void Show(string msg)
            => HttpContext.Current.Response.Write("<script>" + MyLibrary.JavaScriptExt.AlertScript(msg) + "</script>" + HttpUtility.HtmlEncode(msg));
    }
}

/*
 * Copies values between web controls and models or search dictionaries. A control's ID, minus a
 * fixed-length prefix such as txt, ddl or chk, is matched to a property or key name. Fields walks
 * the control tree depth-first, and GetValue and SetValue convert each control kind to and from a
 * string. TmbmFunc hands out the next sequence number for a table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using ShareTable.DAO;

namespace ShareFunc
{
    public static class DataFunc
    {
        //輸入控制項(txt、ddl、chk)與其去掉前綴的欄位名稱
        static IEnumerable<KeyValuePair<string, Control>> Fields(ControlCollection ctrls, int prefix)
        {
            foreach (Control c in ctrls)
            {
                // A control is yielded only if its ID is longer than the prefix, and the walk
                // still descends into every control. With prefix 3, txtplnTrlAppName yields
                // plnTrlAppName.
                if ((c is TextBox || c is ListControl || c is CheckBox) && c.ID != null && c.ID.Length > prefix)
                    yield return new KeyValuePair<string, Control>(c.ID.Substring(prefix), c);
                foreach (var f in Fields(c.Controls, prefix)) yield return f;
            }
        }

        static string GetValue(Control c)
        {
            // An unchecked box gives null rather than another letter, so SetModel stores null and
            // SetSearchValue stores an empty string.
            if (c is CheckBox) return ((CheckBox)c).Checked ? "Y" : null;
            if (c is ListControl) return ((ListControl)c).SelectedValue;
            return ((TextBox)c).Text;
        }

        static void SetValue(Control c, string value)
        {
            if (c is CheckBox) ((CheckBox)c).Checked = value == "Y";
            else if (c is ListControl)
            {
                ListControl list = (ListControl)c;
                list.ClearSelection();
                // Selection is cleared first, so a value with no matching item leaves no item
                // explicitly selected.
                ListItem item = list.Items.FindByValue(value ?? "");
                if (item != null) item.Selected = true;
            }
            else ((TextBox)c).Text = value;
        }

        public static void SetSearchValue(Dictionary<string, string> searchValue, Control panel, string year)
        {
            // Every prefixed field overwrites its key, so emptied fields clear earlier values.
            // acmYear is set last and overrides any field of that name.
            foreach (var f in Fields(panel.Controls, 3)) searchValue[f.Key] = GetValue(f.Value) ?? "";
            searchValue["acmYear"] = year;
        }

        public static void SetSearchCtrls(ControlCollection ctrls, Dictionary<string, string> searchValue)
        {
            foreach (var f in Fields(ctrls, 3))
                if (searchValue.ContainsKey(f.Key)) SetValue(f.Value, searchValue[f.Key]);
        }

        public static void ClearCtrlsData(ControlCollection ctrls)
        {
            foreach (var f in Fields(ctrls, 3)) SetValue(f.Value, "");
        }

        public static void SetControls(ControlCollection ctrls, object model, int prefix)
        {
            foreach (var f in Fields(ctrls, prefix))
            {
                var p = model.GetType().GetProperty(f.Key);
                if (p == null) continue;
                object value = p.GetValue(model);
                // Dates are shown as yyyy/MM/dd with the time dropped, and null properties become
                // null text.
                SetValue(f.Value, value is DateTime ? ((DateTime)value).ToString("yyyy/MM/dd") : value?.ToString());
            }
        }

        public static void SetModel(object model, ControlCollection ctrls, int prefix)
        {
            foreach (var f in Fields(ctrls, prefix))
            {
                var p = model.GetType().GetProperty(f.Key);
                if (p == null) continue;
                string value = GetValue(f.Value);
                Type type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                // Blank text becomes null. Otherwise the trimmed text is converted to the
                // property's underlying type, so text that doesn't parse throws.
                p.SetValue(model, string.IsNullOrWhiteSpace(value) ? null : Convert.ChangeType(value.Trim(), type));
            }
        }
    }

    public static class TmbmFunc
    {
        //該年度的下一個編號
        public static int GetSystemNo(string table, string yearColumn, int year, string codeColumn)
            => Convert.ToInt32(BaseDAO.Scalar(string.Format("select coalesce(max({0}),0)+1 from {1} where {2}=@p0", codeColumn, table, yearColumn), year));
    }
}

/*
 * Tests the plan list page through Site, and the DAO paging query directly. Rows are counted from
 * rendered table rows that carry a title attribute. The seeded year has three plans, and
 * BrowsePagesAndSelectsARow adds twelve more with codes 101 to 112, then deletes them afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DBModel;
using ShareTable.DAO;
using Xunit;

namespace UI.PlanApproval.Tests
{
    public class ListTests
    {
        static readonly short Year = Site.Year;
        /// <summary>
        /// Counts grid rows by their title attribute, which holds year_code.
        /// </summary>
        static int Rows(string html) => Regex.Matches(html, "<tr title=").Count;

        [Fact]
        public void BrowsePagesAndSelectsARow()
        {
            var added = Enumerable.Range(101, 12).Select(i => new actPlanApproval { acmYear = Year, plnTrlAppCode = i, plnTrlPlanCode = "P003", plnTrlAppName = "分頁" + i }).ToList();
            // The twelve inserts are queued and written by a single Save.
            using (var dao = new actPlanApprovalDAO()) { added.ForEach(dao.Add); dao.Save(); }
            try
            {
                var site = new Site();
                // Page size is 10, so fifteen rows give 10 on the first page and 5 on the second.
                Assert.Equal(10, Rows(site.Get(Site.List)));
                Assert.Contains("<tr title=\"" + Year + "_1\">", site.Html);
                Assert.Contains("id=\"hdfItemsCount\" name=\"hdfItemsCount\" value=\"15\"", site.Html);
                site.Post(Site.List, "btnPage", "hdfPageIndex=1");
                Assert.Equal(5, Rows(site.Html));
                Assert.Contains("分頁112", site.Html);
                // The $ in the name makes Site post it as __EVENTTARGET. The row at index 2 then
                // shows V instead of the select text, and its index is kept in hdfSelectedIndex.
                site.Post(Site.List + "&selectedIndex=2&pageIndex=1", "GridView1$ctl04$hlkSelect");
                Assert.Matches("hlkSelect_2\"[^>]*>V<", site.Html);
                Assert.Equal(4, Regex.Matches(site.Html, ">選取<").Count);
                Assert.Contains("id=\"hdfSelectedIndex\" name=\"hdfSelectedIndex\" value=\"2\"", site.Html);
            }
            finally
            {
                using (var dao = new actPlanApprovalDAO()) { added.ForEach(dao.Del); dao.Save(); }
            }
        }

        [Fact]
        public void SearchesClearsAndComesBackWithTheSearch()
        {
            var site = new Site();
            site.Get(Site.List);
            // With no filters, all three seeded plans match.
            Assert.Equal(3, Rows(site.Post(Site.List, "btnSearch")));
            // Each case fills one filter only: code, name substring, or plan kind.
            foreach (var (field, value, found) in new[] { (0, "2", "東京研討會"), (1, "訓練", "新進人員訓練"), (2, "029201", "上海產業考察") })
            {
                string[] fields = { "txtplnTrlAppCode=", "txtplnTrlAppName=", "ddlplnTrlKind=" };
                fields[field] += value;
                Assert.Equal(1, Rows(site.Post(Site.List, "btnSearch", fields)));
                Assert.Contains(found, site.Html);
            }
            // Returning with WIN=1 restores the stored search, here the last kind filter.
            site.Get(Site.List + "&WIN=1");
            Assert.Contains("selected=\"selected\" value=\"029201\"", site.Html);
            Assert.Equal(1, Rows(site.Html));
            // Clearing resets the drop-down and the stored search, so a later plain GET shows all
            // rows again.
            site.Post(Site.List, "btnSearchClear");
            Assert.Contains("selected=\"selected\" value=\"\"", site.Html);
            Assert.Equal(3, Rows(site.Get(Site.List)));
        }

        [Fact]
        public void GetListFiltersAndBoundsPages()
        {
            int count = 0;
            using (var dao = new actPlanApprovalDAO())
            {
                Func<Dictionary<string, string>, int, int, List<actPlanApproval>> list = (search, page, size) => dao.get_List(Year, search, page, size, out count).ToList();
                // Name and kind filters combine with AND.
                Assert.Equal(new[] { 3 }, list(new Dictionary<string, string> { { "plnTrlAppName", "人員" }, { "plnTrlKind", "020102" } }, 0, 10).Select(p => p.plnTrlAppCode));
                Assert.Empty(list(new Dictionary<string, string> { { "plnTrlAppCode", "3" }, { "plnTrlKind", "029201" } }, 0, 10));
                // Page 1 with size 2 skips two rows and returns the third, code 3, while count
                // still reports all 3.
                Assert.Equal(new[] { 3 }, list(new Dictionary<string, string>(), 1, 2).Select(p => p.plnTrlAppCode));
                Assert.Equal(3, count);
                // A page past the end is empty, but the count is unchanged.
                Assert.Empty(list(new Dictionary<string, string>(), 5, 2));
                Assert.Equal(3, count);
            }
        }
    }
}

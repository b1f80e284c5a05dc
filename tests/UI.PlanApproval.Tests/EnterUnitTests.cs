/*
 * Checks that menu permission gates both the list and edit pages. User 1 sees data and inputs,
 * while user 2 and an anonymous session get the no-permission message and no input fields.
 */
using Xunit;

namespace UI.PlanApproval.Tests
{
    public class EnterUnitTests
    {
        [Fact]
        public void OnlyUserWithMenuPermissionEntersBothPages()
        {
            var permitted = new Site(1);
            Assert.Contains("上海產業考察", permitted.Get(Site.List));
            Assert.Contains("id=\"GridView1\"", permitted.Html);
            Assert.Contains("id=\"txtplnTrlAppCode\"", permitted.Get(Site.Edit + "&FormStatus=新增"));
            Assert.Contains("value=\"東京研討會\"", permitted.Get(Site.Edit + "&FormStatus=查詢&Keys=" + System.Uri.EscapeDataString("{\"acmYear\":\"" + System.DateTime.Today.Year + "\",\"plnTrlAppCode\":\"2\"}")));
            // Site(0) skips the stub login, so that session has no user.
            foreach (var other in new[] { new Site(2), new Site(0) })
                foreach (string url in new[] { Site.List, Site.Edit + "&FormStatus=新增" })
                {
                    Assert.Contains("您沒有權限進入此單元。", other.Get(url));
                    Assert.DoesNotContain("txtplnTrlAppCode", other.Html);
                }
        }
    }
}

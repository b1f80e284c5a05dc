/*
 * End-to-end tests of the plan edit page, driven through Site against a running server and seeded
 * database, plus direct tests of DataFunc and TmbmFunc. They expect the current year to hold plans
 * 1 to 3, with plan 3 already in use. Tests that write create their own codes and remove them in
 * finally blocks. Make and Drop write with raw SQL, while Plan and UsersOf read back through the
 * DAOs.
 */
using System;
using System.Linq;
using System.Web.UI.WebControls;
using DBModel;
using ShareFunc;
using ShareTable.DAO;
using Xunit;

namespace UI.PlanApproval.Tests
{
    public class EditTests
    {
        static readonly short Year = Site.Year;
        /// <summary>
        /// Posted hidden field carrying the member list as JSON, naming users 1 and 2.
        /// </summary>
        const string Members = "hdfTrlMember_insert=[{\"ctmDepCode\":\"D01\",\"ctmUserSysNo\":1,\"ctmRankCode\":\"R1\"},{\"ctmDepCode\":\"D02\",\"ctmUserSysNo\":2,\"ctmRankCode\":\"R2\"}]";

        static string Edit(string status, int code)
            => Site.Edit + "&FormStatus=" + status + "&Keys=" + Uri.EscapeDataString("{\"acmYear\":\"" + Year + "\",\"plnTrlAppCode\":\"" + code + "\"}");

        static actPlanApproval Plan(int code)
        {
            using (var dao = new actPlanApprovalDAO()) return dao.getData(Year, code);
        }

        static short[] UsersOf(int code)
        {
            using (var dao = new codTrlMemberDAO()) return dao.GetListByYearCode(Year, code).Select(m => m.ctmUserSysNo).ToArray();
        }

        //測試自己的計畫：編號 code、一位出差人員(使用者3)
        static void Make(int code) => BaseDAO.Scalar("insert into actPlanApproval (acmYear, plnTrlAppCode, plnTrlPlanCode, plnTrlAppName) values (@p0, @p1, 'P003', '測試' || @p1);"
            + "insert into codTrlMember values (@p0, @p1, 'D01', 3, 'R3')", Year, code);

        /// <summary>
        /// Deletes by code across all years.
        /// </summary>
        static void Drop(int code) => BaseDAO.Scalar("delete from actPlanApproval where plnTrlAppCode=@p0; delete from codTrlMember where plnTrlAppCode=@p0", code);

        [Fact]
        public void AddsAPlanWithTwoMembers()
        {
            var site = new Site();
            try
            {
                // A new form pre-fills the next code, 4, lists plan codes in the drop-down, and
                // has no delete button.
                Assert.Contains("value=\"4\"", site.Get(Site.Edit + "&FormStatus=新增"));
                Assert.Contains(">[P001] 兩岸交流考察<", site.Html);
                Assert.DoesNotContain("btnDelete", site.Html);
                site.Post(Site.Edit + "&FormStatus=新增", "btnSave", "txtplnTrlAppName=新計畫", "ddlplnTrlPlanCode=P002", Members);
                Assert.Contains("資料新增成功！", site.Html);
                // WIN appears in the close-and-reload script that PageCloseAndBack emits.
                Assert.Contains("WIN", site.Html);
                Assert.Equal("王小明", Plan(4).codModifyUser);
                Assert.Equal(new short[] { 1, 2 }, UsersOf(4));
            }
            finally { Drop(4); }
        }

        [Fact]
        public void ViewsAPlanWithoutSaveOrDelete()
        {
            var site = new Site();
            site.Get(Edit("查詢", 2));
            Assert.Contains("value=\"東京研討會\"", site.Html);
            // Plan 2's seeded start date is sixty days from today, shown in yyyy/MM/dd form.
            Assert.Contains("value=\"" + DateTime.Today.AddDays(60).ToString("yyyy/MM/dd") + "\"", site.Html);
            Assert.Contains("id=\"panplnModify\"", site.Html);
            Assert.DoesNotContain("btnSave", site.Html);
            Assert.DoesNotContain("btnDelete", site.Html);
            // Plan 2 shows panplnModify but plan 1 does not, so the panel depends on the plan's
            // data.
            Assert.DoesNotContain("panplnModify", site.Get(Edit("查詢", 1)));
            Assert.Contains("查無此筆資料!", site.Get(Edit("查詢", 999)));
        }

        [Fact]
        public void ModifiesAPlanAndReplacesItsMembers()
        {
            Make(201);
            try
            {
                var site = new Site();
                Assert.Contains("id=\"panplnModify\"", site.Get(Edit("修改", 201)));
                // chkplnModifyFlag=on checks the box, which SetModel stores as Y.
                site.Post(Edit("修改", 201), "btnSave", "txtplnTrlAppName=改名", "chkplnModifyFlag=on", Members);
                Assert.Contains("資料更新成功！", site.Html);
                Assert.Equal("改名", Plan(201).plnTrlAppName);
                Assert.Equal("Y", Plan(201).plnModifyFlag);
                // The old member, user 3, is replaced by the posted members 1 and 2.
                Assert.Equal(new short[] { 1, 2 }, UsersOf(201));
            }
            finally { Drop(201); }
        }

        [Fact]
        public void FailedSaveShowsTheReasonAndWritesNothing()
        {
            Make(202);
            try
            {
                var site = new Site();
                site.Get(Edit("修改", 202));
                // An empty name makes the save fail. The test expects neither the plan nor its
                // member list to change.
                site.Post(Edit("修改", 202), "btnSave", "txtplnTrlAppName=", Members);
                Assert.Contains("儲存失敗!", site.Html);
                Assert.Equal("測試202", Plan(202).plnTrlAppName);
                Assert.Equal(new short[] { 3 }, UsersOf(202));
                // The plan row is removed behind the page's back. The next save must then report
                // not found and leave the members untouched.
                BaseDAO.Scalar("delete from actPlanApproval where plnTrlAppCode=202");
                Assert.Contains("查無此筆資料!", site.Post(Edit("修改", 202), "btnSave", "txtplnTrlAppName=改名", Members));
                Assert.Equal(new short[] { 3 }, UsersOf(202));
            }
            finally { Drop(202); }
        }

        [Fact]
        public void DeletesAPlanWithItsMembersOnlyWhenNotInUse()
        {
            Make(203);
            var site = new Site();
            site.Get(Edit("刪除", 203));
            site.Post(Edit("刪除", 203), "btnDelete");
            Assert.Contains("資料刪除成功！", site.Html);
            Assert.Null(Plan(203));
            // Deleting the plan also removes its members.
            Assert.Empty(UsersOf(203));

            // Plan 3 is in use in the seeded data, so delete is refused with no button, and modify
            // shows a warning.
            Assert.Contains("此筆資料己在使用中，無法刪除!", site.Get(Edit("刪除", 3)));
            Assert.DoesNotContain("btnDelete", site.Html);
            Assert.Contains("此筆資料己在使用中!", site.Get(Edit("修改", 3)));
            site.Get(Edit("刪除", 1));
            // Plan 1 becomes in use only after the delete form has loaded, so the refusal must
            // also happen on postback.
            BaseDAO.Scalar("insert into actMain values (@p0, 1)", Year);
            try
            {
                Assert.Contains("此筆資料己在使用中，無法刪除!", site.Post(Edit("刪除", 1), "btnDelete"));
                Assert.NotNull(Plan(1));
            }
            finally { BaseDAO.Scalar("delete from actMain"); }
        }

        [Fact]
        public void PageMethodsAnswerTheMembersAndTheirChoices()
        {
            var site = new Site();
            // Page methods answer JSON wrapped in a d property.
            Assert.Contains("{\"value\":\"D02\",\"text\":\"會計室\"}", site.Call("LoadcodDepartName", "{}"));
            Assert.Equal("{\"d\":[{\"value\":1,\"text\":\"王小明\"},{\"value\":3,\"text\":\"陳美玲\"}]}", site.Call("LoadDepUser", "{\"depCode\":\"D01\"}"));
            Assert.Contains("{\"value\":\"R3\",\"text\":\"科員\"}", site.Call("LoadRankName", "{}"));
            Assert.Contains("\"ctmUserSysNo\":3", site.Call("LoadTrlMember", "{\"codCodeVer\":" + Year + ",\"plnTrlAppCode\":1}"));
            // The year travels in a field named codCodeVer, and user 2, who lacks menu permission,
            // gets null.
            Assert.Equal("{\"d\":null}", new Site(2).Call("LoadTrlMember", "{\"codCodeVer\":" + Year + ",\"plnTrlAppCode\":1}"));
        }

        [Fact]
        public void DataFuncMapsEachKindOfControlToItsProperty()
        {
            var panel = new Panel();
            var name = new TextBox { ID = "txtplnTrlAppName" };
            var date = new TextBox { ID = "txtappTrlSDate" };
            var plan = new DropDownList { ID = "ddlplnTrlPlanCode" };
            var flag = new CheckBox { ID = "chkplnModifyFlag" };
            plan.Items.Add("P001");
            plan.Items.Add("P002");
            foreach (var c in new System.Web.UI.Control[] { name, date, plan, flag }) panel.Controls.Add(c);

            // A DateTime with a time of day is shown as a date only, and Y checks the box.
            DataFunc.SetControls(panel.Controls, new actPlanApproval { plnTrlAppName = "甲", appTrlSDate = new DateTime(2026, 3, 1, 8, 0, 0), plnTrlPlanCode = "P002", plnModifyFlag = "Y" }, 3);
            Assert.Equal(new[] { "甲", "2026/03/01", "P002" }, new[] { name.Text, date.Text, plan.SelectedValue });
            Assert.True(flag.Checked);

            date.Text = "";
            flag.Checked = false;
            var model = new actPlanApproval();
            // An emptied date and an unchecked box both come back as null.
            DataFunc.SetModel(model, panel.Controls, 3);
            Assert.Equal("P002", model.plnTrlPlanCode);
            Assert.Null(model.appTrlSDate);
            Assert.Null(model.plnModifyFlag);
            date.Text = "2026/04/05";
            DataFunc.SetModel(model, panel.Controls, 3);
            Assert.Equal(new DateTime(2026, 4, 5), model.appTrlSDate);
        }

        [Fact]
        public void GetSystemNoStartsAtOneForAYearWithoutPlans()
        {
            // A year without rows starts at 1, and the current year's codes 1 to 3 give 4.
            Assert.Equal(1, TmbmFunc.GetSystemNo("actPlanApproval", "acmYear", 1999, "plnTrlAppCode"));
            Assert.Equal(4, TmbmFunc.GetSystemNo("actPlanApproval", "acmYear", Year, "plnTrlAppCode"));
        }
    }
}

/*
 * Edit form for a single plan approval record, working in add, view, edit or delete mode as set by
 * FormStatus. Page_Load checks menu permission. On the first render, Page_PreRender either assigns
 * a new system number or loads the record named by the JSON "Keys" query value, then fills the
 * plan-code list and sets which buttons and panels are visible. dataRuning reports whether actMain
 * or bgtTrlBudget already holds the same year and code; this blocks deletion and raises a warning
 * when editing. Static page methods give the client script its lookup lists, and each one repeats
 * the menu check. btnSave_Click and btnDel_Click write the record and its travel members inside a
 * single TransactionScope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using System.Collections;
using System.Web.Services;
using Core.Model;
using DBModel;
using ShareTable.DAO;
using Newtonsoft.Json;
using MyLibrary;
using ShareFunc;


namespace UI.PlanApproval.Web.FrmPlanApprovalT_PlanApproval
{
    public partial class Modify : Core.BaseForm.basePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string menuid = Request.QueryString["MenuID"];
            short usrsys = DBConver.ToShort(Session["default_UserSysNo"]);

            using (sysMenuBaseDAO dao = new sysMenuBaseDAO())
            {
                Mod = dao.checkMenu(menuid, usrsys);
            }
            // A blank mode means the user has no access to this menu, and Response.End stops the
            // page before any form logic runs.
            if (string.IsNullOrWhiteSpace(Mod))
            {
                ToolsFun.WebMsgFun.Show("您沒有權限進入此單元。");
                Response.End();
            }
        }
        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                List<codTrlPlanCode> plnTrlPlanCodes = null;
                string plnTrlPlanCode = "";
                if(PageFormStatus.新增== this.FormStatus)
                {
                    plnTrlPlanCodes = getTrlPlanCodes();
                    // GetSystemNo gets the new code from the table name, the year column, DefYear
                    // and the code column, so the number is assigned per year.
                    txtplnTrlAppCode.Text = ShareFunc.TmbmFunc.GetSystemNo("actPlanApproval", "acmYear", this.DefYear,"plnTrlAppCode").ToString();
                    btnDelete.Visible = false;
                }
                else
                {
                    // View, edit and delete all need an existing record. getData returns null when
                    // Keys is empty, and that case ends with the not-found message.
                    actPlanApproval model = getData();
                    if (model == null)
                    {
                        ToolsFun.WebMsgFun.Show("查無此筆資料!");
                        Response.End();
                    }
                    bool isApply = false;
                    // If any one of the three modify fields is set, the record counts as having a
                    // recorded change. That decides whether panplnModify is shown in view and
                    // delete modes; edit mode always shows it.
                    if (model.plnModifyDate.HasValue || !string.IsNullOrEmpty(model.plnModifyPrjNo) || !string.IsNullOrEmpty(model.plnModifyFlag))
                    {
                        isApply = true;
                    }
                    plnTrlPlanCode = model.plnTrlPlanCode;
                    if (PageFormStatus.查詢 == this.FormStatus) // 查詢
                    {
                        // View mode lists only the record's own plan code, so the dropdown can
                        // show nothing else.
                        plnTrlPlanCodes = new List<codTrlPlanCode>() { getTrlPlanItem(model.plnTrlPlanCode) };
                        btnSave.Visible = false;
                        btnDelete.Visible = false;
                        if (isApply) panplnModify.Visible = true;
                    }
                    else if (PageFormStatus.修改 == this.FormStatus) // 修改
                    {
                        plnTrlPlanCodes = getTrlPlanCodes();
                        // The year's code list may not contain the stored code. Adding it keeps
                        // the SelectedValue assignment below from pointing at an item that is not
                        // in the list.
                        if (plnTrlPlanCodes.Where(x=>x.plnTrlPlanCode == model.plnTrlPlanCode).FirstOrDefault() == null) 
                            plnTrlPlanCodes.Add(getTrlPlanItem(model.plnTrlPlanCode));
                        // Edit mode only warns when the record is in use. Saving is still allowed.
                        if (dataRuning(model))
                        {
                            JavaScriptExt.Alert("此筆資料己在使用中!");
                        }
                        btnDelete.Visible = false;
                        panplnModify.Visible = true;
                    }
                    else if (PageFormStatus.刪除 == this.FormStatus) // 刪除
                    {
                        plnTrlPlanCodes = new List<codTrlPlanCode>() { getTrlPlanItem(model.plnTrlPlanCode) };
                        // In delete mode, a record that is in use hides the delete button, so
                        // btnDel_Click is not offered.
                        if (dataRuning(model))
                        {
                            JavaScriptExt.Alert("此筆資料己在使用中，無法刪除!");
                            btnDelete.Visible = false;
                        }
                        else
                            btnDelete.Visible = true;
                        btnSave.Visible = false;
                        if (isApply) panplnModify.Visible = true;
                    }
                    ShareFunc.DataFunc.SetControls(panInput.Controls, model, 3);
                    ShareFunc.DataFunc.SetControls(panplnModify.Controls, model, 3);
                }
                ddlplnTrlPlanCode.DataSource = plnTrlPlanCodes;
                ddlplnTrlPlanCode.DataBind();
                if (!string.IsNullOrEmpty(plnTrlPlanCode))
                    ddlplnTrlPlanCode.SelectedValue = plnTrlPlanCode;
                // Writes the mode into a hidden field so that the page's script can read it.
                hdfFormStatus.Value = this.FormStatus.ToString();
            }
        }

        /// <summary>
        /// actMain is checked first, and bgtTrlBudget is queried only when actMain has no row.
        /// Either match makes the method return true.
        /// </summary>
        private bool dataRuning(actPlanApproval model)
        {
            bool isRuning = false;
            using (actMainDAO dao = new actMainDAO())
            {
                actMain act = dao.GetData(model.acmYear, model.plnTrlAppCode);
                if (act != null)
                {
                    isRuning = true;
                }
            }

            if(!isRuning)
            {
                using (bgtTrlBudgetDAO dao = new bgtTrlBudgetDAO())
                {
                    bgtTrlBudget bgt = dao.GetData(model.acmYear, model.plnTrlAppCode);
                    if (bgt != null)
                    {
                        isRuning = true;
                    }
                }
            }
            return isRuning;
        }
        /// <summary>
        /// Each name gets its code as a prefix for display; for example, code "A1" with name "X"
        /// becomes "[A1] X". The objects returned by the DAO are changed in place.
        /// </summary>
        private List<codTrlPlanCode> getTrlPlanCodes()
        {
            List<codTrlPlanCode> data = null;
            using (codTrlPlanCodeDAO dao = new codTrlPlanCodeDAO())
            {
                data = dao.getListByYear(this.DefYear);
            }
            for (int i = 0; i < data.Count; i++)
                data[i].plnTrlPlanName = string.Format("[{0}] {1}", data[i].plnTrlPlanCode, data[i].plnTrlPlanName);
            return data;
        }
        /// <summary>
        /// Formats the name the same way as getTrlPlanCodes, so an added or single item looks the
        /// same as the year list.
        /// </summary>
        private codTrlPlanCode getTrlPlanItem(string plnTrlPlanCode)
        {
            codTrlPlanCode data = null;
            using (codTrlPlanCodeDAO dao = new codTrlPlanCodeDAO())
            {
                data = dao.getData(this.DefYear, plnTrlPlanCode);
            }
            data.plnTrlPlanName = string.Format("[{0}] {1}", data.plnTrlPlanCode, data.plnTrlPlanName);
            return data;
        }
        private actPlanApproval getData()
        {
            //取得Key值
            string keys = QueryString.GetValue("Keys", true);
            //轉為JSON
            dynamic jsonData = JsonConvert.DeserializeObject(keys);
            //宣告model實體
            actPlanApproval result = null;
            //查詢
            if (!string.IsNullOrEmpty(keys))
            {
                // The Keys JSON must have acmYear and plnTrlAppCode members. They are read as
                // strings and then converted to short and int for the lookup.
                string acmYear = jsonData.acmYear;
                string appCode = jsonData.plnTrlAppCode;
                using (actPlanApprovalDAO dao = new actPlanApprovalDAO())
                {
                    result = dao.getData(DBConver.ToShort(acmYear), DBConver.ToInt(appCode));
                }
            }
            return result;
        }

        //頁面方法不經過Page_Load，須再檢查選單權限
        static bool checkMenu()
        {
            // Reads MenuID from the page-method request's own query string and the user from the
            // session, so script calls must send the same MenuID.
            HttpContext context = HttpContext.Current;
            using (sysMenuBaseDAO dao = new sysMenuBaseDAO())
            {
                return !string.IsNullOrWhiteSpace(dao.checkMenu(context.Request.QueryString["MenuID"], DBConver.ToShort(context.Session["default_UserSysNo"])));
            }
        }

        [WebMethod]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json)]
        public static IList LoadcodDepartName()
        {
            IList result = null;
            // Returns null to the script when the menu check fails.
            if (!checkMenu()) return result;
            using (codDepartNameDAO dao = new codDepartNameDAO())
            {
                result = dao.GetDepSelectList();
            }
            return result;
        }

        [WebMethod]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json)]
        public static IList LoadDepUser(string depCode)
        {
            IList result = null;
            if (!checkMenu()) return result;
            using (sysBaseUserDAO dao = new sysBaseUserDAO())
            {
                result = dao.GetUser2Sel(depCode);
            }
            return result;
        }

        [WebMethod]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json)]
        public static IList LoadTrlMember(int codCodeVer, int plnTrlAppCode)
        {
            IList result = null;
            if (!checkMenu()) return result;
            using (codTrlMemberDAO dao = new codTrlMemberDAO())
            {
                // codCodeVer is passed as the year, matching btnSave_Click, which sets codCodeVer
                // equal to acmYear.
                result = dao.GetListByYearCode(DBConver.ToShort(codCodeVer), plnTrlAppCode);
            }
            return result;
        }

        [WebMethod]
        [System.Web.Script.Services.ScriptMethod(ResponseFormat = System.Web.Script.Services.ResponseFormat.Json)]
        public static IList LoadRankName()
        {
            IList result = null;
            if (!checkMenu()) return result;
            using (codRankNameDAO dao = new codRankNameDAO())
            {
                result = dao.GetList();
            }
            return result;
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            actPlanApproval model = new actPlanApproval();
            // Both panels are read into a single model, and then year, version and audit fields
            // are set, overwriting any values that came from the controls.
            DataFunc.SetModel(model, panInput.Controls, 3);
            DataFunc.SetModel(model, panplnModify.Controls, 3);
            model.acmYear = DBConver.ToShort(DefYear);
            model.codCodeVer = model.acmYear;
            model.codModifyUser = UserName;
            model.codModifyDTime = DateTime.Now;
            string strTrlMember = Request.Form["hdfTrlMember_insert"];
            // The travel members come as JSON in the posted "hdfTrlMember_insert" value. Each one
            // is then stamped with the record's key and the audit fields.
            List<codTrlMember> dataTrlMember = JsonConvert.DeserializeObject<List<codTrlMember>>(strTrlMember);
            foreach (codTrlMember item in dataTrlMember)
            {
                item.acmYear = model.acmYear;
                item.plnTrlAppCode = model.plnTrlAppCode;
                item.ctmModifyDTime = DateTime.Now;
                item.ctmModifyUser = model.codModifyUser;
            }
            string jsMsg = "";
            bool isDoSaveSuccess = true;
            try
            {
                // The record and its members commit together. If Modify returns false, the
                // exception skips Complete, so nothing is written and the failure message is
                // shown.
                using (System.Transactions.TransactionScope scoTran = new System.Transactions.TransactionScope())
                {
                    using (actPlanApprovalDAO dao = new actPlanApprovalDAO())
                    {
                        if (FormStatus == PageFormStatus.修改)
                        {
                            if (!dao.Modify(model)) throw new Exception("查無此筆資料!");
                            dao.Save();
                            jsMsg = "資料更新成功！";
                        }
                        else if (FormStatus == PageFormStatus.新增)
                        {
                            dao.Add(model);
                            dao.Save();
                            jsMsg = "資料新增成功！";
                        }
                        else if (FormStatus == PageFormStatus.刪除)
                        {
                            dao.Del(model);
                            dao.Save();
                            jsMsg = "資料刪除成功！";
                        }

                        //訓練出差人員
                        using (codTrlMemberDAO dao3 = new codTrlMemberDAO())
                        {
                            // Members are replaced as a whole: all rows for this year and code are
                            // deleted, then the posted list is inserted, except in delete mode.
                            dao3.Del(model.acmYear, model.plnTrlAppCode);
                            if(FormStatus != PageFormStatus.刪除)dao3.Add(dataTrlMember);
                            dao3.Save();
                        }
                    }
                    scoTran.Complete();
                }
            }
            catch (Exception ex)
            {
                isDoSaveSuccess = false;
                jsMsg = "儲存失敗!" + Environment.NewLine + ex.Message;
            }

            // On success the page closes and returns to the list. On failure it stays open with an
            // alert.
            if (isDoSaveSuccess)
                PageCloseAndBack(jsMsg);
            else
                JavaScriptExt.Alert(jsMsg);
        }
        protected void btnDel_Click(object sender, EventArgs e)
        {
            bool isSuccess = false;
            string jsMsg = "";
            actPlanApproval model = new actPlanApproval();
            // Only panInput is read here, because only the key fields are needed.
            DataFunc.SetModel(model, panInput.Controls, 3);
            model.acmYear = DBConver.ToShort(DefYear);
            try
            {
                bool canDelete = !dataRuning(model);//計畫的旅次上傳與預算書的旅次上傳，則禁止刪除
                if (canDelete)
                {
                    using (System.Transactions.TransactionScope scoTran = new System.Transactions.TransactionScope())
                    {
                        using (actPlanApprovalDAO dao = new actPlanApprovalDAO())
                        {
                            // Deletes the stored entity fetched by key, not the model built from
                            // the controls. The member rows go in the same transaction.
                            var temp = dao.getData(model.acmYear,model.plnTrlAppCode);
                            dao.Del(temp);
                            dao.Save();

                            using (codTrlMemberDAO dao2 = new codTrlMemberDAO())
                            {
                                dao2.Del(model.acmYear, model.plnTrlAppCode);
                                dao2.Save();
                            }
                        }
                        scoTran.Complete();
                    }
                    jsMsg = "資料刪除成功！";
                    isSuccess = true;
                }
                else
                {
                    jsMsg = "此筆資料己在使用中，無法刪除!"; 
                }
            }
            catch (Exception ex)
            {
                jsMsg = "刪除失敗!" + Environment.NewLine + ex.Message;
            }
            if (isSuccess)
                PageCloseAndBack(jsMsg);
            else
                JavaScriptExt.Alert(jsMsg);
        }
    }
}

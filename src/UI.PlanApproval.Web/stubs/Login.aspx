<%-- Stand-in for the portal's sign-in (another program): puts a sysBaseUser's number, name and this year into the session. --%>
<%@ Page Language="C#" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        short usrSysNo = MyLibrary.DBConver.ToShort(Request.QueryString["usrSysNo"]);
        string usrName = ShareTable.DAO.BaseDAO.Scalar("select usrName from sysBaseUser where usrSysNo=@p0", usrSysNo) as string;
        Session.Clear();
        if (usrName == null) return;
        Session["default_UserSysNo"] = usrSysNo;
        Session["default_UserName"] = usrName;
        Session["default_Year"] = DateTime.Today.Year;
        Response.Write(usrName + " 已登入 " + DateTime.Today.Year + " 年度");
    }
</script>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>登入(替身)</title></head>
<body><form>使用者編號 <input name="usrSysNo" /> <button>登入</button></form>
<a href="../FrmPlanApproval/Default.aspx?MenuID=PLN01">計畫核定</a></body></html>

<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="UI.PlanApproval.Web.FrmPlanApproval.Default" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>計畫核定</title></head>
<body>
<form id="form1" runat="server">
    <asp:Panel ID="pnlSearch" runat="server">
        編號 <asp:TextBox ID="txtplnTrlAppCode" runat="server" />
        名稱 <asp:TextBox ID="txtplnTrlAppName" runat="server" />
        類別 <asp:DropDownList ID="ddlplnTrlKind" runat="server"><asp:ListItem Value="">全部</asp:ListItem></asp:DropDownList>
        <asp:Button ID="btnSearch" runat="server" Text="查詢" OnClick="btnSearch_Click" />
        <asp:Button ID="btnSearchClear" runat="server" Text="清除" OnClick="btnSearchClear_Click" />
        <input type="hidden" id="hdfMenuID" runat="server" />
    </asp:Panel>
    <input type="button" value="新增" onclick="openEdit('新增')" />
    <input type="button" value="查詢" onclick="openEdit('查詢')" />
    <input type="button" value="修改" onclick="openEdit('修改')" />
    <input type="button" value="刪除" onclick="openEdit('刪除')" />
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowDataBound="GridView1_RowDataBound">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:LinkButton ID="hlkSelect" runat="server" Text="選取" OnClick="hlkSelect_Click" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="plnTrlAppCode" HeaderText="編號" />
            <asp:BoundField DataField="plnTrlAppName" HeaderText="名稱" />
            <asp:BoundField DataField="plnTrlPlanCode" HeaderText="計畫代碼" />
            <asp:BoundField DataField="appTrlCountry" HeaderText="國家" />
            <asp:BoundField DataField="appTrlCity" HeaderText="城市" />
            <asp:BoundField DataField="appTrlSDate" HeaderText="起日" DataFormatString="{0:yyyy/MM/dd}" />
            <asp:BoundField DataField="appTrlEDate" HeaderText="迄日" DataFormatString="{0:yyyy/MM/dd}" />
        </Columns>
    </asp:GridView>
    <asp:Panel ID="divPagination" runat="server" />
    <asp:Button ID="btnPage" runat="server" OnClick="btnPage_Click" Style="display:none" />
    <asp:HiddenField ID="hdfPageIndex" runat="server" />
    <asp:HiddenField ID="hdfPageSize" runat="server" />
    <asp:HiddenField ID="hdfItemsCount" runat="server" />
    <asp:HiddenField ID="hdfSelectedIndex" runat="server" />
</form>
<script>
    function $(id) { return document.getElementById(id); }
    var pages = Math.ceil($('hdfItemsCount').value / $('hdfPageSize').value), current = +$('hdfPageIndex').value;
    for (var i = 0; i < pages; i++) {
        var a = document.createElement(i == current ? 'b' : 'a');
        a.textContent = (i + 1) + ' ';
        a.href = '#';
        a.onclick = function (p) { return function () { $('hdfPageIndex').value = p; $('btnPage').click(); return false; }; }(i);
        $('divPagination').appendChild(a);
    }
    //開新視窗編輯，Keys取自選取列的 acmYear_plnTrlAppCode
    function openEdit(status) {
        var url = '../FrmPlanApprovalT_PlanApproval/Modify.aspx?MenuID=' + encodeURIComponent($('hdfMenuID').value) + '&FormStatus=' + encodeURIComponent(status);
        if (status != '新增') {
            var row = $('GridView1') && $('GridView1').rows[+$('hdfSelectedIndex').value + 1];
            if (!row) return alert('請先選取資料');
            var k = row.title.split('_');
            url += '&Keys=' + encodeURIComponent(JSON.stringify({ acmYear: k[0], plnTrlAppCode: k[1] }));
        }
        window.open(url);
    }
</script>
</body>
</html>

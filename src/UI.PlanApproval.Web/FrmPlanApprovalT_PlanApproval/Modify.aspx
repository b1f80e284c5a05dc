<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Modify.aspx.cs" Inherits="UI.PlanApproval.Web.FrmPlanApprovalT_PlanApproval.Modify" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>計畫核定</title></head>
<body>
<form id="form1" runat="server">
<div id="editDiv" runat="server">
    <asp:Panel ID="panInput" runat="server">
        編號 <asp:TextBox ID="txtplnTrlAppCode" runat="server" ReadOnly="true" /><br />
        計畫 <asp:DropDownList ID="ddlplnTrlPlanCode" runat="server" DataTextField="plnTrlPlanName" DataValueField="plnTrlPlanCode" /><br />
        名稱 <asp:TextBox ID="txtplnTrlAppName" runat="server" /><br />
        國家 <asp:TextBox ID="txtappTrlCountry" runat="server" /> 城市 <asp:TextBox ID="txtappTrlCity" runat="server" /><br />
        起日 <asp:TextBox ID="txtappTrlSDate" runat="server" /> 迄日 <asp:TextBox ID="txtappTrlEDate" runat="server" /><br />
    </asp:Panel>
    <asp:Panel ID="panplnModify" runat="server" Visible="false">
        <asp:CheckBox ID="chkplnModifyFlag" runat="server" Text="變更" />
        專案編號 <asp:TextBox ID="txtplnModifyPrjNo" runat="server" /> 變更日期 <asp:TextBox ID="txtplnModifyDate" runat="server" />
    </asp:Panel>
    <table id="tblMember"><tr><th>部門</th><th>人員</th><th>職稱</th><th><input type="button" id="btnAddMember" value="加入人員" onclick="addMember()" /></th></tr></table>
    <asp:HiddenField ID="hdfTrlMember" runat="server" />
    <input type="hidden" id="hdfTrlMember_insert" name="hdfTrlMember_insert" value="[]" />
    <asp:HiddenField ID="hdfFormStatus" runat="server" />
</div>
<asp:Panel ID="Panel1" runat="server">
    <asp:Button ID="btnDelete" runat="server" Text="刪除" OnClick="btnDel_Click" />
    <asp:Button ID="btnSave" runat="server" Text="儲存" OnClick="btnSave_Click" />
    <asp:Button ID="btnClose" runat="server" Text="關閉" OnClientClick="window.close();return false;" />
</asp:Panel>
</form>
<script>
    function $(id) { return document.getElementById(id); }
    function call(method, args) {
        return fetch('Modify.aspx/' + method + location.search, { method: 'POST', headers: { 'Content-Type': 'application/json; charset=utf-8' }, body: JSON.stringify(args || {}) })
            .then(function (r) { return r.json(); }).then(function (j) { return j.d; });
    }
    function fill(select, list, value) {
        select.innerHTML = '';
        list.forEach(function (o) { select.add(new Option(o.text, o.value)); });
        if (value != null) select.value = value;
        if (select.selectedIndex < 0) select.selectedIndex = 0;
    }
    var formStatus = $('hdfFormStatus').value, readOnly = formStatus == '查詢' || formStatus == '刪除', departs, ranks;
    //出差人員：部門、人員、職稱，送出時轉為JSON
    function addMember(m) {
        m = m || {};
        var row = $('tblMember').insertRow(-1), dep = document.createElement('select'), usr = document.createElement('select'), rank = document.createElement('select'), del = document.createElement('input');
        dep.onchange = function () { call('LoadDepUser', { depCode: dep.value }).then(function (l) { fill(usr, l, m.ctmUserSysNo); }); };
        fill(dep, departs, m.ctmDepCode);
        dep.onchange();
        fill(rank, ranks, m.ctmRankCode);
        del.type = 'button'; del.value = '移除'; del.onclick = function () { row.remove(); };
        [dep, usr, rank, del].forEach(function (c) { row.insertCell(-1).appendChild(c); c.disabled = readOnly; });
    }
    $('btnAddMember').disabled = readOnly;
    Promise.all([call('LoadcodDepartName'), call('LoadRankName')]).then(function (a) {
        departs = a[0]; ranks = a[1];
        var keys = JSON.parse(new URLSearchParams(location.search).get('Keys') || '{}');
        if ($('hdfTrlMember').value) JSON.parse($('hdfTrlMember').value).forEach(addMember);
        else if (formStatus != '新增') call('LoadTrlMember', { codCodeVer: +keys.acmYear, plnTrlAppCode: +keys.plnTrlAppCode }).then(function (l) { l.forEach(addMember); });
    });
    $('form1').addEventListener('submit', function () {
        var rows = [].slice.call($('tblMember').rows, 1).map(function (r) {
            var s = r.getElementsByTagName('select');
            return { ctmDepCode: s[0].value, ctmUserSysNo: +s[1].value, ctmRankCode: s[2].value };
        });
        $('hdfTrlMember').value = $('hdfTrlMember_insert').value = JSON.stringify(rows);
    });
</script>
</body>
</html>

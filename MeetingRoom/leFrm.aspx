<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="leFrm.aspx.cs" Inherits="leftfrm" %>
<%@ Register Src="Controls/UC_Bottom.ascx" TagName="UC_Bottom" TagPrefix="uc1" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">

<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>导航</title>
</head>
<body>
    <form id="form1" runat="server">
        <table id="Table3" runat="server">
            <tr><td>用户代号：<asp:Label ID="lbl_UserId" runat="server"></asp:Label></td></tr>
            <tr><td>用户姓名：<asp:Label ID="lbl_UserName" runat="server"></asp:Label></td></tr>
            <tr><td>用户角色：<asp:Label ID="lbl_Admin_flag" runat="server"></asp:Label></td></tr>
            <tr><td><a href="bookroom.aspx" target="mainFrame">会议室预订</a></td></tr>
            <tr id="trMeeting" runat="server"><td><a href="RoomInfo.aspx" target="mainFrame">会议室管理</a></td></tr>
            <tr id="trUser" runat="server"><td><a href="userinfo.aspx" target="mainFrame">用户管理</a></td></tr>
            <tr id="trResetPWD" runat="server"><td><a href="resetpwd.aspx" target="mainFrame">密码重置</a></td></tr>
            <tr><td><a href="changepwd.aspx" target="mainFrame">密码修改</a></td></tr>
            <tr>
                <td>
                    <a href="javascript:document.getElementById('btnExit').click();">退出</a>
                    <asp:Button ID="btnExit" runat="server" Text="退出" OnClick="btnExit_Click" />
                </td>
            </tr>
        </table>
        <uc1:UC_Bottom ID="UC_Bottom1" runat="server" />
    </form>
    <%-- 退出后重新载入本页：会话已结束，本页把窗口送回登录画面 --%>
    <% if (IsPostBack) { %><script type="text/javascript">location.href = 'leFrm.aspx';</script><% } %>
</body>
</html>

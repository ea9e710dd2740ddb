<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="_Default" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">

<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>会议室预订系统</title>
</head>
<body>
    <form id="frmLogin" runat="server">
        <table>
            <tr><td>用户代号：</td><td><asp:TextBox ID="txtLoginName" runat="server"></asp:TextBox></td></tr>
            <tr><td>用户密码：</td><td><asp:TextBox ID="txtPassWord" runat="server" TextMode="Password"></asp:TextBox></td></tr>
            <tr>
                <td colspan="2">
                    <asp:Button ID="btnLogin" runat="server" Text="登录" OnClick="btnLogin_Click" />
                    <asp:Button ID="btnClear" runat="server" Text="清除" OnClientClick="this.form.reset(); return false;" />
                </td>
            </tr>
        </table>
        <asp:Label ID="lbMessage" runat="server" ForeColor="Red"></asp:Label>
        <asp:HiddenField ID="HiddRegister" runat="server" />
    </form>
</body>
</html>

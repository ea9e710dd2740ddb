<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="changepwd.aspx.cs" Inherits="ChangePwd" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">

<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>密码修改</title>
</head>
<body>
    <form id="form1" runat="server">
        <table>
            <tr><td>旧密码：</td><td><asp:TextBox ID="txtpwd" runat="server" TextMode="Password"></asp:TextBox></td></tr>
            <tr><td>新密码：</td><td><asp:TextBox ID="txtnewpwd" runat="server" TextMode="Password"></asp:TextBox></td></tr>
            <tr><td colspan="2"><asp:Button ID="btnOK" runat="server" Text="修改密码" OnClick="btnOK_Click" /></td></tr>
        </table>
    </form>
</body>
</html>

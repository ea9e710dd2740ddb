<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="resetpwd.aspx.cs" Inherits="ResetPwd" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">

<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>密码重置</title>
</head>
<body>
    <form id="form1" runat="server">
        <div>
            <asp:DropDownList ID="ddlUerId" runat="server">
            </asp:DropDownList>
            <asp:Button ID="btnOK" runat="server" Text="重置密码" OnClick="btnOK_Click" />
        </div>
    </form>
</body>
</html>

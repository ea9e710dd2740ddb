<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="cleartable.aspx.cs" Inherits="ClearTable" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">

<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>数据库初始化</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Button ID="BtnMeet" runat="server" Text="清空Meeting表" OnClick="BtnMeet_Click" />
        <asp:Button ID="BtnRoom" runat="server" Text="清空Room表" OnClick="BtnRoom_Click" />
        <asp:Button ID="BtnUser" runat="server" Text="清空Users表" OnClick="BtnUser_Click" />
        <asp:Button ID="BtnClearAll" runat="server" Text="全部清空并压缩数据库" OnClick="BtnClearAll_Click" />
    </form>
</body>
</html>

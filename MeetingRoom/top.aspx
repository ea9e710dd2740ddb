<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="top.aspx.cs" Inherits="Top" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">

<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>会议室预订系统</title>
</head>
<body>
    <form id="form1" runat="server">
        <h2><asp:Label ID="lblCompanyName" runat="server"></asp:Label></h2>
        <asp:HiddenField ID="hiddRegister" runat="server" />
    </form>
</body>
</html>

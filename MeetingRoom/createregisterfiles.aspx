<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="createregisterfiles.aspx.cs" Inherits="CreateRegisterFiles" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">

<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>生成注册文件</title>
</head>
<body>
    <form id="form1" runat="server">
        单位名称：<asp:TextBox ID="txtCompany" runat="server"></asp:TextBox>
        <asp:Button ID="BtnXML" runat="server" Text="生成注册文件" OnClick="BtnXML_Click" />
    </form>
</body>
</html>

<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="UC_Bottom.ascx.cs" Inherits="Controls_UC_Bottom" %>
<asp:Image ID="Image2" runat="server" ImageUrl="~/images/bottom.png" />
<asp:HiddenField ID="hiddRegister" runat="server" />

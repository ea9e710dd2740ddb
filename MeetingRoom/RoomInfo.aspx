<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RoomInfo.aspx.cs" Inherits="RoomInfo" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">

<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>会议室管理</title>
    <script type="text/javascript">
        // 编辑框中按回车键不提交表单
        function test(id) {
            return window.event.keyCode != 13;
        }
    </script>
</head>
<body>
    <form id="Form1" runat="server">
        <table id="Table3" runat="server">
            <tr>
                <td>
                    会议室名称：<asp:TextBox ID="txtRoomName" runat="server"></asp:TextBox>
                    <asp:Button ID="btnQuery" runat="server" Text="查询" OnClick="btnQuery_Click" />
                    <asp:Button ID="btnAdd" runat="server" Text="新增" OnClick="btnAdd_Click" />
                    <asp:Button ID="btnClear" runat="server" Text="清除" OnClientClick="document.getElementById('txtRoomName').value = ''; return false;" />
                </td>
            </tr>
        </table>
        <asp:DataGrid ID="dgA" runat="server" AutoGenerateColumns="False" AllowPaging="True" PageSize="10" PagerStyle-Visible="False"
            OnEditCommand="dgA_EditCommand" OnUpdateCommand="dgA_UpdateCommand" OnCancelCommand="dgA_CancelCommand"
            OnDeleteCommand="dgA_DeleteCommand" OnItemDataBound="dgA_ItemDataBound" OnPageIndexChanged="dgA_PageIndexChanged"
            OnSelectedIndexChanged="dgA_SelectedIndexChanged">
            <Columns>
                <asp:TemplateColumn HeaderText="会议室名称">
                    <ItemTemplate>
                        <asp:Label ID="lbl_RoomName" runat="server" Text='<%# Eval("RoomName") %>'></asp:Label>
                    </ItemTemplate>
                    <EditItemTemplate>
                        <asp:TextBox ID="txt_RoomName" runat="server" Text='<%# Eval("RoomName") %>'></asp:TextBox>
                        <asp:Label ID="lblroom" runat="server" Text='<%# Eval("RoomName") %>' Visible="False"></asp:Label>
                    </EditItemTemplate>
                </asp:TemplateColumn>
                <asp:EditCommandColumn HeaderText="修改" EditText="修改" UpdateText="确定" CancelText="取消"></asp:EditCommandColumn>
                <asp:ButtonColumn HeaderText="删除" Text="删除" CommandName="Delete"></asp:ButtonColumn>
            </Columns>
        </asp:DataGrid>
        <asp:HiddenField ID="hfdCondition" runat="server" />
        <table id="Table1" runat="server">
            <tr>
                <td>
                    <asp:LinkButton ID="lbtnFirst" runat="server" CommandName="First" OnClick="NavigationButtonClick">首页</asp:LinkButton>
                    <asp:LinkButton ID="lbtnPrevious" runat="server" CommandName="Previous" OnClick="NavigationButtonClick">上一页</asp:LinkButton>
                    <asp:LinkButton ID="lbtnNext" runat="server" CommandName="Next" OnClick="NavigationButtonClick">下一页</asp:LinkButton>
                    <asp:LinkButton ID="lbtnLast" runat="server" CommandName="Last" OnClick="NavigationButtonClick">末页</asp:LinkButton>
                    <asp:Label ID="lblPageIndex" runat="server"></asp:Label>
                </td>
            </tr>
        </table>
    </form>
</body>
</html>

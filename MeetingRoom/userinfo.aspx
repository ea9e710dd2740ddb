<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="userinfo.aspx.cs" Inherits="UserInfo" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">

<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>用户管理</title>
    <script type="text/javascript">
        // 编辑框中按回车键不提交表单
        function test(id) {
            return window.event.keyCode != 13;
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <table>
            <tr>
                <td>
                    用户代号：<asp:TextBox ID="txtUserID" runat="server"></asp:TextBox>
                    用户姓名：<asp:TextBox ID="txtUserName" runat="server"></asp:TextBox>
                    用户角色：<asp:DropDownList ID="ddlUser" runat="server">
                        <asp:ListItem Value="1">管理员</asp:ListItem>
                        <asp:ListItem Value="2">普通用户</asp:ListItem>
                    </asp:DropDownList>
                    <asp:Button ID="btnQuery" runat="server" Text="查询" OnClick="btnQuery_Click" />
                    <asp:Button ID="btnAdd" runat="server" Text="新增" OnClick="btnAdd_Click" />
                </td>
            </tr>
        </table>
        <asp:DataGrid ID="dgA" runat="server" AutoGenerateColumns="False" AllowPaging="True" PageSize="10" PagerStyle-Visible="False"
            OnEditCommand="dgA_EditCommand" OnUpdateCommand="dgA_UpdateCommand" OnCancelCommand="dgA_CancelCommand"
            OnDeleteCommand="dgA_DeleteCommand1" OnItemDataBound="dgA_ItemDataBound" OnPageIndexChanged="dgA_PageIndexChanged">
            <Columns>
                <asp:BoundColumn HeaderText="用户代号" DataField="UserId" ReadOnly="True"></asp:BoundColumn>
                <asp:TemplateColumn HeaderText="用户姓名">
                    <ItemTemplate>
                        <asp:Label ID="lbl_UserName" runat="server" Text='<%# Eval("UserName") %>'></asp:Label>
                    </ItemTemplate>
                    <EditItemTemplate>
                        <asp:TextBox ID="txt_UserName" runat="server" Text='<%# Eval("UserName") %>'></asp:TextBox>
                    </EditItemTemplate>
                </asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="用户角色">
                    <ItemTemplate>
                        <asp:Label ID="Lbl_UserRole" runat="server" Text='<%# GetAdmin_flagIndex(Eval("Admin_flag").ToString()) %>'></asp:Label>
                    </ItemTemplate>
                    <EditItemTemplate>
                        <asp:Label ID="Lbl_UserRole1" runat="server" Text='<%# GetAdmin_flagIndex(Eval("Admin_flag").ToString()) %>' Visible="False"></asp:Label>
                        <asp:DropDownList ID="ddlUserRole" runat="server">
                            <asp:ListItem Value="1">管理员</asp:ListItem>
                            <asp:ListItem Value="2">普通用户</asp:ListItem>
                        </asp:DropDownList>
                    </EditItemTemplate>
                </asp:TemplateColumn>
                <asp:EditCommandColumn HeaderText="修改" EditText="修改" UpdateText="确定" CancelText="取消"></asp:EditCommandColumn>
                <asp:ButtonColumn HeaderText="删除" Text="删除" CommandName="Delete"></asp:ButtonColumn>
            </Columns>
        </asp:DataGrid>
        <asp:HiddenField ID="hfCondition" runat="server" />
        <asp:LinkButton ID="lbtnFirst" runat="server" CommandName="First" OnClick="NavigationButtonClick">首页</asp:LinkButton>
        <asp:LinkButton ID="lbtnPrevious" runat="server" CommandName="Previous" OnClick="NavigationButtonClick">上一页</asp:LinkButton>
        <asp:LinkButton ID="lbtnNext" runat="server" CommandName="Next" OnClick="NavigationButtonClick">下一页</asp:LinkButton>
        <asp:LinkButton ID="lbtnLast" runat="server" CommandName="Last" OnClick="NavigationButtonClick">末页</asp:LinkButton>
        <asp:Label ID="lblPageIndex" runat="server"></asp:Label>
    </form>
</body>
</html>

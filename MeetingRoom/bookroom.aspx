<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="bookroom.aspx.cs" Inherits="BookRoom" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">

<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>会议室预订</title>
    <style type="text/css">
        .tableSelectTime { background-color: #cccccc; }
        .tableSelectTimeT { background-color: #99ccff; }
        .td_week, .scrollRowThead { font-weight: bold; }
    </style>
    <script type="text/javascript">
        // 勾选或取消一个时间片：hidTimeSpans中为每个勾选的框记下"œ"+框的id
        function addTimeSpans(id) {
            var hid = document.getElementById('hidTimeSpans');
            if (document.getElementById(id).checked) {
                hid.value += 'œ' + id;
            } else {
                hid.value = hid.value.replace('œ' + id, '');
            }
        }
        // 显示会议的预订人、事由、人数和设备
        function showDiv(ydr, sy, rs, sb, qt) {
            document.getElementById('div_tb_ydr').innerHTML = ydr;
            document.getElementById('div_tb_sy').innerHTML = sy;
            document.getElementById('div_tb_rs').innerHTML = rs;
            document.getElementById('div_tb_sb').innerHTML = qt == '' ? sb : sb + ' ' + qt;
            document.getElementById('divDetail').style.display = 'block';
        }
        // 取消预订：会议编号放入hidDelData后提交
        function deleteData(serial) {
            if (confirm('您确定要取消此预订吗？')) {
                document.getElementById('hidDelData').value = serial;
                document.getElementById('form1').submit();
            }
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <table>
            <tr>
                <td valign="top">
                    会议室：<asp:DropDownList ID="ddlSelectRoom" runat="server" AutoPostBack="True" DataTextField="RoomName" DataValueField="RoomId" OnSelectedIndexChanged="ddlSelectRoom_SelectedIndexChanged"></asp:DropDownList>
                    <asp:Calendar ID="calData" runat="server" OnSelectionChanged="calData_SelectionChanged" OnVisibleMonthChanged="calData_VisibleMonthChanged"></asp:Calendar>
                    <asp:Label ID="lbl_MeetingMemo" runat="server" Text="会议事由："></asp:Label><br />
                    <asp:TextBox ID="txt_MeetingMemo" runat="server" TextMode="MultiLine"></asp:TextBox><br />
                    <asp:Label ID="lbl_rs" runat="server" Text="参会人数："></asp:Label>
                    <asp:TextBox ID="txt_rs" runat="server"></asp:TextBox><br />
                    <asp:Label ID="lbl_sb" runat="server" Text="设备需求："></asp:Label>
                    <asp:CheckBox ID="ckb_ty" runat="server" Text="投影机" />
                    <asp:CheckBox ID="ckb_sx" runat="server" Text="视讯设备" />
                    <asp:CheckBox ID="ckb_qt" runat="server" Text="其他" />
                    <asp:TextBox ID="txt_qt" runat="server"></asp:TextBox><br />
                    <asp:Button ID="btnConfirm" runat="server" Text="预订" OnClick="btnConfirm_Click" />
                    <hr />
                    <asp:Label ID="Label13" runat="server" Text="导出Excel："></asp:Label><br />
                    <asp:DropDownList ID="DDLExcelRoom" runat="server" DataTextField="RoomName" DataValueField="RoomId"></asp:DropDownList><br />
                    <asp:TextBox ID="tb_Star_date" runat="server"></asp:TextBox> 至
                    <asp:TextBox ID="tb_End_date" runat="server"></asp:TextBox><br />
                    <asp:Button ID="div_btn_excel" runat="server" Text="导出" OnClick="div_btn_excel_Click" />
                </td>
                <td valign="top">
                    <asp:ImageButton ID="imgPerWeek" runat="server" ImageUrl="~/images/perweek.png" AlternateText="上一周" OnClick="imgPerWeek_Click" />
                    <asp:ImageButton ID="imgNextWeek" runat="server" ImageUrl="~/images/nextweek.png" AlternateText="下一周" OnClick="imgNextWeek_Click" />
                    <table border="1" cellspacing="0">
                        <asp:Repeater ID="rprMeeting" runat="server" OnItemDataBound="rprMeeting_ItemDataBound">
                            <ItemTemplate>
                        <tr id="trTimeDate" runat="server">
                            <td id="tdTimeDate" runat="server"><asp:Label ID="lblTimesliceID" runat="server" Text='<%# Eval("TimesliceID") %>' Visible="False"></asp:Label><%# Eval("TimesliceName") %></td>
                            <td id="tdMeetingContent1" runat="server"><asp:Label ID="DateWeek1" runat="server" Text='<%# Eval("Monday") %>'></asp:Label></td>
                            <td id="tdMeetingContent2" runat="server"><asp:Label ID="DateWeek2" runat="server" Text='<%# Eval("Tuesday") %>'></asp:Label></td>
                            <td id="tdMeetingContent3" runat="server"><asp:Label ID="DateWeek3" runat="server" Text='<%# Eval("Wednesday") %>'></asp:Label></td>
                            <td id="tdMeetingContent4" runat="server"><asp:Label ID="DateWeek4" runat="server" Text='<%# Eval("Thursday") %>'></asp:Label></td>
                            <td id="tdMeetingContent5" runat="server"><asp:Label ID="DateWeek5" runat="server" Text='<%# Eval("Friday") %>'></asp:Label></td>
                            <td id="tdMeetingContent6" runat="server"><asp:Label ID="DateWeek6" runat="server" Text='<%# Eval("Saturday") %>'></asp:Label></td>
                            <td id="tdMeetingContent7" runat="server"><asp:Label ID="DateWeek7" runat="server" Text='<%# Eval("Sunday") %>'></asp:Label></td>
                        </tr>
                            </ItemTemplate>
                        </asp:Repeater>
                    </table>
                    <div id="divDetail" style="display: none;">
                        <asp:Label ID="Label12" runat="server" Text="会议详细信息"></asp:Label><br />
                        <asp:Label ID="Label4" runat="server" Text="预订人："></asp:Label><asp:Label ID="div_tb_ydr" runat="server"></asp:Label><br />
                        <asp:Label ID="Label1" runat="server" Text="会议事由："></asp:Label><asp:Label ID="div_tb_sy" runat="server"></asp:Label><br />
                        <asp:Label ID="Label2" runat="server" Text="参会人数："></asp:Label><asp:Label ID="div_tb_rs" runat="server"></asp:Label><br />
                        <asp:Label ID="Label3" runat="server" Text="设备需求："></asp:Label><asp:Label ID="div_tb_sb" runat="server"></asp:Label>
                    </div>
                </td>
            </tr>
        </table>
        <asp:HiddenField ID="hidStartDate" runat="server" />
        <asp:HiddenField ID="hidTimeSpans" runat="server" />
        <asp:HiddenField ID="hidDelData" runat="server" OnValueChanged="hidDelData_ValueChanged" />
    </form>
</body>
</html>

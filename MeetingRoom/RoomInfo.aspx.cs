/*
 * Code-behind for a page that lists meeting rooms in a paged DataGrid and lets a manager search,
 * rename, add and delete them. Each data action builds SQL text against the Room table, with names
 * passed through Common.Qty, and runs it via SqlHelper. It reports the outcome with a
 * startup-script alert, then rebinds through BindGrid, which also refreshes the pager through
 * showpageButton. The active filter lives in view state as SearchCondition, so the search, rename
 * and add handlers decide what later rebinds and page clicks show. Page_Load sets Reg on every
 * request, and btnAdd_Click reads it to decide whether a room-count cap applies.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

/// <summary>
/// IRequiresSessionState gives the page session access, which the Session["UserID"] check and
/// Common.IsManager(Session) depend on.
/// </summary>
public class RoomInfo : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected TextBox txtRoomName;
    protected Button btnQuery;
    protected Button btnAdd;
    protected Button btnClear;
    protected HtmlTable Table3;
    protected DataGrid dgA;
    protected HiddenField hfdCondition;
    protected LinkButton lbtnFirst;
    protected LinkButton lbtnPrevious;
    protected LinkButton lbtnNext;
    protected LinkButton lbtnLast;
    protected Label lblPageIndex;
    protected HtmlTable Table1;
    protected HtmlForm Form1;

    /// <summary>
    /// Page instances are rebuilt per request, so Reg starts false each time and only Page_Load can
    /// set it before btnAdd_Click reads it.
    /// </summary>
    private bool Reg = false;

    /// <summary>
    /// View state carries the filter fragment across postbacks; when nothing is stored the getter
    /// yields "", which leaves the query unfiltered.
    /// </summary>
    private string SearchCondition
    {
        get { return ViewState["SearchCondition"] as string ?? ""; }
        set { ViewState["SearchCondition"] = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Only a redirect script is registered here, and postback event handlers still run
        // afterwards, which is why the data-changing handlers check Common.IsManager themselves.
        if (Session["UserID"] == null)
        {
            Page.RegisterStartupScript("BookRoom", "<script language='javascript'> parent.location.href ='Default.aspx';</script>");
            return;
        }

        // The first request binds the grid; on postbacks the grid keeps its rows from view state
        // until a handler rebinds it.
        if (!Page.IsPostBack)
        {
            BindGrid();
        }
        // This check runs on every request, not only the first, because Reg is reset with each new
        // page instance.
        if (System.IO.Directory.Exists(Server.MapPath("~/Register")))
        {
            string mXLpath = Server.MapPath("~/Register/Register.xml");
            if (System.IO.File.Exists(mXLpath))
            {
                System.Xml.XmlDocument texml = new System.Xml.XmlDocument();
                // With no resolver, loading the file fetches no external entities or DTDs.
                texml.XmlResolver = null;
                texml.Load(mXLpath);

                // The file needs a Root element with at least two child nodes, otherwise these
                // lookups throw; the second child's text is compared with a fixed value.
                System.Xml.XmlNodeList nodelist = texml.SelectSingleNode("Root").ChildNodes;
                if (nodelist.Item(1).InnerText == "atUmtqJYXDWKui5aU0Q36w==")
                {
                    Reg = true; ;
                }
            }
        }
    }


    /// <summary>
    /// Builds a partial-match filter from the search box: "A" gives " and RoomName like '%A%'", and
    /// an empty box gives "", which lists every room.
    /// </summary>
    private void GetSearchCondition()
    {
        string Condition = "";
        if (txtRoomName.Text.Trim() != "")
        {
            Condition += " and RoomName like '%" + Common.Qty(txtRoomName.Text.Trim()) + "%'";
        }

        SearchCondition = Condition;
    }

    private void BindGrid()
    {
        // "where 1=1" lets every stored condition begin with " and".
        string queryCommand = "select RoomName,RoomId from Room where 1=1 " + SearchCondition;

        DataTable tableData = SqlHelper.SelectDataTable(queryCommand);

        try
        {
            DataView dv = tableData.DefaultView;

            dv.Sort = "RoomId";
            dgA.DataSource = dv;
            dgA.DataBind();
        }
        catch (Exception)
        {
            dgA.CurrentPageIndex = 0;
            BindGrid();
        }
        // Runs after either path, so the pager label and buttons match the final page index.
        showpageButton();
    }

    /// <summary>
    /// A new search leaves edit mode and returns to page 0 before the filter changes, so the grid
    /// does not keep an index that may exceed the filtered page count.
    /// </summary>
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        dgA.EditItemIndex = -1;
        dgA.CurrentPageIndex = 0;

        GetSearchCondition();

        string comm = "select  * from Room where 1=1 " + SearchCondition;
        DataTable dt = SqlHelper.SelectDataTable(comm);

        try
        {
            DataView dv = dt.DefaultView;

            dv.Sort = "RoomId";
            dgA.DataSource = dv;
            dgA.DataBind();
            // The alert fires only when the filter matches no rows; the empty grid is still bound.
            if (dt.Rows.Count <= 0)
            {
                Page.RegisterStartupScript("UserInfo", "<script language='javascript'>alert('无相关记录!')</script>");
            }
        }
        catch (Exception)
        {
            dgA.CurrentPageIndex = 0;
            BindGrid();
        }
        showpageButton();
    }

    protected void dgA_EditCommand(object source, DataGridCommandEventArgs e)
    {
        // The row at this index renders with its edit template on the rebind.
        dgA.EditItemIndex = e.Item.ItemIndex;
        BindGrid();
    }

    protected void dgA_UpdateCommand(object source, DataGridCommandEventArgs e)
    {
        //未登录或不是管理员时不进行任何操作
        if (!Common.IsManager(Session))
        {
            return;
        }
        Label lbl = (Label)e.Item.FindControl("lblroom");
        string OldRoom = lbl.Text.Trim();

        // The edited name is read from the second control in the row's first cell, the text box of
        // the edit template.
        TextBox txtRoom = (TextBox)e.Item.Cells[0].Controls[1];
        string NewRoom = txtRoom.Text.Trim();
        if (NewRoom.Trim() == "")
        {
            Page.RegisterStartupScript("RoomInfo", "<script language='javascript'>alert('会议室名称输入不能为空!')</script>");
            txtRoom.Focus();
            return;
        }

        //判断名称重复
        string s = " select [RoomName] from Room where  [RoomName] = '" + Common.Qty(NewRoom) + "'";
        s += "and [RoomId] not in (select [RoomId] from Room where  [RoomName] = '" + Common.Qty(OldRoom) + "')";
        try
        {
            DataTable tableData = SqlHelper.SelectDataTable(s);
            if (tableData.Rows.Count > 0)
            {
                Page.RegisterStartupScript("AddRoomInfo", "<script language='javascript'>alert('该会议室已存在!')</script>");
                txtRoom.Focus();
                return;
            }
        }
        catch (Exception)
        {
            Page.RegisterStartupScript("AddRoomInfo", "<script language='javascript'>alert('数据库操作发生异常！')</script>");
            return;
        }

        string updateCommand;
        try
        {
            updateCommand = "Update Room set RoomName = '" + Common.Qty(NewRoom) + "'";

            // Every row whose name equals the old name is renamed, matching by name rather than by
            // RoomId.
            updateCommand += "  where RoomName = '" + Common.Qty(OldRoom) + "'";
            SqlHelper.ExecuteNonQuery(updateCommand);
            SearchCondition = " and RoomName = '" + Common.Qty(NewRoom.Trim()) + "'";

            Page.RegisterStartupScript("RoomInfo", "<script language='javascript'>alert('修改成功!')</script>");
        }
        catch
        {
            Page.RegisterStartupScript("RoomInfo", "<script language='javascript'>alert('数据库操作发生异常！')</script>");
            return;
        }

        dgA.EditItemIndex = -1;
        // The grid is rebuilt from the search box filter after leaving edit mode, so it shows the
        // rows matching the current search text.
        GetSearchCondition();
        BindGrid();
    }

    protected void dgA_CancelCommand(object source, DataGridCommandEventArgs e)
    {
        dgA.EditItemIndex = -1;
        BindGrid();
    }

    protected void dgA_DeleteCommand(object source, DataGridCommandEventArgs e)
    {
        //未登录或不是管理员时不进行任何操作
        if (!Common.IsManager(Session))
        {
            return;
        }
        string deleteCommand;
        string SelectMeeting;
        string DeleteRoomName;
        // A row in edit mode shows its name in a text box, any other row in a label, so the name
        // is read from whichever control is rendered.
        if (e.Item.ItemIndex == dgA.EditItemIndex)
        {
            TextBox txt_RoomName = (TextBox)e.Item.FindControl("txt_RoomName");
            DeleteRoomName = Common.Qty(txt_RoomName.Text.Trim());
        }
        else
        {
            Label lbl_RoomName = (Label)e.Item.FindControl("lbl_RoomName");
            DeleteRoomName = Common.Qty(lbl_RoomName.Text.Trim());
        }
        //判断是否已经被预约
        try
        {
            // Any Meeting row tied to a room of this name blocks the delete, so booked rooms stay
            // in place.
            SelectMeeting = "select * from Meeting where RoomId IN (select RoomId from Room where RoomName= '" + DeleteRoomName + "')";
            DataTable Meetingdt = SqlHelper.SelectDataTable(SelectMeeting);
            if (Meetingdt.Rows.Count > 0)
            {
                Page.RegisterStartupScript("RoomInfo", "<script language='javascript'>alert('此会议室已经被预订，不能删除!')</script>");
                return;
            }
        }
        catch (Exception)
        {
            Page.RegisterStartupScript("RoomInfo", "<script language='javascript'>alert('数据库操作发生异常！')</script>");
            return;
        }

        try
        {
            // Deletes every Room row with this name; the grid is rebound on both success and
            // failure.
            deleteCommand = "delete from Room  where RoomName = '" + DeleteRoomName + "'";
            SqlHelper.ExecuteNonQuery(deleteCommand);

            Page.RegisterStartupScript("RoomInfo", "<script language='javascript'>alert('删除成功!')</script>");
        }
        catch (Exception)
        {
            Page.RegisterStartupScript("RoomInfo", "<script language='javascript'>alert('数据库操作发生异常！')</script>");
        }
        dgA.EditItemIndex = -1;
        BindGrid();
    }
    protected void btnAdd_Click(object sender, EventArgs e)
    {
        //未登录或不是管理员时不进行任何操作
        if (!Common.IsManager(Session))
        {
            return;
        }
        //统计会议室数量
        if (!Reg && GetNumByDBTable() >= 5)
        {
            Page.RegisterStartupScript("AddUserInfo", "<script language='javascript'>alert('已超系统限制！')</script>");
            return;
        }


        if (txtRoomName.Text.Trim() == "")
        {
            Page.RegisterStartupScript("RoomInfo", "<script language='javascript'>alert('会议室名称不能为空！')</script>");
            return;
        }

        string insertCommand = "";
        int ret = 0;
        string RoomName = txtRoomName.Text.Trim();
        // An exact name match counts as a duplicate and stops the insert.
        string s = "select * from [Room] where [RoomName] = '" + Common.Qty(RoomName) + "'";
        try
        {
            DataTable tableData = SqlHelper.SelectDataTable(s);
            if (tableData.Rows.Count > 0)
            {
                Page.RegisterStartupScript("AddRoomInfo", "<script language='javascript'>alert('该会议室已存在!')</script>");
                return;
            }
        }
        catch (Exception)
        {
            Page.RegisterStartupScript("AddRoomInfo", "<script language='javascript'>alert('数据库操作发生异常！')</script>");
            return;
        }

        insertCommand = "insert into [Room]([RoomName]) values('" + Common.Qty(RoomName) + "')";
        try
        {
            ret = SqlHelper.ExecuteNonQuery(insertCommand);
        }
        catch (Exception)
        {
            Page.RegisterStartupScript("AddRoomInfo", "<script language='javascript'>alert('数据库操作发生异常！')</script>");
            txtRoomName.Focus();
            return;
        }

        // ExecuteNonQuery's affected-row count must be positive; otherwise no message is shown and
        // the grid is not rebound.
        if (ret > 0)
        {
            Page.RegisterStartupScript("AddRoomInfo", "<script language='javascript'>alert('新增成功!')</script>");
            txtRoomName.Focus();

            // Switches the filter to an exact match on the new name, so adding "A1" sets " and
            // RoomName = 'A1'" and the grid shows just that room.
            GetData();
            dgA.EditItemIndex = -1;
            BindGrid();
        }
        dgA.EditItemIndex = -1;
    }

    protected void dgA_ItemDataBound(object sender, DataGridItemEventArgs e)
    {
        if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.EditItem)
        {
            // The third cell's first control is the delete link; the browser confirm dialog
            // cancels the postback when the user declines.
            TableCell operateCell = e.Item.Cells[2];
            LinkButton mydelBtn = (LinkButton)operateCell.Controls[0];
            mydelBtn.Attributes.Add("onclick", "return confirm('您确定要删除此会议室吗？');");

            TextBox txt = (TextBox)e.Item.FindControl("txt_RoomName");
            if (txt != null)
            {
                // Only rows rendering the edit template contain this text box, hence the null
                // check; the client function receives the box's client id.
                txt.Attributes.Add("onkeydown", "return test('" + txt.ClientID + "');");
            }
        }
    }

    protected void dgA_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
    {
        dgA.EditItemIndex = -1;
        // Paging also leaves edit mode so the edit index does not apply to a row on another page.
        dgA.CurrentPageIndex = e.NewPageIndex;
        BindGrid();
    }

    public void GetData()
    {
        //获取查询条件
        string Condition = "";
        // Exact match rather than LIKE; an empty box gives " and RoomName = ''".
        Condition += " and RoomName  = '" + Common.Qty(txtRoomName.Text.Trim()) + "'";

        SearchCondition = Condition;
    }

    protected void dgA_SelectedIndexChanged(object sender, EventArgs e)
    {

    }

    public void NavigationButtonClick(object sender, System.EventArgs e)
    {
        dgA.EditItemIndex = -1;
        string s = ((LinkButton)sender).CommandName;
        // CommandName is upper-cased, so the match ignores case; an unknown name only leaves edit
        // mode and rebinds.
        switch (s.ToUpper())
        {
            case "FIRST":
                dgA.CurrentPageIndex = 0;
                lbtnFirst.Enabled = false;
                lbtnPrevious.Enabled = false;
                lbtnNext.Enabled = true;
                lbtnLast.Enabled = true;
                break;
            case "PREVIOUS":
                dgA.CurrentPageIndex = Math.Max(dgA.CurrentPageIndex - 1, 0);
                lbtnFirst.Enabled = true;
                lbtnPrevious.Enabled = true;
                lbtnNext.Enabled = true;
                lbtnLast.Enabled = true;
                if (dgA.CurrentPageIndex == 0)
                {
                    lbtnFirst.Enabled = false;
                    lbtnPrevious.Enabled = false;
                    dgA.CurrentPageIndex = 0;
                }
                break;
            case "NEXT":

                // Clamped to the last page: with PageCount 3 and current index 1, Next gives
                // min(2, 2) = 2 and disables Next and Last.
                dgA.CurrentPageIndex = Math.Min(dgA.PageCount - 1, dgA.CurrentPageIndex + 1);
                lbtnFirst.Enabled = true;
                lbtnPrevious.Enabled = true;
                lbtnNext.Enabled = true;
                lbtnLast.Enabled = true;
                if (dgA.CurrentPageIndex == dgA.PageCount - 1)
                {
                    lbtnNext.Enabled = false;
                    lbtnLast.Enabled = false;
                }
                break;
            case "LAST":
                dgA.CurrentPageIndex = dgA.PageCount - 1;
                lbtnFirst.Enabled = true;
                lbtnPrevious.Enabled = true;
                lbtnNext.Enabled = false;
                lbtnLast.Enabled = false;
                break;
        }
        // BindGrid calls showpageButton, which sets all four buttons again from the final index.
        BindGrid();
    }

    public void showpageButton()
    {
        // The label shows the 1-based page over the page count, so index 0 of 3 reads as page 1 of
        // 3.
        lblPageIndex.Text = "第" + (dgA.CurrentPageIndex + 1) + "/" + dgA.PageCount.ToString() + "页";
        lbtnFirst.Enabled = true;
        lbtnPrevious.Enabled = true;
        lbtnNext.Enabled = true;
        lbtnLast.Enabled = true;
        if (dgA.CurrentPageIndex == 0)
        {
            lbtnFirst.Enabled = false;
            lbtnPrevious.Enabled = false;
        }
        // With a single page both checks hold, so all four navigation buttons end up disabled.
        if (dgA.CurrentPageIndex == dgA.PageCount - 1)
        {
            lbtnNext.Enabled = false;
            lbtnLast.Enabled = false;
        }
    }


    //统计会议室
    private int GetNumByDBTable()
    {
        int num = 0;
        try
        {
            string Select = "select * from Room ";
            DataTable tableData = SqlHelper.SelectDataTable(Select);
            num = tableData.Rows.Count;
        }
        catch (Exception)
        {
            // On failure the alert is queued and num stays 0.
            Page.RegisterStartupScript("RoomInfo", "<script language='javascript'>alert('数据库操作发生异常！')</script>");
        }
        return num;
    }
}

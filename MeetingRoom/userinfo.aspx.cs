/*
 * Drives a page that lists, searches, edits, adds and deletes rows of the Users table in a paged
 * DataGrid, skipping the 'admin' account. Every request first needs a logged-in session and reads
 * a registration file that sets the Reg flag. Query and add handlers build SQL filter text into
 * SearchCondition, which lives in ViewState so later paging and edit postbacks rebind with the
 * same filter through BindGrid. Update, add and delete act only for managers and then rebind, and
 * BindGrid always ends by refreshing the pager label and navigation buttons.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.OleDb;
using System.Text.RegularExpressions;

using System.IO;
using System.Xml;
//*****************************************************
//显示表中的所有数据,表格的Datakeyfileds属性值应该为表的主键
//修改表中的数据
//删除表中的某行数据
//向表中插入数据
//*****************************************************

public partial class   UserInfo : System.Web.UI.Page
{
    /// <summary>
    /// Maps Admin_flag codes to display names, "1" to administrator and "2" to ordinary user; it is
    /// rebuilt in Page_Load on every request because fields do not survive postbacks.
    /// </summary>
    public Hashtable Admin_flagIndex;
    private OleDbConnection conn;
    /// <summary>
    /// True only when the registration file holds the expected value; while false, btnAdd_Click
    /// caps the number of users.
    /// </summary>
    private bool Reg = false; 
    
    /// <summary>
    /// Kept in ViewState so the filter built by a query or an add survives later paging, edit and
    /// cancel postbacks; an empty ViewState entry reads back as "".
    /// </summary>
    private string SearchCondition
    {
        get { return Convert.ToString(ViewState["SearchCondition"]); }
        set
        {
            ViewState["SearchCondition"] = value;
            // Mirrors the filter into a hidden field so the same text is also posted with the
            // form.
            hfCondition.Value = value;
        }
    }

    /// <summary>
    /// Doubles single quotes so text fits inside a quoted SQL literal, e.g. a'b becomes a''b; null
    /// becomes "".
    /// </summary>
    private static string SqlText(string value)
    {
        return value == null ? "" : value.Replace("'", "''");
    }
   
    protected void Page_Load(object sender, EventArgs e)
    {
        // Without a logged-in user, the script sends the top-level frame to Default.aspx and
        // nothing else on the page runs.
        if (Session["UserID"] == null)
        {
            Page.RegisterStartupScript("BookRoom", "<script language='javascript'> parent.location.href ='Default.aspx';</script>");
            return;
        }
        string reg_file =Server.MapPath("~/Register");
        if (Directory.Exists(reg_file))
        {
            string reg_file_file = Server.MapPath("~/Register/Register.xml");
            if (File.Exists(reg_file_file))
            {
                XmlDocument reg_xmldoc = new XmlDocument();
                reg_xmldoc.Load(reg_file_file);
                // Only the second child node of the Root element is compared; a file lacking Root
                // or that child throws here.
                XmlNodeList reg_root = reg_xmldoc.SelectSingleNode("Root").ChildNodes;
                if (reg_root.Item(1).InnerText == "atUmtqJYXDWKui5aU0Q36w==")
                {
                    Reg = true;
                }
            }
        }
            
        Admin_flagIndex = new Hashtable();
        Admin_flagIndex["2"] = "普通用户";
        Admin_flagIndex["1"] = "管理员";
        // Builds a Jet OLE DB connection string to DB\Meeting.mdb under the page's folder; data
        // access itself goes through SqlHelper.
        string DBPath = Server.MapPath(".");
        string strpath = DBPath + "\\DB\\" + "Meeting.mdb;";
        string strcon = "Provider=Microsoft.Jet.OLEDB.4.0;" +
            "Data Source=" + strpath;
        conn = new OleDbConnection(strcon);
        // On postbacks the grid is rebound only by the event handlers, so each handler that
        // changes grid state must call BindGrid.
        if (!IsPostBack)
        {
            BindGrid();
        }
    }
    /// <summary>
    /// Builds the WHERE fragment from the search boxes, each clause starting with " and " so it can
    /// follow "where 1=1". Entering ab as the ID gives " and UserId like '%ab%'".
    /// </summary>
    private void GetSearchCondition()
    {
        string strCondition = "";
        if (txtUserID.Text.Trim() != "")
        {
            

            // The ID filter uses the untrimmed text, while the name filter below uses the trimmed
            // text.
            strCondition = strCondition + " and UserId like '%" +
                SqlText(txtUserID.Text) + "%'";
        }
        if (txtUserName.Text.Trim() != "")
        {
            strCondition = strCondition + " and UserName like '%" +
               SqlText(txtUserName.Text.Trim()) + "%'";
        }
        
        // The role filter is added only on postbacks, and only when the first or second dropdown
        // item is selected; any other selection adds no role clause.
        if (IsPostBack)
        {
            if (ddlUser.Items[0].Selected)
            {
                strCondition = strCondition + " and Admin_flag" +
                    " like '" + SqlText(ddlUser.SelectedValue) + "'";
            }
            if (ddlUser.Items[1].Selected)
            {
                strCondition = strCondition + " and Admin_flag" +
                    " like '" + SqlText(ddlUser.SelectedValue) + "'";
            }        
        }
        // Saving here also updates the hidden field through the property setter.
        SearchCondition = strCondition;
    }
    /// <summary>
    /// 绑定查询数据
    /// </summary>
    private void BindGrid()
    {
        // The filter is placed between "where 1=1 " and the admin exclusion, so an empty filter
        // still yields valid SQL; the admin row is never listed.
        string strSQL = "select  * from Users " +
                      "where 1=1 " + SearchCondition + "and [UserId] <> 'admin'";
        try
        {
            DataTable BindDT = SqlHelper.SelectDataTable(strSQL);
            DataView BindDV = BindDT.DefaultView;
            BindDV.Sort = "UserId";
            dgA.DataSource = BindDV;
            dgA.DataBind();
            conn.Close();
        }
        catch
        {
            // A bind failure on a later page is retried once from page 0; only a failure on page 0
            // shows the alert.
            if (dgA.CurrentPageIndex != 0)
            {
                dgA.CurrentPageIndex = 0;
                BindGrid();
            }
            else
            {
                Page.RegisterStartupScript("UserInfo", "<script language='javascript'>alert('数据库操作发生异常！')</script>");
            }
        }
        finally
        {
            // Runs whether the bind succeeded or failed, keeping the pager label and buttons in
            // step with the grid.
            showpageButton();
        }
    }
    //查询数据库
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        // Leaves edit mode and returns to page 0 so the new result set starts from its first page.
        dgA.EditItemIndex = -1;
        dgA.CurrentPageIndex = 0;
        GetSearchCondition();
        string strSQL0 = "select  * from Users " +
                       "where 1=1 " + SearchCondition + "and [UserId] <> 'admin'";
        try
        {
            DataTable BindDT = SqlHelper.SelectDataTable(strSQL0);
            DataView BindDV = BindDT.DefaultView;
            BindDV.Sort = "UserId";
            dgA.DataSource = BindDV;
            dgA.DataBind();
            conn.Close();
            // Checked after binding, so an empty result still clears the grid before the "no
            // records" alert appears.
            if (BindDT.Rows.Count <= 0)
            {
                Page.RegisterStartupScript("UserInfo", "<script language='javascript'>alert('无相关记录!')</script>");
            }
        }
        catch
        {

            // On failure, falls back to BindGrid with the filter already saved above, which
            // carries its own retry and alert.
            dgA.CurrentPageIndex = 0;

            BindGrid();

        }
        showpageButton();
    }
    //点修改按钮
    protected void dgA_EditCommand(object source, DataGridCommandEventArgs e)
    {        
        // Marks the clicked row for editing; the rebind renders it through the edit template,
        // where dgA_ItemDataBound preselects its role.
        dgA.EditItemIndex = e.Item.ItemIndex;
        dgA.PagerStyle.HorizontalAlign = HorizontalAlign.Center;
        BindGrid();        
    }

    //点确定按钮修改
    protected void dgA_UpdateCommand(object source, DataGridCommandEventArgs e)
    {
        //未登录或不是管理员时不进行任何操作
        if (!Common.IsManager(Session))
        {
            return;
        }
        string s_strNewUserRole;
        string newUserName;
        // Reads the new role from the edit row's dropdown, the new name from the second control of
        // cell 1, and the key from cell 0's text.
        DropDownList ddlList = (DropDownList)e.Item.FindControl("ddlUserRole");
        s_strNewUserRole = ddlList.Text.Trim();
        TextBox newNameBox = (TextBox)e.Item.Cells[1].Controls[1];
        newUserName = newNameBox.Text.Trim();
        // An empty name keeps the row in edit mode and stops before any database call.
        if (newUserName.Length == 0)
        {
            Page.RegisterStartupScript("UserInfo", "<script language='javascript'>alert('用户姓名输入不能为空!')</script>");
            newNameBox.Focus();


            return;
        }      
        try
        {
            string strSQL = "Update Users set UserName = '" + SqlText(newUserName) +
                "', Admin_flag = '" + SqlText(s_strNewUserRole) + "'";
            strSQL = strSQL + "  where UserID='" + SqlText(e.Item.Cells[0].Text.Trim()) + "'";
            SqlHelper.ExecuteNonQuery(strSQL);
            Page.RegisterStartupScript("UserInfo", "<script language='javascript'>alert('修改成功!')</script>");
        }
        catch
        {
            // On failure it returns before leaving edit mode, so the user's edits stay on screen.
            Page.RegisterStartupScript("AddRoomInfo", "<script language='javascript'>alert('数据库操作发生异常！')</script>");
            return;
        }

        dgA.EditItemIndex = -1;
        BindGrid();
    }

    //点取消按钮
    protected void dgA_CancelCommand(object source, DataGridCommandEventArgs e)
    {
      
        dgA.EditItemIndex = -1;
        BindGrid();
       
    }

    //点新增按钮
    protected void btnAdd_Click(object sender, EventArgs e)
    {
        //未登录或不是管理员时不进行任何操作
        if (!Common.IsManager(Session))
        {
            return;
        }
        //控制试用版功能
        if (!Reg)
        {
            // While unregistered, a new user is refused once the table already holds more than 20
            // rows, counting every row including admin; with 20 rows a 21st is still allowed.
            if (GetNumByDBTable() > 20)
            {
                Page.RegisterStartupScript("AddUserInfo", 
                        "<script language='javascript'>alert('已超系统限制！')</script>");
                return ;
            }
        }
        if (txtUserID.Text.Trim() == "")
        {
            Page.RegisterStartupScript("AddUserInfo",
                        "<script language='javascript'>alert('用户代号不能为空')</script>");
            return;
        }
        // Allows only ASCII letters and digits; the empty case is already rejected above.
        Regex userIdRegex = new Regex("^[a-zA-Z0-9]*$");
        if (!userIdRegex.IsMatch(txtUserID.Text.Trim()))
        {
            Page.RegisterStartupScript("AddUserInfo",
                        "<script language='javascript'>alert('用户代号只能是数字和字母！')</script>");
            return;
        }
        if (txtUserName.Text.Trim() == "")
        {
            Page.RegisterStartupScript("AddUserInfo",
                        "<script language='javascript'>alert('用户名称不能为空！')</script>");
            return;
        }
        Regex userNameRegex = new Regex("^[a-zA-Z|\\d|\\u0391-\\uFFE5\\s]*$");
        if (!userNameRegex.IsMatch(txtUserName.Text.Trim()))
        {
            Page.RegisterStartupScript("AddUserInfo",
                        "<script language='javascript'>alert('用户名称只能是数字,字母和汉字！')</script>");
            return;
        }
        // The first dropdown item gives role "1" and the second gives "2"; with neither selected
        // the role stays "".
        string add_UserRole = "";
        if (ddlUser.Items[0].Selected == true)
            add_UserRole = "1";
        if (ddlUser.Items[1].Selected == true)
            add_UserRole = "2";
        string add_UserID=txtUserID.Text.Trim();
        string add_UserName=txtUserName.Text.Trim();
        //添加用户时,同时设置默认密码为"111111"
        string add_default_passWord="111111";
        // Stores the default password only in the form produced by DesClass.Encode.
        add_default_passWord = DesClass.Encode(add_default_passWord);
        //操作数据库
        string strSQL = "select * from [Users] where [UserId] = '" + SqlText(add_UserID) + "'";
        try
        {
            DataTable dt = SqlHelper.SelectDataTable(strSQL);
            // Checks for an existing ID before inserting, so duplicates get a message instead of a
            // database error.
            if (dt.Rows.Count > 0)
            {
                Page.RegisterStartupScript("AddUserInfo", "<script language='javascript'>alert('该用户代号已存在!')</script>");
                conn.Close();
                return ;
            }
        }
        catch
        {
            Page.RegisterStartupScript("AddRoomInfo", "<script language='javascript'>alert('数据库操作发生异常！')</script>");           
            return;
        }
        string SQLString = "insert into [Users]([UserId] , [UserName], [Password], [Admin_flag]) " +
                                        " values('" + SqlText(add_UserID) + "','" + SqlText(add_UserName) + "'," +
                                                             "'" + SqlText(add_default_passWord) + "'," + "'" + SqlText(add_UserRole) + "')";
        // Stays 0 if the insert throws, which skips the success branch below.
        int intval = 0;
        try
        {
            intval = SqlHelper.ExecuteNonQuery(SQLString);
        }
        catch
        {
            Page.RegisterStartupScript("AddRoomInfo", "<script language='javascript'>alert('数据库操作发生异常！')</script>");
        }
        if (intval > 0)
        {
            Page.RegisterStartupScript("AddUserInfo", "<script language='javascript'>alert('新增成功!')</script>");
            txtUserID.Focus();
            // Narrows the saved filter to an exact match on the new ID, so the rebind shows just
            // the added user.
            GetData();
            dgA.EditItemIndex = -1;
            BindGrid();
        }
        dgA.EditItemIndex = -1;
       
    }

    //绑定数据
    protected void dgA_ItemDataBound(object sender, DataGridItemEventArgs e)
    {
        // Cell 4 must hold a LinkButton as its first control for data rows; the confirm dialog
        // lets the user cancel the delete postback.
        if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem)||(e.Item.ItemType == ListItemType.EditItem))
        {
            //找到每行最后一列(删除列)
            TableCell deleteCell = e.Item.Cells[4];
            //在每行的删除列插入JS方法
            LinkButton deleteLinkButton = (LinkButton)deleteCell.Controls[0];           
            deleteLinkButton.Attributes.Add("onclick", "return confirm('您确定要删除此用户吗？');");
        }
        if (e.Item.ItemType == ListItemType.EditItem)
        {
            Label User_Label = (Label)e.Item.FindControl("Lbl_UserRole1");
            DropDownList User_DropDownList = (DropDownList)e.Item.FindControl("ddlUserRole");
            if (User_DropDownList != null)
            {
                // Selects the dropdown index from the role label's display text: the administrator
                // name picks index 0, any other text picks index 1.
                if (User_Label.Text == "管理员")
                {
                    User_DropDownList.SelectedIndex =0;
                }
                else
                {
                    User_DropDownList.SelectedIndex = 1;
                }
            }
        }
        TextBox txt = (TextBox)e.Item.FindControl("txt_UserName");
        if (txt != null)
        {
            // Wires keydown in the name box to a client-side function named test, passing the
            // box's client ID.
            txt.Attributes.Add("onkeydown", "return test('" + txt.ClientID + "');");
        }
    }


   
    //点删除按钮
    protected void dgA_DeleteCommand1(object source, DataGridCommandEventArgs e)
    {
        //未登录或不是管理员时不进行任何操作
        if (!Common.IsManager(Session))
        {
            return;
        }
        // Compares the logged-in ID with the row key so a user cannot delete their own account.
        if (Session["UserId"].ToString().CompareTo(e.Item.Cells[0].Text.Trim()) == 0)
        {
            Page.RegisterStartupScript("RoomInfo", 
                "<script language='javascript'>alert('不能删除当前登录用户!')</script>");
            return;
        }
        #region 判断改用户有没有预订记录，如果有返回

        try
        {
            // Refuses deletion while the Meeting table has rows whose Upd_Userid matches the user.
            string str = "select * from Meeting where [Upd_Userid] = '" + SqlText(e.Item.Cells[0].Text.Trim()) + "'";

            DataTable MeetingDT = SqlHelper.SelectDataTable(str);

                if (MeetingDT.Rows.Count > 0)
                {
                    Page.RegisterStartupScript("RoomInfo",
                                                "<script language='javascript'>alert('该用户有预订会议室记录，不能删除!')</script>");
                    return;
            }
        }
        catch (Exception er)
        {

            Page.RegisterStartupScript("RoomInfo", "<script language='javascript'>alert('数据库操作发生异常！')</script>");
            return;
        }

 #endregion

        try
        {
            string SQLString1 = "delete from Users  where UserID = '" +
                    SqlText(e.Item.Cells[0].Text.Trim()) + "'";
            SqlHelper.ExecuteNonQuery(SQLString1);

            Page.RegisterStartupScript("UserInfo",
                "<script language='javascript'>alert('删除成功!')</script>");
        }
        catch
        {
            Page.RegisterStartupScript("AddRoomInfo", "<script language='javascript'>alert('数据库操作发生异常！')</script>");
        }
        
        // Rebinds whether or not the delete succeeded so the grid reflects the table.
        dgA.EditItemIndex = -1;
        BindGrid();
    }
    //根据索引找出对应权限名称

    public string GetAdmin_flagIndex(string flag)
    {
        // Returns the display name for a role code, or "" for any code not in the map, including
        // null lookups that find nothing.
        if (Admin_flagIndex[flag] != null)
        {
            return Admin_flagIndex[flag].ToString();
        }
        else
        {
            return "";
        }
    }
    //改变页索引
    protected void dgA_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
    {

        dgA.EditItemIndex = -1;
       dgA.CurrentPageIndex = e.NewPageIndex;

        BindGrid();
    }

    //判断输入的数字是否对
    public bool CheckInput(string str)
    {
        // Returns true only when every character is an ASCII letter or digit; an empty string
        // returns true, and a null argument throws at str.Length.
        string ch;
        int i, j;
        string allowedChars = "1234567890abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
        for (i = 0; i < str.Length; i++)
        {
            ch = str.Substring(i, 1);
            j = allowedChars.IndexOf(ch);
            if (j == -1)
                return false;
        }
        return true;
    }
    /// <summary>
    /// Replaces the saved filter with an exact, untrimmed ID match; btnAdd_Click uses it to show
    /// the newly added row.
    /// </summary>
    public void GetData()
    {
        //UserId
        string Condition = "";
        Condition = Condition + " and UserId" +
                            "  = '" + SqlText(txtUserID.Text) + "'";
        //保存查询条件
        SearchCondition = Condition;
    }
    //导航按钮事件    

    public void NavigationButtonClick(object sender, System.EventArgs e)
    {
        // Leaves edit mode so a row is not left half-edited on the new page.
        dgA.EditItemIndex = -1;
        //获得CommandName属性
        string a_cmdName = ((LinkButton)sender).CommandName;
        
        switch (a_cmdName.ToUpper())
        {
            case "FIRST":
                dgA.CurrentPageIndex = 0;
                lbtnFirst.Enabled = false;
                lbtnPrevious.Enabled = false;
                lbtnNext.Enabled = true;
                lbtnLast.Enabled = true;
                break;
            case "PREVIOUS":
                // Math.Max keeps the index from going below 0.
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
                // Math.Min keeps the index from going past the last page; with 5 pages, Next on
                // index 4 stays at 4.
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
        // BindGrid calls showpageButton, which sets the four button states again from the final
        // index.
        BindGrid();
    }

    //显示页索引和总页数 

    public void showpageButton()
    {
        // Shows the one-based page number over the page count, e.g. index 2 of 5 pages gives
        // 第3/5页.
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
        // With a single page both checks match, so all four buttons end up disabled.
        if (dgA.CurrentPageIndex == dgA.PageCount - 1)
        {
            lbtnNext.Enabled = false;
            lbtnLast.Enabled = false;
        }
    }
    /// <summary>
    /// Counts every row in Users, admin included; on a database error it shows an alert and returns
    /// 0.
    /// </summary>
    private  int GetNumByDBTable()
    {
        int i = 0;
        try
        {
            string str = "select * from Users ";

            DataTable RoomNumGetDT = SqlHelper.SelectDataTable(str);
            
             i= RoomNumGetDT.Rows.Count;
            
        }
        catch (Exception er)
        {

            Page.RegisterStartupScript("RoomInfo", "<script language='javascript'>alert('数据库操作发生异常！')</script>");

        }
        return i;

    }
  
  
}

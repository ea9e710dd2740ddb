/*
 * Lets a manager reset any user's password to a fixed value encoded by DesClass.Encode. Page_Load
 * sends visitors with no session UserID back to Default.aspx, and on first load fills ddlUerId
 * from the users table. btnOK_Click then updates the password of the user selected there and
 * reports the outcome in a startup alert.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

public partial class ResetPwd : System.Web.UI.Page
{
    //常量：表示修改密码的功能。
    public const String ChangePassWord = "密码重置";

    /// <summary>
    /// 检查用户是否已经登录，如果未登录则转向登录画面
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        //检查用户是否已经登录，如果未登录则转向登录画面
        if (Session["UserID"] == null)
        {
            // Sets the parent window's location, so the whole enclosing page moves to Default.aspx
            // rather than just this frame.
            Page.RegisterStartupScript("BookRoom", "<script language='javascript'> parent.location.href ='Default.aspx';</script>");
            return;
        }

        // Binding only on the first load keeps the dropdown's selection through the button's
        // postback.
        if (!Page.IsPostBack)
        {
            //绑定用户名下拉框的内容
            try
            {
                // The display text joins id and name, such as "u01/Li", while the value stays the
                // bare id.
                string SqlText = @"SELECT  [userid] + '/' + [username] AS [username], [userid] FROM [users]ORDER BY [userid]";

                this.ddlUerId.DataSource = SqlHelper.SelectDataTable(SqlText);
                this.ddlUerId.DataTextField = "username";
                this.ddlUerId.DataValueField = "UserId";
                this.ddlUerId.DataBind();
            }
            catch (Exception ex)
            {
                Page.RegisterStartupScript(ChangePassWord, "<script language='javascript'>alert('" + "数据库操作发生异常！" + "')</script>");
            }
        }
    }

    protected void btnOK_Click(object sender, EventArgs e)
    {
        //未登录或不是管理员时不进行任何操作
        if (!Common.IsManager(Session))
        {
            return;
        }

        //读取用户输入
        try
        {
            //更新数据
            String UserID = this.ddlUerId.SelectedValue;
            // Single quotes in the id are doubled so the value stays inside the SQL string
            // literal.
            String SqlText = String.Format("UPDATE [users] SET [password] = '{0}' WHERE [userid] = '{1}'", DesClass.Encode("111111"), UserID.Replace("'", "''"));
            SqlHelper.ExecuteNonQuery(SqlText);
            // A row count of zero means no row has this id, which is reported as an unknown user
            // code.
            if (SqlHelper.ExecuteNonQuery(SqlText) > 0)
            {
                Page.RegisterStartupScript(ChangePassWord, "<script language='javascript'>alert('" + "密码已重置！" + "')</script>");
            }
            else
            {
                //更新失败。
                Page.RegisterStartupScript(ChangePassWord, "<script language='javascript'>alert('" + "不存在该用户代号！" + "')</script>");
            }
        }
        catch (Exception ex)
        {
            //这里捕获到一个异常――数据库操作发生异常。
            Page.RegisterStartupScript(ChangePassWord, "<script language='javascript'>alert('" + "数据库操作发生异常！" + "')</script>");
        }
    }
}

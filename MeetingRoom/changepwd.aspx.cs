/*
 * Lets a signed-in user change their password. The new and old passwords are encoded with
 * DesClass, and one UPDATE matches on both the user id and the encoded old password. The number of
 * affected rows picks the alert shown, and on success the session password is replaced.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class ChangePwd : System.Web.UI.Page
{
    public const string ChangePassWord = "密码修改";

    protected void Page_Load(object sender, EventArgs e)
    {
        if(Session["UserID"]==null)
        {
            // Sends the whole parent frame back to Default.aspx, so the form is not used without a
            // session.
            Page.RegisterStartupScript("BookRoom", "<script language='javascript'> parent.location.href ='Default.aspx';</script>");
        }
    }
    protected void btnOK_Click(object sender, EventArgs e)
    {
        //未登录时不进行任何操作
        if (Session["UserID"] == null)
        {
            return;
        }
        string id = Session["UserId"].ToString();
        string password = Session["Password"].ToString();
        try
        {
            string sqlStr = "UPDATE [users] \n";
            sqlStr += "SET [password] = '{0}' \n";
            sqlStr += "WHERE [userid] = '{1}'\n";
            sqlStr += "AND [password] = '{2}' \n";
            // Quotes are doubled so each value stays inside its SQL string literal.
            sqlStr = string.Format(sqlStr, DesClass.Encode(txtnewpwd.Text.Trim()).Replace("'", "''"), id.Replace("'", "''"), DesClass.Encode(txtpwd.Text.Trim()).Replace("'", "''"));
            // Zero rows means no user matched that id with the old password.
            if (SqlHelper.ExecuteNonQuery(sqlStr) > 0)
            {
                // The session holds the plain new password, not the encoded one.
                Session["Password"] = txtnewpwd.Text.Trim();
                Page.RegisterStartupScript(ChangePassWord, "<script language='javascript'>alert('密码修改成功！')</script>");
            }
            else
            {
                Page.RegisterStartupScript(ChangePassWord, "<script language='javascript'>alert('旧密码输入错误！')</script>");
            }
            txtpwd.Focus();
        }
        catch (Exception)
        {
            Page.RegisterStartupScript(ChangePassWord, "<script language='javascript'>alert('数据库操作发生异常！')</script>");
        }
    }
}

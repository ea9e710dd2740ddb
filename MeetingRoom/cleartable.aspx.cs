/*
 * Admin-only page that resets the meeting-room Access database by emptying the Meeting, Users and
 * Room tables, singly or all together. Whenever Users is emptied, a default admin account is
 * inserted right away. The full reset also compacts the .mdb file through JRO into a second file,
 * then copies that file over the original. DeleteTable and InsertAdmin catch their own errors, so
 * later steps still run, and every outcome is reported through a startup alert script.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Data.OleDb;




public class ClearTable : System.Web.UI.Page
{
    protected System.Web.UI.WebControls.Button BtnClearAll;
    protected System.Web.UI.WebControls.Button BtnMeet;
    protected System.Web.UI.WebControls.Button BtnRoom;
    protected System.Web.UI.WebControls.Button BtnUser;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// Page_Load runs before any button's click handler, so non-managers are redirected before any
    /// table can be emptied.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        //未登录或不是管理员时转向登录画面，不进行任何操作
        if (!Common.IsManager(Session))
        {
            Response.Redirect("Default.aspx");
        }
    }
    protected void BtnClearAll_Click(object sender, EventArgs e)
    {
        DeleteTable("Meeting");
        DeleteTable("Users");
        // The admin is re-seeded straight after Users is emptied, so an account that can log in
        // exists again.
        InsertAdmin();
        DeleteTable("Room");
        string x_filename = Server.MapPath("DB/Meeting.mdb");//获取服务器的绝对路径   
        string x_filename2 = Server.MapPath("DB/Meeting2.mdb");//获取服务器的绝对路径   
        string x_ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + x_filename + "";
        string x_ConnectionString2 = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + x_filename2 + "";
        try
        {
            JRO.JetEngine jro = new JRO.JetEngine();
            // Compacts into Meeting2.mdb rather than in place; the next two lines swap that copy
            // over the original and remove it.
            jro.CompactDatabase(x_ConnectionString, x_ConnectionString2);
            System.IO.File.Copy(x_filename2, x_filename, true);
            System.IO.File.Delete(x_filename2);
            // Every alert uses the key "Delete", so if an earlier error alert was registered, this
            // message is not added.
            Page.RegisterStartupScript("Delete", "<script language='javascript'>alert('数据库初始化完成!')</script>");
        }
        catch
        {
            Page.RegisterStartupScript("Delete", "<script language='javascript'>alert('压缩数据库异常，尝试后仍然异常请手动压缩!')</script>");
        }


    }
    protected void BtnMeet_Click(object sender, EventArgs e)
    {

        DeleteTable("Meeting");
        Page.RegisterStartupScript("Delete", "<script language='javascript'>alert('Meeting表初始化完成!')</script>");


    }
    protected void BtnRoom_Click(object sender, EventArgs e)
    {
        DeleteTable("Room");
        Page.RegisterStartupScript("Delete", "<script language='javascript'>alert('Room表初始化完成!')</script>");
    }
    protected void BtnUser_Click(object sender, EventArgs e)
    {
        DeleteTable("Users");
        InsertAdmin();
        Page.RegisterStartupScript("Delete", "<script language='javascript'>alert('Users表初始化完成!')</script>");
    }
    /// <summary>
    /// 删除函数
    /// </summary>
    /// <param name="tableName"></param>
    private void DeleteTable(string tableName)
    {
        // A null or empty name does nothing.
        if (string.IsNullOrEmpty(tableName))
        {
            return;
        }

        try
        {
            //指令
            string vstrSql = " Delete from  " + tableName + " ";

            //执行指令
            SqlHelper.ExecuteNonQuery( vstrSql);

        }
        catch
        {
            Page.RegisterStartupScript("Delete", "<script language='javascript'>alert('数据库异常!')</script>");
        }

    }

    /// <summary>
    /// 插入Admin函数
    /// </summary>
    private void InsertAdmin()
    {
        try
        {
            // The password is stored in its encoded form. Quotes are doubled so the SQL literal
            // stays intact, and a null result becomes an empty string.
            string vpassword = DesClass.Encode("111111");
            //指令
            string vstrSql = " insert into [Users]([UserId],[UserName],[Password],[Admin_flag]) values ('admin','管理员','"+(vpassword ?? "").Replace("'", "''")+"','1')";

            //执行指令
            SqlHelper.ExecuteNonQuery( vstrSql);

        }
        catch
        {
            Page.RegisterStartupScript("Delete", "<script language='javascript'>alert('数据库异常!')</script>");
        }

    }

}

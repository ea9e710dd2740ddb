/*
 * Login page for the meeting room booking system. On first load, it reads the first child of the
 * Root element in Register.xml, decodes it with DesClass.Decode, and shows it inside a licensing
 * sentence in a hidden field. On login, it looks for a Users row matching the typed user id and
 * the encoded password. If one matches, it copies that row into session state and redirects to
 * MainSys.aspx; otherwise it shows an alert.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Data.OleDb;
using System.Xml;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
public class _Default : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected HtmlHead Head1;
    protected TextBox txtLoginName;
    protected TextBox txtPassWord;
    protected Button btnLogin;
    protected Button btnClear;
    protected Label lbMessage;
    protected HiddenField HiddRegister;
    protected HtmlForm frmLogin;

    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return ((System.Web.Profile.DefaultProfile)(this.Context.Profile)); }
    }

    protected HttpApplication ApplicationInstance
    {
        get { return this.Context.ApplicationInstance; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        //隐藏域：Register.xml中注册指定的单位
        //文件夹"Register"存在
        if ((!(this.Page.IsPostBack)) && (Directory.Exists(Server.MapPath("~/Register"))))
        {    
            //文件"Register.xml"文件存在
            string path = Server.MapPath("~/Register/Register.xml");
            // If the Register folder or file is missing, HiddRegister keeps whatever value the
            // page markup gives it.
            if (File.Exists(path))
            {
                XmlDocument reger = new XmlDocument();
                reger.Load(path);
                XmlNodeList xnlist = reger.SelectSingleNode("Root").ChildNodes;
                HiddRegister.Value = "示例软件有限公司已授权" + DesClass.Decode(xnlist.Item(0).InnerText.ToString()) + "使用会议室预订系统";
            }
        }
    }

    protected void btnLogin_Click(object sender, EventArgs e)
    {
        // Single quotes are doubled so typed text stays inside the SQL string literal, for example
        // O'Neil becomes O''Neil.
        string sql = "select  * from [Users] where UserId= '" + txtLoginName.Text.Trim().Replace("'", "''") + "'";
        // The typed password is encoded before the comparison, so the Password column is matched
        // against encoded values.
        sql = sql + " and Password = '" + DesClass.Encode(txtPassWord.Text.Trim()).Replace("'", "''") + "'";
        try
        {
            OleDbDataReader MyData = SqlHelper.SelectDataReader(sql);
            if (MyData.Read())
            {
                Session["UserId"] = MyData["Userid"].ToString().Trim();
                Session["UserName"] = MyData["Username"].ToString().Trim();
                // The stored password is decoded back to plain text before it is put in the
                // session.
                Session["Password"] = DesClass.Decode(MyData["Password"].ToString()).Trim();
                Session["Admin_flag"] = MyData["Admin_flag"].ToString().Trim();
                MyData.Close();
                Response.Write("<script language:javascript>window.location.href='MainSys.aspx'</script>");
            }
            else
            {
                MyData.Close();
                this.Page.RegisterStartupScript("BookRoom", "<script language='javascript'>alert('用户代号或用户密码不正确！')</script>");
                return;

            }
        }
        catch
        {
            // Any exception from the query or the reads replaces the redirect or alert with this
            // message.
            lbMessage.Text = "数据库操作发生异常！";
        }
    }

}

using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using System.Xml;

/// <summary>
/// User control that, on first load only, fills hiddRegister with a fixed authorization sentence
/// built around a value from ~/Register/Register.xml.
/// </summary>
public class Controls_UC_Bottom : System.Web.UI.UserControl
{
    protected System.Web.UI.WebControls.Image Image2;
    protected System.Web.UI.WebControls.HiddenField hiddRegister;

    /// <summary>
    /// Casts the request's profile to DefaultProfile, so any other profile type throws an
    /// InvalidCastException here.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }
    protected HttpApplication ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance;
        }
    }
    /// <summary>
    /// 页面加载事件
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            // If the folder or the file is missing, hiddRegister keeps whatever value its markup
            // sets.
            if (Directory.Exists(Server.MapPath("~/Register")))
            {
                string XmlPath = Server.MapPath("~/Register/Register.xml");
                if (File.Exists(XmlPath))
                {
                    XmlDocument xml = new XmlDocument();
                    xml.Load(XmlPath);
                    // Only the first child of Root is read; without a Root element,
                    // SelectSingleNode returns null and this line throws.
                    XmlNodeList xnl = xml.SelectSingleNode("Root").ChildNodes;
                    // The child's text goes through DesClass.Decode before it is placed inside the
                    // fixed Chinese sentence.
                    this.hiddRegister.Value = "示例软件有限公司已授权" + DesClass.Decode(xnl.Item(0).InnerText) + "使用会议室预订系统";
                }
            }
        }
    }
}

/*
 * On first load only, sends the enclosing frame set to Default.aspx when no user is in session;
 * otherwise it shows the configured company name and, when a registration XML file exists, puts
 * text built from that file's decoded first entry into a hidden field.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Xml;
using System.IO;

	
public class Top : System.Web.UI.Page
{
    protected Label lblCompanyName;
    protected HiddenField hiddRegister;
    protected HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {

            if (Session["UserID"] == null)
            {
                // Uses parent.location so the enclosing frame navigates, not just this page.
                Page.RegisterStartupScript("BookRoom", "<script language='javascript'> parent.location.href ='Default.aspx';</script>");
            }
            else 
            { 
                string vStr = System.Configuration.ConfigurationManager.AppSettings.Get("CompanyName");
                lblCompanyName.Text = vStr + "会议室预订系统";

                if (Directory.Exists(Server.MapPath("~/Register")))
                {
                    string vXMLFile = Server.MapPath("~/Register/Register.xml");
                    if (File.Exists(vXMLFile))
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        // A null resolver keeps the load from fetching external DTDs or entities.
                        xmlDoc.XmlResolver = null;
                        xmlDoc.Load(vXMLFile);
                        // With no Root element this throws, and Item(0) below returns null when
                        // Root has no children.
                        XmlNodeList xlstElement = xmlDoc.SelectSingleNode("Root").ChildNodes;
                        hiddRegister.Value = "示例软件公司已授权" + DesClass.Decode(xlstElement.Item(0).InnerText) + "使用会议室预订系统";
                    }


                }

            }

        }
    }

  
    
}

using System;
using System.Data.SqlClient;
using System.IO;
using System.Xml;

public class CreateRegisterFiles : System.Web.UI.Page
{
    protected System.Web.UI.WebControls.TextBox txtCompany;
    protected System.Web.UI.WebControls.Button BtnXML;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {

    }
    /// <summary>
    /// Rebuilds Register.xml from scratch on each click: any existing file is deleted, then a Root
    /// element holding Company and PassWord children is written to the same path.
    /// </summary>
    protected void BtnXML_Click(object sender, EventArgs e)
    {
        if (File.Exists(Server.MapPath("~/Register/Register.xml")))
        {
            File.Delete(Server.MapPath("~/Register/Register.xml"));
        }
        XmlDocument xmlDoc = new XmlDocument();
        XmlElement root = xmlDoc.CreateElement("Root");
        XmlNode xnode1 = xmlDoc.CreateElement("Company");
        // The company text is stored as the output of DesClass.Encode, not as typed.
        xnode1.InnerText = DesClass.Encode(txtCompany.Text);
        root.AppendChild(xnode1);
        // Reusing the variable is fine because the Company node was already appended, so
        // reassigning it leaves Company under Root.
        xnode1 = xmlDoc.CreateElement("PassWord");
        xnode1.InnerText = "<ENCRYPTED_PASSWORD>";
        root.AppendChild(xnode1);
        xmlDoc.AppendChild(root);
        xmlDoc.Save(Server.MapPath("~/Register/Register.xml"));
    }
}

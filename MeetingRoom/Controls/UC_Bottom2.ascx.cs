/*
 * User control that exposes the current request's profile and application instance as typed
 * properties and declares two link button fields; its load handler does no work.
 */
using System;

public class Controls_UC_Bottom2 : System.Web.UI.UserControl
{

    #region 页面内引用属性

    #region 网站全局属性

    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            // The cast throws if the configured profile is not a DefaultProfile.
            return (System.Web.Profile.DefaultProfile)Context.Profile;
        }
    }

    protected System.Web.HttpApplication ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance;
        }
    }
    #endregion

    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {

    }

    protected System.Web.UI.WebControls.LinkButton LinkButton2;
    protected System.Web.UI.WebControls.LinkButton LinkButton1;
}

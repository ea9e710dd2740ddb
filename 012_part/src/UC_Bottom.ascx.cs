public class Controls_UC_Bottom : System.Web.UI.UserControl
{
    protected System.Web.UI.WebControls.Image Image2;

    /// <summary>
    /// Direct cast from Context.Profile throws InvalidCastException if the configured profile type
    /// is not DefaultProfile.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }

    protected System.Web.HttpApplication ApplicationInstance
    {
        get { return (System.Web.HttpApplication)this.Context.ApplicationInstance; }
    }

    /// <summary>
    /// Left empty; the footer needs no per-request setup.
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e)
    {

    }
}

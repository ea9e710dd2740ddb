public partial class ChangePwd
{
    protected global::System.Web.UI.WebControls.TextBox txtpwd;
    protected global::System.Web.UI.WebControls.TextBox txtnewpwd;
}

public partial class ResetPwd
{
    protected global::System.Web.UI.WebControls.DropDownList ddlUerId;
}

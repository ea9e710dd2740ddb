public partial class UserInfo
{
    protected global::System.Web.UI.WebControls.TextBox txtUserID;
    protected global::System.Web.UI.WebControls.TextBox txtUserName;
    protected global::System.Web.UI.WebControls.DropDownList ddlUser;
    protected global::System.Web.UI.WebControls.DataGrid dgA;
    protected global::System.Web.UI.WebControls.HiddenField hfCondition;
    protected global::System.Web.UI.WebControls.LinkButton lbtnFirst;
    protected global::System.Web.UI.WebControls.LinkButton lbtnPrevious;
    protected global::System.Web.UI.WebControls.LinkButton lbtnNext;
    protected global::System.Web.UI.WebControls.LinkButton lbtnLast;
    protected global::System.Web.UI.WebControls.Label lblPageIndex;
}

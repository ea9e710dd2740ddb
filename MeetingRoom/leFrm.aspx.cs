/*
 * Builds a frame page that shows the signed-in user's id, name and role from session state.
 * Page_Load sends the parent window to Default.aspx when no user is in session. For
 * non-administrators it also hides the meeting, user and password-reset rows. The exit button's
 * handler ends the session.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

public class leftfrm : System.Web.UI.Page, IRequiresSessionState {

    protected Label lbl_UserId;
    protected Label lbl_UserName;
    protected Label lbl_Admin_flag;
    protected HtmlTable Table3;
    protected HtmlTableRow trMeeting;
    protected HtmlTableRow trUser;
    protected HtmlTableRow trResetPWD;
    protected Button btnExit;
    protected Controls_UC_Bottom UC_Bottom1;
    protected HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e) {
        if (Session["UserID"] == null) {
            // The script targets the parent window so the whole frameset leaves, not just this
            // frame; return skips the label setup.
            this.Page.RegisterStartupScript("BookRoom", "<script language='javascript'> parent.location.href ='Default.aspx';</script>");
            return;
        }
        if (!this.Page.IsPostBack) {
            if (Session["Admin_flag"] != null) {
                // Only the exact string "1" counts as administrator; any other value hides the
                // three rows.
                if (Session["Admin_flag"].ToString() == "1") {
                    lbl_Admin_flag.Text = "管理员";
                } else {
                    trMeeting.Visible = false;
                    trResetPWD.Visible = false;
                    trUser.Visible = false;
                    lbl_Admin_flag.Text = "普通用户";
                }
                lbl_UserId.Text = Session["UserId"].ToString();
                lbl_UserName.Text = Session["UserName"].ToString();
            } else {
                Response.Write("<script language:javascript>parent.location.href ='Default.aspx';</script>");
            }
            btnExit.Attributes.Add("Style", "display:none");
        }
    }
    protected void btnExit_Click(object sender, EventArgs e) {
        // After this, the next load of this page finds no UserID and redirects.
        Session.Abandon();
    }
}

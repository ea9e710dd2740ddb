/*
 * Checks the admin's login, the main frame page and what its frames show. It also checks that bad
 * credentials are refused, that visitors without a session are sent back, and that logging out
 * works.
 */
using Xunit;

public class LoginTests : IClassFixture<Site>
{
    private readonly Browser browser;

    public LoginTests(Site site) { browser = new Browser(site); }

    [Fact]
    public void AdminLogsInToTheMainScreenWithItsFrames()
    {
        // A good login answers with a script that moves the window to MainSys.aspx, not with an
        // HTTP redirect.
        Assert.Contains("window.location.href='MainSys.aspx'", browser.Login("admin", "111111"));
        string main = browser.Get("MainSys.aspx");
        Assert.Contains("src=\"top.aspx\"", main);
        Assert.Contains("src=\"leFrm.aspx\"", main);
        Assert.Contains("src=\"bookroom.aspx\"", main);
        Assert.Contains("本公司会议室预订系统", browser.Get("top.aspx"));
        string left = browser.Get("leFrm.aspx");
        Assert.Contains("<span id=\"lbl_UserId\">admin</span>", left);
        Assert.Contains("<span id=\"lbl_UserName\">管理员</span>", left);
        Assert.Contains("<span id=\"lbl_Admin_flag\">管理员</span>", left);
        // The rows trMeeting, trUser and trResetPWD appear for the administrator.
        Assert.Contains("id=\"trMeeting\"", left);
        Assert.Contains("id=\"trUser\"", left);
        Assert.Contains("id=\"trResetPWD\"", left);
    }

    [Fact]
    public void AWrongPasswordIsRefused()
    {
        Assert.Equal(new[] { "用户代号或用户密码不正确！" }, Browser.Alerts(browser.Login("admin", "111112")));
        // A wrong password and an unknown id get the same message.
        Assert.Equal(new[] { "用户代号或用户密码不正确！" }, Browser.Alerts(browser.Login("nobody", "111111")));
    }

    [Fact]
    public void EveryPageSendsAVisitorWithoutASessionToTheLogin()
    {
        // This browser has never logged in, so each page answers with the script that sends the
        // whole frame set to Default.aspx.
        foreach (string page in new[] { "top.aspx", "leFrm.aspx", "bookroom.aspx", "changepwd.aspx", "resetpwd.aspx", "RoomInfo.aspx", "userinfo.aspx" })
        {
            Assert.Contains("parent.location.href ='Default.aspx'", browser.Get(page));
        }
    }

    [Fact]
    public void ExitEndsTheSessionAndTheFrameSendsTheWindowToTheLogin()
    {
        browser.Login("admin", "111111");
        browser.Get("leFrm.aspx");
        // Exit reloads the left frame. With the session ended, the frame and the top page then
        // send the window to the login page.
        Assert.Contains("location.href = 'leFrm.aspx'", browser.Post("leFrm.aspx", "btnExit", "退出"));
        Assert.Contains("parent.location.href ='Default.aspx'", browser.Get("leFrm.aspx"));
        Assert.Contains("parent.location.href ='Default.aspx'", browser.Get("top.aspx"));
    }
}

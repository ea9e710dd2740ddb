/*
 * Checks that a user changes his own password only with the right old one, and that a post without
 * a session is sent to the login. It also checks that only an administrator resets a password to
 * 111111. Users added by the admin start with 111111.
 */
using Xunit;

public class PasswordTests : IClassFixture<Site>
{
    private readonly Site site;
    private readonly Browser admin;

    public PasswordTests(Site site)
    {
        this.site = site;
        admin = new Browser(site);
        admin.Login("admin", "111111");
    }

    [Fact]
    public void AUserChangesHisPassword()
    {
        admin.AddUser("qian", "钱七", "2");
        Browser qian = new Browser(site);
        qian.Login("qian", "111111");
        qian.Get("changepwd.aspx");
        Assert.Equal(new[] { "旧密码输入错误！" }, Browser.Alerts(qian.Post("changepwd.aspx", "txtpwd", "000000", "txtnewpwd", "654321", "btnOK", "修改密码")));
        Assert.Equal(new[] { "密码修改成功！" }, Browser.Alerts(qian.Post("changepwd.aspx", "txtpwd", "111111", "txtnewpwd", "654321", "btnOK", "修改密码")));
        Assert.Contains("用户代号或用户密码不正确！", new Browser(site).Login("qian", "111111"));
        Assert.Contains("MainSys.aspx", new Browser(site).Login("qian", "654321"));
        Browser expired = new Browser(site);
        // This browser has no session, so it posts whatever fields the redirect page gave it, and
        // the answer is the same redirect.
        expired.Get("changepwd.aspx");
        Assert.Contains("parent.location.href ='Default.aspx'", expired.Post("changepwd.aspx", "txtpwd", "654321", "txtnewpwd", "111111", "btnOK", "修改密码"));
    }

    [Fact]
    public void AnAdministratorResetsAPasswordTo111111()
    {
        admin.AddUser("zhou", "周九", "2");
        Browser zhou = new Browser(site);
        zhou.Login("zhou", "111111");
        zhou.Get("changepwd.aspx");
        zhou.Post("changepwd.aspx", "txtpwd", "111111", "txtnewpwd", "forgotten", "btnOK", "修改密码");
        zhou.Get("resetpwd.aspx");
        // A non-administrator's reset shows no alert and changes nothing: the old 111111 is still
        // refused.
        Assert.Empty(Browser.Alerts(zhou.Post("resetpwd.aspx", "ddlUerId", "zhou", "btnOK", "重置密码")));
        Assert.Contains("用户代号或用户密码不正确！", new Browser(site).Login("zhou", "111111"));
        // The admin's list shows zhou as id/name, with the id as the option value.
        Assert.Contains("<option value=\"zhou\">zhou/周九</option>", admin.Get("resetpwd.aspx"));
        Assert.Equal(new[] { "密码已重置！" }, Browser.Alerts(admin.Post("resetpwd.aspx", "ddlUerId", "zhou", "btnOK", "重置密码")));
        Assert.Contains("MainSys.aspx", new Browser(site).Login("zhou", "111111"));
    }
}

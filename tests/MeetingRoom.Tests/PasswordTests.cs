using Xunit;

public class PasswordTests : IClassFixture<Site>
{
    private readonly Site site;

    public PasswordTests(Site site) { this.site = site; }

    [Fact]
    public void AUserChangesHisPassword()
    {
        Browser admin = new Browser(site);
        admin.Login("admin", "111111");
        admin.Get("userinfo.aspx");
        admin.Post("userinfo.aspx", "txtUserID", "qian", "txtUserName", "钱七", "ddlUser", "2", "btnAdd", "新增");
        Browser qian = new Browser(site);
        qian.Login("qian", "111111");
        qian.Get("changepwd.aspx");
        Assert.Equal(new[] { "旧密码输入错误！" }, Browser.Alerts(qian.Post("changepwd.aspx", "txtpwd", "000000", "txtnewpwd", "654321", "btnOK", "修改密码")));
        Assert.Equal(new[] { "密码修改成功！" }, Browser.Alerts(qian.Post("changepwd.aspx", "txtpwd", "111111", "txtnewpwd", "654321", "btnOK", "修改密码")));
        Assert.Contains("用户代号或用户密码不正确！", new Browser(site).Login("qian", "111111"));
        Assert.Contains("MainSys.aspx", new Browser(site).Login("qian", "654321"));

        Assert.Contains("<option value=\"qian\">qian/钱七</option>", admin.Get("resetpwd.aspx"));
        Assert.Equal(new[] { "密码已重置！" }, Browser.Alerts(admin.Post("resetpwd.aspx", "ddlUerId", "qian", "btnOK", "重置密码")));
        Assert.Contains("MainSys.aspx", new Browser(site).Login("qian", "111111"));
    }
}

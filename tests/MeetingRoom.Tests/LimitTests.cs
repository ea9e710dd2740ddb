/*
 * Writes a register file naming a company and checks that the name appears on the login, top and
 * left pages. It then checks the limits of five rooms and twenty added users. The class has its
 * own Site, so no other test's rooms or users count toward these limits.
 */
using System.IO;
using Xunit;

public class LimitTests : IClassFixture<Site>
{
    private readonly Site site;

    public LimitTests(Site site) { this.site = site; }

    [Fact]
    public void TheRegisterFileNamesTheCompanyAndTheTrialLimitsStillHold()
    {
        Browser admin = new Browser(site);
        admin.Get("createregisterfiles.aspx");
        // This is posted before any login; the site copy starts without Register.xml.
        admin.Post("createregisterfiles.aspx", "txtCompany", "甲乙公司", "BtnXML", "生成注册文件");
        Assert.Contains("<Company>", File.ReadAllText(Path.Combine(site.Folder, "Register", "Register.xml")));
        Assert.Contains("value=\"示例软件有限公司已授权甲乙公司使用会议室预订系统\"", admin.Get("Default.aspx"));
        admin.Login("admin", "111111");
        Assert.Contains("已授权甲乙公司使用会议室预订系统", admin.Get("top.aspx"));
        Assert.Contains("已授权甲乙公司使用会议室预订系统", admin.Get("leFrm.aspx"));

        for (int i = 1; i <= 5; i++)
        {
            Assert.Equal(new[] { "新增成功!" }, admin.AddRoom("Room" + i));
        }
        Assert.Equal(new[] { "已超系统限制！" }, admin.AddRoom("Room6"));

        for (int i = 1; i <= 20; i++)
        {
            Assert.Equal(new[] { "新增成功!" }, admin.AddUser("u" + i, "u" + i, "2"));
        }
        Assert.Equal(new[] { "已超系统限制！" }, admin.AddUser("u21", "u21", "2"));
    }
}

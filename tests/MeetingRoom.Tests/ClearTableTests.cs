/*
 * Checks cleartable.aspx. Each button empties one table or the whole database, and after the Users
 * table is cleared the admin login still works. Only an administrator's post has any effect. Each
 * test first adds a room and a user so that a clear has something to remove.
 */
using Xunit;

public class ClearTableTests : IClassFixture<Site>
{
    private readonly Site site;

    public ClearTableTests(Site site) { this.site = site; }

    private Browser AdminWithARoomAndAUser()
    {
        Browser admin = new Browser(site);
        Assert.Contains("MainSys.aspx", admin.Login("admin", "111111"));
        admin.AddRoom("Hall");
        admin.AddUser("sun", "孙八", "2");
        return admin;
    }

    private string Clear(Browser browser, string button)
    {
        browser.Get("cleartable.aspx");
        // A submit button fires when its name is posted, whatever its value. The page's alerts are
        // joined with spaces so they can be compared as one string.
        return string.Join(" ", Browser.Alerts(browser.Post("cleartable.aspx", button, "x")));
    }

    [Fact]
    public void EachTableIsClearedAndAdminIsRecreated()
    {
        Browser admin = AdminWithARoomAndAUser();
        Assert.Equal("Meeting表初始化完成!", Clear(admin, "BtnMeet"));
        Assert.Equal("Room表初始化完成!", Clear(admin, "BtnRoom"));
        Assert.DoesNotContain(">Hall<", admin.Get("RoomInfo.aspx"));
        Assert.Equal("Users表初始化完成!", Clear(admin, "BtnUser"));
        Assert.Contains("用户代号或用户密码不正确！", new Browser(site).Login("sun", "111111"));
        Assert.Contains("MainSys.aspx", new Browser(site).Login("admin", "111111"));
    }

    [Fact]
    public void OnlyAnAdministratorClearsTables()
    {
        Browser admin = AdminWithARoomAndAUser();
        Browser sun = new Browser(site), visitor = new Browser(site);
        sun.Login("sun", "111111");
        foreach (Browser other in new[] { sun, visitor })
        {
            // The other browsers post the admin's own copy of the page, so the form is valid and
            // only the session differs.
            other.Page = admin.Get("cleartable.aspx");
            Assert.Empty(Browser.Alerts(other.Post("cleartable.aspx", "BtnRoom", "x")));
        }
        Assert.Contains(">Hall<", admin.Get("RoomInfo.aspx"));
    }

    [Fact]
    public void ClearingAllCompactsAndTheDatabaseStillWorks()
    {
        Browser admin = AdminWithARoomAndAUser();
        Assert.Equal("数据库初始化完成!", Clear(admin, "BtnClearAll"));
        // Logging in again shows the admin account exists after the full clear, and adding Hall
        // shows the compacted database still takes new rows.
        Assert.Contains("MainSys.aspx", admin.Login("admin", "111111"));
        Assert.DoesNotContain(">Hall<", admin.Get("RoomInfo.aspx"));
        Assert.Equal(new[] { "新增成功!" }, admin.AddRoom("Hall"));
    }
}

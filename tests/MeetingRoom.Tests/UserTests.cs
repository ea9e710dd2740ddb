/*
 * Exercises the user administration pages of a shared site through simulated browsers. xUnit
 * builds one Site per test class and a fresh UserTests per test, so each test gets its own freshly
 * logged-in admin browser but sees users left behind by the others. That is why each test adds
 * users under its own IDs.
 */
using Xunit;

public class UserTests : IClassFixture<Site>
{
    private readonly Site site;
    private readonly Browser admin;

    public UserTests(Site site)
    {
        this.site = site;
        admin = new Browser(site);
        admin.Login("admin", "111111");
    }

    /// <summary>
    /// Joins the alert texts returned by AddUser into one string, so the result is empty when the
    /// page raised no alert.
    /// </summary>
    private string Add(string id, string name, string role)
    {
        return string.Join(" ", admin.AddUser(id, name, role));
    }

    [Fact]
    public void UsersAreAddedEditedAndDeleted()
    {
        Assert.Equal("新增成功!", Add("zhang", "张三", "2"));
        Assert.Contains("普通用户", admin.Page);
        // Filtering by the partial ID "zh" still lists zhang, which shows the query matches part
        // of an ID.
        Assert.Contains(">zhang<", admin.Post("userinfo.aspx", "txtUserID", "zh", "txtUserName", "", "ddlUser", "2", "btnQuery", "查询"));
        admin.Click("userinfo.aspx", ">zhang<", "修改");
        Assert.Contains("<option selected=\"selected\" value=\"2\">普通用户</option>", admin.Page);
        // Field resolves each form field's real posted name, and the new name and role are
        // submitted together with the confirm button of zhang's row.
        admin.Click("userinfo.aspx", ">zhang<", "确定", admin.Field("txt_UserName"), "张三丰", admin.Field("ddlUserRole"), "1");
        Assert.Equal(new[] { "修改成功!" }, Browser.Alerts(admin.Page));
        // Newlines are removed because the regex dot does not match them, and the name and role
        // cells may sit on separate lines.
        Assert.Matches(">张三丰<.*>管理员<", admin.Get("userinfo.aspx").Replace("\n", ""));
        Assert.Equal(new[] { "删除成功!" }, Browser.Alerts(admin.Click("userinfo.aspx", ">zhang<", "删除")));
        Assert.DoesNotContain(">zhang<", admin.Page);
    }

    [Fact]
    public void BadIdsAndNamesAreRefused()
    {
        Assert.Equal("用户代号只能是数字和字母！", Add("li-si", "李四", "2"));
        Assert.Equal("用户名称只能是数字,字母和汉字！", Add("lisi", "李四!", "2"));
        Assert.Equal("用户代号不能为空", Add("", "李四", "2"));
        Assert.Equal("新增成功!", Add("lisi", "李四", "2"));
        // The same ID was just accepted, so this second add must be refused as a duplicate.
        Assert.Equal("该用户代号已存在!", Add("lisi", "李四", "2"));
    }

    [Fact]
    public void AnAdministratorCantDeleteHimself()
    {
        Add("wang", "王五", "1");
        Browser wang = new Browser(site);
        wang.Login("wang", "111111");
        wang.Get("userinfo.aspx");
        Assert.Equal(new[] { "不能删除当前登录用户!" }, Browser.Alerts(wang.Click("userinfo.aspx", ">wang<", "删除")));
        Assert.Contains(">wang<", wang.Get("userinfo.aspx"));
    }

    [Fact]
    public void AnOrdinaryUserSeesNoAdministratorsRows()
    {
        Add("zhao", "赵六", "2");
        Browser zhao = new Browser(site);
        Assert.Contains("MainSys.aspx", zhao.Login("zhao", "111111"));
        string left = zhao.Get("leFrm.aspx");
        Assert.Contains("<span id=\"lbl_Admin_flag\">普通用户</span>", left);
        Assert.DoesNotContain("trMeeting", left);
        Assert.DoesNotContain("trUser", left);
        Assert.DoesNotContain("trResetPWD", left);
    }

    [Fact]
    public void OnlyAnAdministratorAddsUsers()
    {
        Add("chen", "陈一", "2");
        Browser chen = new Browser(site);
        chen.Login("chen", "111111");
        Assert.Empty(chen.AddUser("ghost", "幽灵", "1"));
        Assert.Empty(new Browser(site).AddUser("ghost", "幽灵", "1"));
        // This succeeds only because the two earlier attempts created nothing under the same ID.
        Assert.Equal("新增成功!", Add("ghost", "幽灵", "1"));
    }

    [Fact]
    public void TheGridPagesByTen()
    {
        // Eleven rows are more than one page of ten, so the pager must show a second page.
        for (int i = 0; i < 11; i++)
        {
            Add("p" + i, "页" + i, "2");
        }
        admin.Get("userinfo.aspx");
        Assert.Contains("第1/2页", admin.Page);
        // Posting __EVENTTARGET reproduces the postback a pager link button sends.
        Assert.Contains("第2/2页", admin.Post("userinfo.aspx", "__EVENTTARGET", "lbtnNext", "__EVENTARGUMENT", ""));
        Assert.Contains("第1/2页", admin.Post("userinfo.aspx", "__EVENTTARGET", "lbtnPrevious", "__EVENTARGUMENT", ""));
        Assert.Contains("第2/2页", admin.Post("userinfo.aspx", "__EVENTTARGET", "lbtnLast", "__EVENTARGUMENT", ""));
        Assert.Contains("第1/2页", admin.Post("userinfo.aspx", "__EVENTTARGET", "lbtnFirst", "__EVENTARGUMENT", ""));
        // The eleven rows are deleted so that later tests on the shared site don't see them.
        for (int i = 0; i < 11; i++)
        {
            admin.Get("userinfo.aspx");
            admin.Click("userinfo.aspx", ">p" + i + "<", "删除");
        }
    }
}

/*
 * Covers room administration on RoomInfo.aspx: adding, searching, renaming in the grid's edit row
 * and deleting. It also checks that blank and duplicate names are refused, as are posts from users
 * who aren't administrators. Grid links are clicked by row and link text, which posts them as
 * __doPostBack would.
 */
using Xunit;

public class RoomTests : IClassFixture<Site>
{
    private readonly Site site;
    private readonly Browser admin;

    public RoomTests(Site site)
    {
        this.site = site;
        admin = new Browser(site);
        admin.Login("admin", "111111");
    }

    [Fact]
    public void RoomsAreAddedQueriedRenamedAndDeleted()
    {
        Assert.Equal(new[] { "新增成功!" }, admin.AddRoom("East"));
        // The query matches part of the name regardless of case: "eas" finds East.
        Assert.Contains(">East<", admin.Post("RoomInfo.aspx", "txtRoomName", "eas", "btnQuery", "查询"));
        admin.Click("RoomInfo.aspx", ">East<", "修改");
        // In edit mode the row shows a text box whose field name carries the grid's prefix, so
        // Field looks up the full name before setting the new value.
        Assert.Equal(new[] { "修改成功!" }, Browser.Alerts(admin.Click("RoomInfo.aspx", "East", "确定", admin.Field("txt_RoomName"), "West")));
        Assert.Contains(">West<", admin.Get("RoomInfo.aspx"));
        Assert.DoesNotContain(">East<", admin.Page);
        Assert.Equal(new[] { "删除成功!" }, Browser.Alerts(admin.Click("RoomInfo.aspx", ">West<", "删除")));
        Assert.DoesNotContain(">West<", admin.Page);
        Assert.Equal(new[] { "无相关记录!" }, Browser.Alerts(admin.Post("RoomInfo.aspx", "txtRoomName", "West", "btnQuery", "查询")));
    }

    [Fact]
    public void AnEmptyOrDuplicateNameIsRefusedOnAddAndRename()
    {
        // A name that is only a space is refused as empty.
        Assert.Equal(new[] { "会议室名称不能为空！" }, admin.AddRoom(" "));
        admin.AddRoom("North");
        admin.AddRoom("South");
        // "north" is refused as a duplicate of North, so the duplicate check ignores case.
        Assert.Equal(new[] { "该会议室已存在!" }, admin.AddRoom("north"));
        admin.Get("RoomInfo.aspx");
        admin.Click("RoomInfo.aspx", ">North<", "修改");
        string edited = admin.Page;
        Assert.Equal(new[] { "该会议室已存在!" }, Browser.Alerts(admin.Click("RoomInfo.aspx", "North", "确定", admin.Field("txt_RoomName"), "South")));
        // Restoring the edit page lets the same edit row be posted again with an empty name, which
        // gets a different message from the add form's.
        admin.Page = edited;
        Assert.Equal(new[] { "会议室名称输入不能为空!" }, Browser.Alerts(admin.Click("RoomInfo.aspx", "North", "确定", admin.Field("txt_RoomName"), "")));
        admin.Get("RoomInfo.aspx");
        admin.Click("RoomInfo.aspx", ">North<", "修改");
        // Deleting South works while North is in edit mode.
        Assert.Equal(new[] { "删除成功!" }, Browser.Alerts(admin.Click("RoomInfo.aspx", ">South<", "删除")));
        admin.Click("RoomInfo.aspx", ">North<", "删除");
        Assert.DoesNotContain(">South<", admin.Page);
    }

    [Fact]
    public void OnlyAnAdministratorAddsRooms()
    {
        admin.AddUser("wu", "吴十", "2");
        Browser wu = new Browser(site);
        wu.Login("wu", "111111");
        // A user without admin rights and a visitor get no alert at all. The admin's later add of
        // Ghost succeeds, which shows neither post added it.
        Assert.Empty(wu.AddRoom("Ghost"));
        Assert.Empty(new Browser(site).AddRoom("Ghost"));
        Assert.Equal(new[] { "新增成功!" }, admin.AddRoom("Ghost"));
    }
}

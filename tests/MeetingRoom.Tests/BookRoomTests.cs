/*
 * Drives bookroom.aspx as a browser would. A test picks a room, moves to next week, ticks slots
 * and checks what the grid, the alerts and the Excel export show. All tests in the class share one
 * Site, and the constructor runs before each test. From the second test on, adding East and West
 * is refused as a duplicate, and that answer is ignored. Day texts from Days serve both as dates
 * and as parts of check box ids.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class BookRoomTests : IClassFixture<Site>
{
    private readonly Site site;
    private readonly Browser admin;

    public BookRoomTests(Site site)
    {
        this.site = site;
        admin = new Browser(site);
        admin.Login("admin", "111111");
        admin.AddRoom("East");
        admin.AddRoom("West");
    }

    // Opens next week of a room, so that every slot lies ahead.
    private static string[] NextWeek(Browser browser, string room)
    {
        browser.Get("bookroom.aspx");
        // The room's option value is read from the drop-down and posted with __EVENTTARGET set to
        // the list. This makes ASP.NET raise the list's change event, as an auto-postback would.
        string value = Regex.Match(browser.Page, "<option[^>]*value=\"(\\d+)\">" + room + "<").Groups[1].Value;
        browser.Post("bookroom.aspx", "ddlSelectRoom", value, "__EVENTTARGET", "ddlSelectRoom", "__EVENTARGUMENT", "");
        // An image button posts its click point as name.x and name.y, and posting them fires its
        // click.
        browser.Post("bookroom.aspx", "imgNextWeek.x", "1", "imgNextWeek.y", "1");
        return Days(browser.Page);
    }

    private static string[] Days(string page)
    {
        // Matches the header cells of the first repeater item, whose ids end in DateWeek and a
        // digit, and returns their date texts in page order.
        return Regex.Matches(page, "rprMeeting_ctl00_DateWeek\\d\"[^>]*>([^<]+)<").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
    }

    // Ticks the slots' check boxes as addTimeSpans does, then books them.
    private static string Book(Browser browser, string memo, string day, params int[] slots)
    {
        // Each check box id is the repeater item prefix, then the day text, then the slot number;
        // slot 18 on day d, for example, ends in _d18. Every id gets a leading œ before they are
        // joined.
        string spans = string.Concat(slots.Select(slot => "œ" + Regex.Match(browser.Page, "id=\"(rprMeeting_ctl\\d+_" + day + slot + ")\"").Groups[1].Value));
        return browser.Post("bookroom.aspx", "hidTimeSpans", spans, "txt_MeetingMemo", memo, "txt_rs", "5",
            "ckb_sx", "on", "ckb_qt", "on", "txt_qt", "白板", "btnConfirm", "预订");
    }

    [Fact]
    public void ARunOfSlotsIsBookedAndShownWithItsDetails()
    {
        string[] days = NextWeek(admin, "East");
        // Slots 18 and 19 are adjacent, so they show as one cell with rowspan 2, while 27 stands
        // alone. That makes two cells in all, each carrying the booker's name, the memo, the head
        // count and the extras.
        Assert.Empty(Browser.Alerts(Book(admin, "周例会", days[1], 18, 19, 27)));
        Assert.Contains("rowspan=\"2\"", admin.Page);
        Assert.Equal(2, Regex.Matches(admin.Page, @"showDiv\('管理员','周例会','5','视讯设备','白板'\)"">周例会<").Count);
        // A booked slot loses its check box only on its own day; the same slot a day later is
        // still offered.
        Assert.DoesNotContain("_" + days[1] + "18\"", admin.Page);
        Assert.Contains("_" + days[2] + "18\"", admin.Page);
        NextWeek(admin, "West");
        Assert.DoesNotContain(">周例会<", admin.Page);
    }

    [Fact]
    public void ABookedSlotIsRefused()
    {
        string[] days = NextWeek(admin, "East");
        // The page from before the first booking still shows slot 20 as free, so posting it again
        // reaches the server's own check rather than the grid's.
        string stale = admin.Page;
        Book(admin, "First", days[3], 20);
        admin.Page = stale;
        // The alert names only the taken slot, 20 (10:00-10:30). Nothing from the second request
        // is booked, not even the free slot 21.
        Assert.Equal(new[] { @"以下时间已经被预订：\n日期：" + days[3] + @"  时间：10:00-10:30\n请您重新选择预订时间！" }, Browser.Alerts(Book(admin, "Second", days[3], 20, 21)));
        Assert.DoesNotContain(">Second<", admin.Page);
    }

    [Fact]
    public void PreviousAndNextWeekMoveTheGridBySevenDays()
    {
        string[] next = NextWeek(admin, "East");
        string[] afterNext = Days(admin.Post("bookroom.aspx", "imgNextWeek.x", "1", "imgNextWeek.y", "1"));
        // After a second next-week step, the first day is seven days later; the previous-week step
        // then brings back the same days.
        Assert.Equal(System.DateTime.Parse(next[0]).AddDays(7), System.DateTime.Parse(afterNext[0]));
        Assert.Equal(next, Days(admin.Post("bookroom.aspx", "imgPerWeek.x", "1", "imgPerWeek.y", "1")));
    }

    [Fact]
    public void TheBookerOrAnAdministratorMayCancel()
    {
        admin.AddUser("booker", "Booker", "2");
        admin.AddUser("other", "Other", "2");
        Browser booker = new Browser(site), other = new Browser(site);
        booker.Login("booker", "111111");
        other.Login("other", "111111");
        string[] days = NextWeek(booker, "West");
        Book(booker, "Mine", days[4], 30);
        // A deleteData link carrying the booking's serial number appears on the booker's page.
        string serial = Regex.Match(booker.Page, @"deleteData\('(\d+)'\)").Groups[1].Value;
        Assert.NotEqual("", serial);

        NextWeek(other, "West");
        Assert.Contains(">Mine<", other.Page);
        Assert.DoesNotMatch(@"deleteData\('\d+'\)", other.Page);
        string week = other.Page;
        // The serial is posted from another user's session, and then from a browser with no
        // session. Both times the booking stays, and the admin still gets a delete link for it.
        Assert.Contains(">Mine<", other.Post("bookroom.aspx", "hidDelData", serial));
        new Browser(site) { Page = week }.Post("bookroom.aspx", "hidDelData", serial);
        NextWeek(admin, "West");
        Assert.Contains("deleteData('" + serial + "')", admin.Page);

        booker.Post("bookroom.aspx", "hidDelData", serial);
        Assert.DoesNotContain(">Mine<", booker.Page);
        // Once the booking is cancelled, the slot's check box is offered again.
        Assert.Contains("_" + days[4] + "30\"", booker.Page);
    }

    [Fact]
    public void ARoomWithABookingCantBeDeleted()
    {
        string[] days = NextWeek(admin, "West");
        Book(admin, "Hold", days[5], 33);
        admin.Get("RoomInfo.aspx");
        // The row is found by the room name and the link by its text; the delete is refused while
        // the room has a booking.
        Assert.Equal(new[] { "此会议室已经被预订，不能删除!" }, Browser.Alerts(admin.Click("RoomInfo.aspx", ">West<", "删除")));
        Assert.Contains(">West<", admin.Get("RoomInfo.aspx"));
    }

    [Fact]
    public void TheExportAnswersAnXlsOfTheRangeAndRefusesAnEmptyOne()
    {
        string[] days = NextWeek(admin, "East");
        Book(admin, "Export", days[0], 16);
        string east = Regex.Match(admin.Page, "<option[^>]*value=\"(\\d+)\">East<").Groups[1].Value;
        NextWeek(admin, "West");
        // The export takes its room from DDLExcelRoom, not from the room on screen: the West week
        // is shown, but the sheet is East's.
        string xls = admin.Post("bookroom.aspx", "DDLExcelRoom", east, "tb_Star_date", days[0], "tb_End_date", days[6], "div_btn_excel", "导出");
        Assert.Equal("application/vnd.ms-excel", admin.Response.Content.Headers.ContentType.MediaType);
        Assert.Contains(".xls", admin.Response.Content.Headers.GetValues("Content-Disposition").First());
        Assert.Contains("East预订情况一览", xls);
        Assert.Contains("预订人：管理员<br>会议事由：Export<br>参会人数：5", xls);

        NextWeek(admin, "East");
        // A range with no bookings gets an alert instead of a sheet.
        string empty = admin.Post("bookroom.aspx", "tb_Star_date", "2001/1/1", "tb_End_date", "2001/1/7", "div_btn_excel", "导出");
        Assert.Equal(new[] { "此日期范围无资料!" }, Browser.Alerts(empty));
    }
}

/*
 * Runs the site for a test class and plays its visitors. Site copies MeetingRoom/ into a new
 * temporary folder, starts start.sh in its own session with that folder and two free ports in the
 * environment, and waits for the login page. Dispose stops the whole process group and deletes the
 * folder. Browser holds one cookie-backed HttpClient and the last page read. Post rebuilds that
 * page's form and sends it, so a test calls Get or Post first to load the form it means to submit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

// The site started as start.sh starts it, on a copy of MeetingRoom/ with a fresh database and free loopback ports.
public sealed class Site : IDisposable
{
    /// <summary>
    /// Found once for all instances, by walking up from the test binaries' folder to the one
    /// holding start.sh.
    /// </summary>
    public static readonly string Root = FindRoot();
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "meetingroom-" + Guid.NewGuid().ToString("N"));
    public readonly string Url;
    private readonly Process process;

    public Site()
    {
        Copy(Path.Combine(Root, "MeetingRoom"), Folder);
        // The HTTP port and the FastCGI port are found separately; the server binds them after the
        // listeners here are released.
        Url = "http://127.0.0.1:" + FreePort() + "/";
        // setsid makes the script the leader of a new process group whose id is its pid. Dispose
        // uses that group to signal the script and everything it started.
        ProcessStartInfo start = new ProcessStartInfo("setsid", "bash start.sh") { WorkingDirectory = Root, UseShellExecute = false };
        start.EnvironmentVariables["SITE"] = Folder;
        start.EnvironmentVariables["PORT"] = new Uri(Url).Port.ToString();
        start.EnvironmentVariables["FASTCGI_PORT"] = FreePort().ToString();
        process = Process.Start(start);
        // Get answers "" while the server refuses connections, so this polls once a second, up to
        // 120 times, until the login page with its btnLogin field comes up. It returns after that
        // even if the page never appears.
        for (int i = 0; i < 120 && !new Browser(this).Get("Default.aspx").Contains("btnLogin"); i++)
        {
            Thread.Sleep(1000);
        }
    }

    public void Dispose()
    {
        // The "-" before the pid sends TERM to the whole process group rather than to bash alone.
        Process.Start("kill", "-TERM -- -" + process.Id).WaitForExit();
        process.WaitForExit(10000);
        Directory.Delete(Folder, true);
    }

    private static string FindRoot()
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "start.sh")))
        {
            dir = Path.GetDirectoryName(dir.TrimEnd('/'));
        }
        return dir;
    }

    private static int FreePort()
    {
        // Binding port 0 lets the system pick an unused loopback port. Its number is read and the
        // listener stopped so the server can take the port.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        // Database files and the register file are left out so each Site starts without them. This
        // holds in subfolders too, because Copy recurses.
        foreach (string file in Directory.GetFiles(from).Where(f => !f.EndsWith(".mdb") && !f.EndsWith("Register.xml")))
        {
            File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        }
        foreach (string dir in Directory.GetDirectories(from).Where(d => Path.GetFileName(d) != "obj"))
        {
            Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
        }
    }
}

// One visitor: keeps its session cookie and posts the last page's form back as a browser does.
public class Browser
{
    /// <summary>
    /// The cookie container keeps the session cookie between requests. Redirects are not followed,
    /// so a 302 comes back as it is.
    /// </summary>
    private readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false });
    private readonly string url;
    /// <summary>
    /// Public so a test can put back an older page and post its form again.
    /// </summary>
    public string Page = "";
    public HttpResponseMessage Response;

    public Browser(Site site) { url = site.Url; }

    public string Get(string path)
    {
        // A failed connection gives "" and leaves Page and Response as they were.
        try { return Read(client.GetAsync(url + path).Result); }
        catch (AggregateException) { return ""; }
    }

    // Posts the form of the last page with its fields as they stand, changed by name/value pairs (a null value drops the field).
    public string Post(string path, params string[] changes)
    {
        Dictionary<string, string> form = Fields(Page);
        for (int i = 0; i < changes.Length; i += 2)
        {
            // Changes come as name, value pairs. For example, ("txtRoomName", "East", "btnAdd",
            // "新增") sets one field and adds the button, which Fields never includes.
            if (changes[i + 1] == null) form.Remove(changes[i]); else form[changes[i]] = changes[i + 1];
        }
        return Read(client.PostAsync(url + path, new FormUrlEncodedContent(form)).Result);
    }

    // Clicks a grid's link by its text, in the row that holds rowText, with the form changed as Post does.
    public string Click(string path, string rowText, string linkText, params string[] changes)
    {
        // The page is HTML-decoded first so row texts match as shown. Each row runs from <tr> to
        // the nearest </tr>, and First throws if no row holds both texts.
        string row = Regex.Matches(WebUtility.HtmlDecode(Page), "<tr[^>]*>(?:(?!</tr>).)*</tr>", RegexOptions.Singleline).Cast<Match>()
            .Select(m => m.Value).First(r => r.Contains(rowText) && r.Contains(">" + linkText + "<"));
        // The link's first __doPostBack argument is the control's unique id, which is posted as
        // __EVENTTARGET.
        string target = Regex.Match(row, @"__doPostBack\('([^']*)',''\)""[^>]*>" + linkText + "<").Groups[1].Value;
        return Post(path, new[] { "__EVENTTARGET", target, "__EVENTARGUMENT", "" }.Concat(changes).ToArray());
    }

    // The name of the last page's field whose name ends with the given control id.
    public string Field(string id)
    {
        // ASP.NET joins a control's naming containers with $ in the field name, so the id is
        // matched after a $.
        return Regex.Match(Page, "name=\"([^\"]*\\$" + id + ")\"").Groups[1].Value;
    }

    public string Login(string id, string password)
    {
        Get("Default.aspx");
        return Post("Default.aspx", "txtLoginName", id, "txtPassWord", password, "btnLogin", "登录");
    }

    // Adds a room or a user on its administration page; answers the page's alerts.
    public string[] AddRoom(string name)
    {
        Get("RoomInfo.aspx");
        return Alerts(Post("RoomInfo.aspx", "txtRoomName", name, "btnAdd", "新增"));
    }

    public string[] AddUser(string id, string name, string role)
    {
        Get("userinfo.aspx");
        return Alerts(Post("userinfo.aspx", "txtUserID", id, "txtUserName", name, "ddlUser", role, "btnAdd", "新增"));
    }

    public static string[] Alerts(string html)
    {
        // Captures the single-quoted text of each alert call, in page order.
        return Regex.Matches(html, @"alert\(\s*'([^']*)'\)").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
    }

    private string Read(HttpResponseMessage response)
    {
        Response = response;
        // The charset from Content-Type decides the decoding; without one, UTF-8 is used.
        string charset = response.Content.Headers.ContentType == null ? null : response.Content.Headers.ContentType.CharSet;
        Page = Encoding.GetEncoding(charset ?? "utf-8").GetString(response.Content.ReadAsByteArrayAsync().Result);
        return Page;
    }

    private static Dictionary<string, string> Fields(string html)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        foreach (Match input in Regex.Matches(html, "<input[^>]*>"))
        {
            string type = Attribute(input.Value, "type") ?? "text";
            string name = Attribute(input.Value, "name");
            // Submit and image buttons are left out, as are unchecked boxes, so only the button a
            // test names is posted and ASP.NET sees which one was clicked. An input with no type
            // counts as text.
            if (name != null && (type == "hidden" || type == "text" || type == "password" || (type == "checkbox" && input.Value.Contains("checked"))))
            {
                // A checked box with no value posts "on", as browsers do.
                form[name] = Attribute(input.Value, "value") ?? (type == "checkbox" ? "on" : "");
            }
        }
        foreach (Match select in Regex.Matches(html, "<select[^>]*>.*?</select>", RegexOptions.Singleline))
        {
            // The selected option is found only when written as selected="selected" before value.
            // Otherwise the first option is used, as a browser would for a single-choice list.
            Match option = Regex.Match(select.Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
            if (!option.Success) option = Regex.Match(select.Value, "<option[^>]* value=\"([^\"]*)\"");
            if (option.Success) form[Attribute(select.Value, "name")] = WebUtility.HtmlDecode(option.Groups[1].Value);
        }
        foreach (Match area in Regex.Matches(html, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>([^<]*)</textarea>"))
        {
            // In HTML, a line break right after the opening textarea tag is not part of its value,
            // so leading CR and LF are dropped.
            form[area.Groups[1].Value] = WebUtility.HtmlDecode(area.Groups[2].Value).TrimStart('\r', '\n');
        }
        return form;
    }

    private static string Attribute(string tag, string name)
    {
        // The leading whitespace keeps a name from matching the tail of a longer attribute name.
        // Values come back HTML-decoded, or null when the attribute is absent.
        Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
        return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
    }
}

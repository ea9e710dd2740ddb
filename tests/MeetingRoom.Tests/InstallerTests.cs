/*
 * Runs MyInstaller directly against a throwaway site folder holding a DB folder and a copy of the
 * site's web.config. It passes the same key=value parameters the host does. xUnit builds a new
 * instance for each test and calls Dispose after it, so every test gets its own folder. The checks
 * cover what Install writes, or leaves untouched, when a step is refused.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using SetupClassLibrary;
using Xunit;

public class InstallerTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "install-" + Guid.NewGuid().ToString("N"));

    public InstallerTests()
    {
        Directory.CreateDirectory(Path.Combine(folder, "DB"));
        File.Copy(Path.Combine(Site.Root, "MeetingRoom", "web.config"), Path.Combine(folder, "web.config"));
    }

    public void Dispose() { Directory.Delete(folder, true); }

    private MyInstaller Installer(string vdir)
    {
        // targetdir ends with a slash, as the host passes it, and the company name is non-ASCII
        // text.
        return new MyInstaller { Context = new InstallContext(null, new[] { "targetdir=" + folder + "/", "targetvdir=" + vdir, "CompanyName=甲乙公司" }) };
    }

    private string WebConfig { get { return File.ReadAllText(Path.Combine(folder, "web.config")); } }

    [Fact]
    public void InstallWritesTheCompanyNameIntoWebConfigBeforeTheRightsGrant()
    {
        // Any exception from Install is captured and dropped, so the check on web.config holds
        // whether or not a later step fails.
        Record.Exception(() => Installer("MeetingRoom").Install(new Hashtable()));
        Assert.Contains("<add key=\"CompanyName\" value=\"甲乙公司\" />", WebConfig);
    }

    [Fact]
    public void ABlankVirtualDirectoryIsRefusedBeforeWebConfigIsTouched()
    {
        string before = WebConfig;
        Assert.Throws<InstallException>(() => Installer(" ").Install(new Hashtable()));
        Assert.Equal(before, WebConfig);
    }

    [Fact]
    public void AWebConfigWithoutTheCompanyNameKeyOrNoWebConfigIsRefused()
    {
        // Renaming the key leaves web.config with no CompanyName entry. The refused Install must
        // not rewrite the file, and with no web.config at all, Install is refused too.
        File.WriteAllText(Path.Combine(folder, "web.config"), WebConfig.Replace("CompanyName", "Company"));
        string before = WebConfig;
        Assert.Throws<InstallException>(() => Installer("MeetingRoom").Install(new Hashtable()));
        Assert.Equal(before, WebConfig);
        File.Delete(Path.Combine(folder, "web.config"));
        Assert.Throws<InstallException>(() => Installer("MeetingRoom").Install(new Hashtable()));
    }

    [Fact]
    public void UninstallWithNoSavedStateIsRefused()
    {
        // With no saved state, Uninstall is refused with ApplicationException.
        Assert.Throws<ApplicationException>(() => Installer("MeetingRoom").Uninstall(null));
    }
}

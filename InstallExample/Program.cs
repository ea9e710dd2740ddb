// The host's part (Windows Installer or InstallUtil) for SetupClassLibrary.MyInstaller, and no more:
//   mono InstallExample.exe targetdir=<site folder>/ targetvdir=<name> CompanyName=<text>   installs, then commits
//   mono InstallExample.exe /u targetdir=<site folder>/                                       uninstalls
using System;
using System.Collections;
using System.Configuration.Install;
using System.Linq;
using SetupClassLibrary;

public class Program
{
    public static int Main(string[] args)
    {
        MyInstaller installer = new MyInstaller();
        installer.Context = new InstallContext();
        // As the Windows hosts do: each value keeps its case, and a key drops its leading '/' or '-'.
        foreach (string arg in args.Where(arg => arg != "/u"))
        {
            string[] pair = arg.Split(new[] { '=' }, 2);
            installer.Context.Parameters[pair[0].TrimStart('/', '-')] = pair.Length > 1 ? pair[1] : "";
        }
        IDictionary state = new Hashtable();
        try
        {
            if (args.Contains("/u"))
            {
                installer.Uninstall(state);
            }
            else
            {
                installer.Install(state);
                installer.Commit(state);
            }
            return 0;
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e.GetType().FullName + ": " + e.Message);
            return 1;
        }
    }
}

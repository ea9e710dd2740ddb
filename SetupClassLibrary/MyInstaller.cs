/*
 * Custom setup action that the Windows Installer framework discovers through RunInstaller and
 * drives through its Install, Commit and Uninstall phases. During Install it rejects a blank
 * virtual-directory name, writes the CompanyName setup parameter into web.config, and grants the
 * Users group write, read and delete rights on the Access database and its DB folder. After commit
 * it runs aspnet_regiis to enable ASP.NET machine-wide. Before uninstall it offers to copy the
 * database into a Backup folder. Every path is built by appending to the targetdir parameter, so
 * that value must end with a path separator. The IIS lookups query the metabase through ADSI and
 * WMI, and nothing in the install path calls them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Management;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;
using System.DirectoryServices;
using System.Xml;


namespace SetupClassLibrary
{
    /// <summary>
    /// MyInstaller 的摘要说明。
    /// </summary>
    [RunInstaller(true)]
    public class MyInstaller : System.Configuration.Install.Installer
    {
        /// <summary>
        /// Set only by InitializeComponent, which the constructor does not call, so Dispose checks
        /// it for null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Replaced on every IsWebSiteExists call.
        /// </summary>
        private System.Management.ManagementScope _scope;

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        public MyInstaller()
        {
            // These are wired in the constructor because the framework raises them just before the
            // Install and Uninstall phases run.
            BeforeInstall += new InstallEventHandler(MyInstaller_BeforeInstall);
            BeforeUninstall += new InstallEventHandler(MyInstaller_BeforeUninstall);
        }

        //当提交完成时（系统已安装完MSI安装文件）
        protected override void OnCommitted(System.Collections.IDictionary savedState)
        {
            base.OnCommitted (savedState);
            // Passing nulls sends RegisterScriptMaps into its "-i -enable" branch, which registers
            // ASP.NET for the whole machine rather than for one site's virtual directory.
            RegisterScriptMaps(null, null);//注册脚本映射（aspnet_regiis 命令作用）
        }

        /// <summary>
        /// 删除ASPNET文件之前执行备份数据库
        /// </summary>
        private void MyInstaller_BeforeUninstall(object sender, InstallEventArgs e)
        {
            //判断数据库文件是否存在
            if(this.IsDbExists())
            {
                // targetdir is concatenated directly, so "C:\App\" yields "C:\App\DB\Meeting.mdb".
                string msg = "数据库存在于：" + this.Context.Parameters["targetdir"] + @"DB\Meeting.mdb。请问是否需要备份？";
                DialogResult result = MessageBox.Show(msg, "备份数据库", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if(result == DialogResult.Yes)
                {
                    //判断备份目录 如果不存在则创建
                    if(this.IsPathExists() == false)
                    {
                        Directory.CreateDirectory(this.Context.Parameters["targetdir"] + "Backup");
                    }

                    // The yyyyMMddHHmmss stamp has 14 digits, so backups made in different seconds
                    // get distinct names. Overwrite is true, so a second backup within the same
                    // second replaces the first.
                    File.Copy(this.Context.Parameters["targetdir"] + @"DB\Meeting.mdb", this.Context.Parameters["targetdir"] + @"Backup\Meeting" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".mdb", true);
                    MessageBox.Show("数据库备份完成！", "备份数据库", MessageBoxButtons.OK);
                }
            }
        }

        /// <summary>
        /// 补充了安装前的操作
        /// </summary>
        private void MyInstaller_BeforeInstall(object sender, InstallEventArgs e)
        {
        }


        /// <summary>
        /// 安装
        /// </summary>
        /// <param name="stateSaver"></param>
        public override void Install(System.Collections.IDictionary stateSaver)
        {
            // The base installer runs first, and any exception thrown after it makes the framework
            // roll the installation back.
            base.Install(stateSaver);

            string webVDir = this.Context.Parameters["targetvdir"];//获取虚拟目录名称

            #region verify virtual directory
            // A whitespace-only name is rejected here. If the parameter is absent, Trim is called
            // on null and throws before this check.
            if("" == webVDir.Trim())
            {
                throw new System.Configuration.Install.InstallException("虚拟目录不能为空！");
            }
            #endregion

            //写web.config
            WriteWebConfig();

            // The file and the folder both receive the rule, and the folder's inheritance flags
            // pass it on to files created there later.
            SetFolderSystemRights(this.Context.Parameters["targetdir"] + @"DB\Meeting.mdb","Users");
            SetFolderSystemRights(this.Context.Parameters["targetdir"] + @"DB","Users");
        }

        public override void Uninstall(System.Collections.IDictionary savedState)
        {
            // A null savedState means no install state was recorded, so uninstall stops here with
            // an exception.
            if(savedState == null)
            {
                throw new ApplicationException("未能卸载！");
            }

            base.Uninstall(savedState);
        }

        public override void Commit(System.Collections.IDictionary savedState)
        {
            base.Commit (savedState);
        }

        public override void Rollback(System.Collections.IDictionary savedState)
        {
            base.Rollback(savedState);
        }


        /// <summary>
        /// To register the ASP.NET Script Maps for files with extension .aspx.
        /// </summary>
        private void RegisterScriptMaps(string targetSite, string targetVDir)
        {
            string systemRoot=Environment.GetEnvironmentVariable("SystemRoot");
            ProcessStartInfo pi=new ProcessStartInfo();
            // The tool path is fixed to the .NET 2.0 framework folder under SystemRoot, for
            // example C:\Windows\Microsoft.NET\Framework\v2.0.50727.
            pi.FileName=Path.Combine(systemRoot,@"Microsoft.NET\Framework\v2.0.50727\aspnet_regiis.exe");
            if(String.IsNullOrEmpty(targetSite) || String.IsNullOrEmpty(targetVDir))
            {
                pi.Arguments = "-i -enable";
            }
            else
            {
                // For targetSite "W3SVC/1" and targetVDir "Meeting", the arguments become "-s
                // W3SVC/1/ROOT/Meeting ".
                pi.Arguments = String.Format("-s {0}/ROOT/{1} ", targetSite, targetVDir);
            }
            pi.CreateNoWindow=false;
            // UseShellExecute must be false so the executable starts directly and CreateNoWindow
            // is honoured.
            pi.UseShellExecute=false;
            Process p=Process.Start(pi);
            int lastSec=0;
            // The loop polls once per second for up to 300 passes, about five minutes. If the tool
            // is still running after that, setup carries on and only the process handle is
            // disposed.
            while(!p.HasExited && lastSec<300)
            {
                lastSec++;
                Thread.Sleep(1*1000);
            }
            p.Dispose();
        }

        public void test()
        {
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            FileInfo fi = new FileInfo(myAssembly.Location);
            string location = fi.FullName;
            string name = fi.Name;
        }

        #region set write rights
        /// <summary>
        /// 为用户赋予文件夹控制权限
        /// </summary>
        /// <param name="strSitePath">路径</param>
        /// <param name="strUserName">用户名</param>
        /// <returns></returns>
        public bool SetFolderSystemRights(string strSitePath, string strUserName)
        {
            bool success;
            // Write, ReadAndExecute and Delete are granted, but not ChangePermissions or
            // TakeOwnership.
            FileSystemRights Rights = FileSystemRights.Write | FileSystemRights.ReadAndExecute | FileSystemRights.Delete;
            DirectoryInfo info = new DirectoryInfo(strSitePath);
            DirectorySecurity ds = info.GetAccessControl();
            // Container and object inheritance with PropagationFlags.None applies the rule to the
            // folder itself, its subfolders and its files.
            InheritanceFlags inherits = InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit;
            FileSystemAccessRule systemRule = new FileSystemAccessRule(strUserName, Rights, inherits, PropagationFlags.None, AccessControlType.Allow);
            // Add merges these rights into any existing allow rule for the same account instead of
            // replacing it, and success reports whether the ACL changed.
            ds.ModifyAccessRule(AccessControlModification.Add, systemRule, out success);

            // Nothing is written to disk until this call.
            info.SetAccessControl(ds);
            return success;
        }
        #endregion

        ////以下为操作虚拟目录的代码

        #region CreateVDir

        /// <summary>
        /// 获取未使用的ID
        /// </summary>
        /// <returns></returns>
        public int GetNextOpenID()
        {

            // Children of the w3svc metabase node are sites with numeric names alongside
            // non-numeric entries. The non-numeric ones make int.Parse throw, and the empty catch
            // skips them.
            DirectoryEntry root = new DirectoryEntry("IIS://localhost/w3svc");

            int iCount = 0;
            string strTemp;
            int iMaxNumber = 0;

            foreach (DirectoryEntry e in root.Children)
            {
                strTemp = e.Name;
                MessageBox.Show("GetNextOpenID:" + strTemp);
                try
                {
                    iCount = int.Parse(strTemp);
                    if (iCount > iMaxNumber)
                    {
                        iMaxNumber = iCount;
                    }
                }
                catch
                {
                }
                e.Dispose();
            }
            root.Dispose();
            // For example, children named 1, 2, 5 and Filters give a maximum of 5, so the method
            // returns 6. With no numeric children it returns 1.
            return iMaxNumber + 1;
        }

        /// <summary>
        /// 判断网站是否存在
        /// </summary>
        /// <param name="serverID">网站编号</param>
        /// <returns></returns>
        public bool IsWebSiteExists(string serverID)
        {
            try
            {
                string iisPath = "W3SVC/" + serverID;
                MessageBox.Show("IsWebSiteExists:" + iisPath);

                // IIsWebServer is a class of the IIS WMI provider's namespace.
                _scope = new ManagementScope(@"\\.\root\MicrosoftIISv2");
                // This uses the IIS WMI provider namespace, whose IIsWebServer Name values have
                // the form "W3SVC/n", matching iisPath.
                ManagementObjectSearcher query = new ManagementObjectSearcher(_scope, new ObjectQuery("SELECT * FROM IIsWebServer"));
                ManagementObjectCollection queryCollection = query.Get();
                foreach (ManagementObject mo in queryCollection)
                {
                    MessageBox.Show("IsWebSiteExists:" + (string)mo.Properties["Name"].Value);
                    // "W3SVC/1", "W3SVC/2", etc.

                    if ((string)mo.Properties["Name"].Value == iisPath)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                // Any WMI failure, for example when the IIS provider is not installed, is reported
                // as the site not existing.
                return false;
            }
        }

        #endregion

        #region write web.config
        /// <summary>
        ///  write web.config
        /// </summary>
        /// <returns></returns>
        private bool WriteWebConfig()
        {
            //file is exists?
            FileInfo fileinfo = new FileInfo(this.Context.Parameters["targetdir"] + "/web.config");
            if (!fileinfo.Exists)
            {
                throw new System.Configuration.Install.InstallException("Missing config file :" + this.Context.Parameters["targetdir"] + "/web.config");
            }
            //write ...
            XmlDocument doc = new XmlDocument();
            // A null resolver keeps the loader from fetching external DTDs or entities.
            doc.XmlResolver = null;
            doc.Load(fileinfo.FullName);

            //write node-appSettings
            bool Result = false;
            // If the configuration or appSettings element is missing, an indexer returns null and
            // the loop throws.
            foreach (XmlNode node in doc["configuration"]["appSettings"])
            {
                // Comment nodes are skipped because their Name is "#comment". Every add entry
                // keyed CompanyName is updated, not just the first.
                if (node.Name == "add" && node.Attributes.GetNamedItem("key").Value == "CompanyName")
                {
                    node.Attributes.GetNamedItem("value").Value = this.Context.Parameters["CompanyName"];
                    Result = true;
                }
               
            }

            // If no CompanyName entry exists, the install fails and web.config is left unsaved.
            if (!Result)
            {
                throw new System.Configuration.Install.InstallException("Error when writing the config file: web.config");
            }
            // The file is saved only after at least one value has been replaced.
            doc.Save(fileinfo.FullName);
            return Result;
        }
        #endregion

        #region isDbExists
        public bool IsDbExists()
        {
            bool Result = false;
            // This is the same targetdir-relative path that the backup step copies.
            FileInfo fileinfo = new FileInfo(this.Context.Parameters["targetdir"] + @"DB\Meeting.mdb");
            if (fileinfo.Exists)
            {
                Result = true;
            }
            return Result;
        }
        #endregion

        #region path exists
        public bool IsPathExists()
        {
            bool Result = false;
            // This is the folder that the backup step creates when it is missing.
            string backPath = this.Context.Parameters["targetdir"] + "Backup";
            if (Directory.Exists(backPath))
            {
                Result = true;
            }
            return Result;
        }
        #endregion
    }


}

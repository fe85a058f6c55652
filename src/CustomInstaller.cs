using System;
using System.Configuration.Install;
using System.Reflection;
using System.IO;

namespace CustomInstaller
{
    /// <summary>
    /// Makes installer tools run this class during setup.
    /// </summary>
    [System.ComponentModel.RunInstallerAttribute(true)]
    public class CustomInstaller : Installer
    {
        private System.ComponentModel.Container components = null;

        public CustomInstaller()
        {
            // This call is required by the Designer.
            InitializeComponent();

            this.AfterInstall += new InstallEventHandler(CustomInstaller_AfterInstall);
            this.AfterUninstall += new InstallEventHandler(CustomInstaller_AfterUninstall);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion

        /// <summary>
        /// Runs the WinCE Application Manager
        /// </summary>
        /// <param name="arg"></param>
        private void RunAppManager(string arg)
        {
            Microsoft.Win32.RegistryKey key;

            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\CEAppMgr.exe");

            // OpenSubKey opens the key read-only and returns null when it is absent, so a missing
            // tool shows the message below instead of throwing.
            string path = key == null ? null : key.GetValue("") as string;
            if(key != null) key.Close();

            if(path != null)
            {
                // Process.Start keeps the file name whole as it is; the argument is quoted so a path
                // with spaces stays one argument, and a null arg passes an empty string, starting the
                // tool with no file.
                System.Diagnostics.Process.Start(path, arg == null ? "" : String.Format("\"{0}\"",arg));
            }
            else
            {
                // Nothing is thrown here, so install and uninstall still complete when the tool is
                // missing.
                System.Windows.Forms.MessageBox.Show("Could not launch the WinCE Application Manager.");
            }
        }


        /// <summary>
        /// Event handler for the "Install Complete" event.
        /// This handler runs the CEAppMgr with the transfered ini file as an argument, which tells
        /// it to install the mobile application
        /// </summary>
        /// <param name="sender">The object that raised the event</param>
        /// <param name="e">The InstallEventHandler</param>
        private void CustomInstaller_AfterInstall(object sender, InstallEventArgs e)
        {
            // The ini file is found beside this assembly, not in the current directory.
            string arg = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                                               "MobileBlindsSetup.ini");

            RunAppManager(arg);
        }

        /// <summary>
        /// Event handler for the "AfterUninstall" event.
        /// This handler runs the CEAppMgr without any arguments, which puts it into install/uninstall mode.
        /// The user is able to choose a different program to install, or to uninstall programs from the device.
        /// </summary>
        /// <param name="sender">The object that raised the event</param>
        /// <param name="e">The InstallEventHandler parameters</param>
        private void CustomInstaller_AfterUninstall(object sender, InstallEventArgs e)
        {
            RunAppManager(null);
        }
    }
}

/*
 * Tests drive CustomInstaller through a subclass that raises its after-install and after-uninstall
 * events, then check which arguments reached CEAppMgr.exe. Each run registers the logging
 * CEAppMgr.exe built beside the test assembly under the App Paths key, clears its log, runs the
 * job and waits for the logged line of argument count and bracketed arguments.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace CustomInstaller.Tests
{
    /// <summary>
    /// Raises the install events the way the installer tool does.
    /// </summary>
    public class TestInstaller : CustomInstaller
    {
        public void Install() { OnAfterInstall(new Hashtable()); }
        public void Uninstall() { OnAfterUninstall(new Hashtable()); }
    }

    public class CustomInstallerTests
    {
        private const string AppPath = @"Software\Microsoft\Windows\CurrentVersion\App Paths\CEAppMgr.exe";
        private static readonly string dir = Path.GetDirectoryName(typeof(CustomInstallerTests).Assembly.Location);
        private static readonly string log = Path.Combine(dir, "CEAppMgr.log");

        static CustomInstallerTests()
        {
            // Keeps the machine's registry out of the tests.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
        }

        /// <summary>
        /// Registers the stand-in, runs the job and returns the line that the stand-in logged.
        /// </summary>
        private static string Run(Action<TestInstaller> job)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(AppPath))
            {
                key.SetValue("", Path.Combine(dir, "CEAppMgr.exe"));
            }
            // Removing the old log keeps a line left over from an earlier run from satisfying the
            // wait below.
            File.Delete(log);
            job(new TestInstaller());
            // The program runs as its own process, so this polls up to 200 times 100 ms, about 20
            // seconds; if no log appears, ReadAllText throws.
            for (int i = 0; i < 200 && !File.Exists(log); i++)
            {
                Thread.Sleep(100);
            }
            // TrimEnd drops the newline that the logger appends after each line.
            return File.ReadAllText(log).TrimEnd();
        }

        [Fact]
        public void InstallStartsAppManagerWithIniBesideAssembly()
        {
            string ini = Path.Combine(Path.GetDirectoryName(typeof(CustomInstaller).Assembly.Location), "MobileBlindsSetup.ini");

            Assert.Equal("1 [" + ini + "]", Run(i => i.Install()));
            Assert.True(File.Exists(ini));
        }

        [Fact]
        public void UninstallStartsAppManagerWithNoFile()
        {
            // A line of just "0" means the program was started with no arguments.
            Assert.Equal("0", Run(i => i.Uninstall()));
        }

        [Fact]
        public void InstallShowsMessageWhenAppManagerIsNotRegistered()
        {
            // Passing false means no exception if the key is already absent.
            Registry.LocalMachine.DeleteSubKeyTree(AppPath, false);
            bool shown = false;
            // A Forms timer ticks only while a message loop runs, such as a modal window shown
            // during Install; closing the first open form lets Install return.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 500;
            timer.Tick += delegate
            {
                if (Application.OpenForms.Count > 0)
                {
                    shown = true;
                    Application.OpenForms[0].Close();
                }
            };
            timer.Start();

            new TestInstaller().Install();

            timer.Stop();
            Assert.True(shown);
        }
    }
}

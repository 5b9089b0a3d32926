using System;
using System.Configuration.Install;
using System.Linq;
using System.Windows;

namespace ServiceInstaller
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Runs once at startup and always ends the application, so no window is ever shown.
        /// Expects the action first and the service path second; fewer than two arguments or an
        /// unknown action does nothing. A failed install or uninstall ends with exit code 1.
        /// </summary>
        private void App_Startup(object sender, StartupEventArgs e)
        {
            var args = e.Args;
            int exitCode = 0;
            if (args.Length > 1)
            {
                string action = args[0];
                string fileName = args[1];
                try
                {
                    // Matching is case-insensitive in any culture, so "Install" and "INSTALL" both work.
                    switch (action.ToLowerInvariant())
                    {
                        case "install":
                            InstallWindowsService(fileName);
                            break;
                        case "uninstall":
                            UninstallWindowsService(fileName);
                            break;
                    }
                }
                catch (Exception)
                {
                    // A failed job still shuts down, and its exit code tells the caller it failed.
                    exitCode = 1;
                }
            }
            Current.Shutdown(exitCode);
        }

        /// <summary>
        /// Install the given service.
        /// Note: This must be done from a source using an admin token (ex. Elevated command prompt).
        /// </summary>
        /// <param name="serviceFileName">Full path to the service (executable) file.</param>
        static void InstallWindowsService(string serviceFileName)
        {
            AssemblyInstaller installer = new AssemblyInstaller(serviceFileName, null);
            // Gives the installer a fresh context instead of reusing a saved one.
            installer.UseNewContext = true;
            try
            {
                installer.Install(null);
            }
            catch
            {
                // Undoes what the failed install had done before passing the failure on.
                installer.Rollback(null);
                throw;
            }
            // Install alone leaves the change uncommitted; Commit completes it.
            installer.Commit(null);
        }

        static void UninstallWindowsService(string serviceFileName)
        {
            AssemblyInstaller installer = new AssemblyInstaller(serviceFileName, null);
            installer.UseNewContext = true;
            installer.Uninstall(null);
        }
    }
}

/*
 * Entry point that picks a run mode from the arguments after making sure only one instance runs.
 * With no arguments it opens settings: the configuration app on Windows Vista or later, otherwise
 * registration of a per-user URL protocol whose shell command passes the request back to this
 * executable. The single switches /rdp, /filewatcher and /queue start long-running modes, and any
 * other arguments go to NormalWorker. Each mode builds its own Ninject kernel from a different set
 * of modules, and the static logger comes from that kernel, so a kernel setup must run before
 * anything logs.
 */
using telverio.helper.Infrastructure;
using telverio.helper.Queue;
using telverio.helper.Resources;
using telverio.helper.UI.Config;
using telverio.helper.UI.Persitent;
using telverio.helper.UI.Persitent.RdpCommands;
using IWshRuntimeLibrary;
using Microsoft.Win32;
using Ninject;
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FileWatcherMode = telverio.helper.UI.Persitent.FileWatcherMode;
using Soneta.ClientOperation.Signing;

namespace telverio.helper {
    public class Program {
        /// <summary>
        /// Created already owned, so the first process holds the mutex for its whole lifetime.
        /// </summary>
        private static readonly Mutex UniqueMutex = new Mutex(true, "{825F0660-1D0C-477E-BC9B-8996F23F2009}");

        private static IKernel _kernel;
        private static ILogger _logger;
        private const string RDPShortcutFilename = @"\telverio.helper - RDP.lnk";
        private const string QueueShortcutFilename = @"\telverio.helper - serwer kolejek.lnk";
        

        [STAThread]
        static void Main(string[] args) {
            CheckAnotherInstance();
            if (args.Length == 0) {
                RunInSettingsMode();
                return;
            }
            RunInWorkingMode(args);
        }

        private static void CheckAnotherInstance() {
            // A second process waits up to three seconds for the mutex. If the first instance
            // still holds it, the wait times out and the second process exits with code 1152.
            if (!UniqueMutex.WaitOne(3000, true)) {
                MessageBox.Show(Strings.Str_AnotherInstanceIsRunning);
                Environment.Exit(1152);
            }
        }

        private static void RunInWorkingMode(string[] args) 
        {
            SetupCertificatesValidation();
            // Only an exact single switch selects a persistent mode. A URL handed over by the
            // shell, or any other arguments, falls through to NormalWorker.
            if (args.Length == 1 && "/rdp".Equals(args[0]))
            {                
                SetupNInjectForPersistentMode();
                _kernel.Get<RdpMode>().Run();
                return;
            }

            if (args.Length == 1 && "/filewatcher".Equals(args[0]))
            {
                SetupNInjectForPersistentMode();
                _kernel.Get<FileWatcherMode>().Run();
                return;
            }

            if (args.Length == 1 && "/queue".Equals(args[0]))
            {
                SetupNInjectForPersistentMode();
                _kernel.Get<QueueMode>().Run();
                return;
            }
            SetupNInjectForNormalMode();
            var worker = _kernel.Get<NormalWorker>();
            worker.DoAction(args);
        }

       
        private static void SetupCertificatesValidation()
        {
            // This process-wide callback accepts a server certificate only when there are no SSL
            // policy errors.
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
        }

        private static void SetupNInjectForNormalMode()
        {
            // The normal mode binds HelperCommand names through CommandModule.
            _kernel = new StandardKernel(new StandardModule(),new CommandModule());
            _logger = _kernel.Get<ILogger>();
        }

        private static void SetupNInjectForPersistentMode()
        {
            // The three persistent modes share RdpCommandModule.
            _kernel = new StandardKernel(new StandardModule(), new RdpCommandModule());
            _logger = _kernel.Get<ILogger>();
        }

        private static void SetupNInjectForConfigurationMode()
        {
            _kernel = new StandardKernel(new StandardModule());
            _logger = _kernel.Get<ILogger>();
        }

        private static void RunInSettingsMode()
        {
            SetupNInjectForConfigurationMode();
            DoSettings();            
        }

        private static void DoSettings()
        {            
            // Windows Vista and later get the configuration app. Older systems only get the
            // registry entries and a notice.
            if (IsWinVistaOrHigher())
            {
                var app = _kernel.Get<ConfigApp>();
                app.Run();
                return;
            }

            SavePathInRegistry();
            MessageBox.Show(Strings.Str_AddedToRegistryInfo);
        }

        internal static void SaveShortcuts(string assemblyLocation)
        {
            // Both shortcuts point at the same executable and differ only in their argument
            // switch.
            SaveShortcutsOnDesktop(RDPShortcutFilename, assemblyLocation, "telverio.helper uruchamiany w trybie stałego połączenia", "/rdp");
            SaveShortcutsOnDesktop(QueueShortcutFilename, assemblyLocation, "telverio.helper uruchamiany w trybie komunikacji poprzez serwer kolejek", "/queue");
        }

        private static string AssemblyLocation => Assembly.GetExecutingAssembly().Location;
       
        private static string IconSourcePath => Path.Combine(Path.GetDirectoryName(AssemblyLocation), "cashbox.ico");

        public static void SaveShortcutsOnDesktop(string filename, string target, string description, string arguments)
        {
            var shell = new WshShell();
            // SpecialFolders.Item takes its key by reference as an object, hence the dynamic
            // local.
            dynamic dynKey = "Desktop";
            // The filename constants start with a backslash, so plain concatenation forms the path
            // inside the desktop folder.
            var shortCutLinkFilePath = (string)shell.SpecialFolders.Item(ref dynKey) + filename;
            var windowsApplicationShortcut = (IWshShortcut)shell.CreateShortcut(shortCutLinkFilePath);
            windowsApplicationShortcut.Description = description;
            windowsApplicationShortcut.TargetPath = target;
            windowsApplicationShortcut.Arguments = arguments;
            // ",0" selects the first icon embedded in the target executable.
            windowsApplicationShortcut.IconLocation = target + ",0";
            windowsApplicationShortcut.Save();
        }

        private static bool IsWinVistaOrHigher()
        {
            var os = Environment.OSVersion;
            // Windows NT with a major version of 6 or more means Vista or later.
            return (os.Platform == PlatformID.Win32NT) && !(os.Version.Major < 6);
        }

        private static void SavePathInRegistry()
        {
            try
            {
                InitUrlProtocol();
                InitShellCommand();
                AddRemoveApplicationIcon();
                _logger.Info("After registry set");
            }
            catch (Exception e)
            {
                _logger.FatalException("Could not set registry key!", e);
            }
        }

        private static void InitShellCommand()
        {
            var cmdKey = Registry.CurrentUser.CreateSubKey(@"Software\Classes\telverio\shell\open\command", RegistryKeyPermissionCheck.ReadWriteSubTree);
            // The quoted "%1" receives the full URL that Windows passes when the protocol is
            // opened, and that URL arrives as args[0] in NormalWorker.
            cmdKey.SetValue("", @"""" + AssemblyLocation + @""" ""%1"" ""%2""");
            cmdKey.Close();
        }

        private static void InitUrlProtocol()
        {
            var key1 = Registry.CurrentUser.CreateSubKey(@"Software\Classes\telverio", RegistryKeyPermissionCheck.ReadWriteSubTree);
            key1.SetValue("", "URL:telverio Protocol");
            // An empty "URL Protocol" value is what marks this class key as a URL protocol
            // handler.
            key1.SetValue("URL Protocol", "");
            key1.Close();
        }

        private static void AddRemoveApplicationIcon()
        {
            var atr = (AssemblyProductAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyProductAttribute));

            var iconSourcePath = IconSourcePath;

            // The icon file must sit next to the executable. If it is missing, or the Uninstall
            // key is absent, nothing is changed.
            if (!System.IO.File.Exists(iconSourcePath))
                return;

            var rk = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall");

            if (rk == null)
                return;

            foreach (var skName in rk.GetSubKeyNames())
            {
                var sk = rk.OpenSubKey(skName, true);
                if (sk == null)
                    continue;

                var val = sk.GetValue("DisplayName");
                if (val == null)
                    continue;

                // Only an uninstall entry whose DisplayName equals the assembly's product name
                // gets the icon, and the loop stops at the first such entry.
                if (val.ToString() != atr.Product)
                    continue;

                sk.SetValue("DisplayIcon", iconSourcePath);
                return;
            }
        }
    }
}

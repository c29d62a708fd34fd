/*
 * Base for the tray-resident WPF modes. The constructor sets explicit shutdown and a tray icon
 * whose menu shows the log file or shuts down, and the icon is disposed on exit. Subclasses supply
 * the listener and error reporting. MakeResponse turns an Option result into the reply line.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using Ninject;
using Optional;
using Application = System.Windows.Application;

namespace telverio.helper.UI.Persitent
{
    public abstract class PersistentAppBase : Application, IDisposable
    {
        private readonly LogWindow _logWindow;

        protected PersistentAppBase(IKernel kernel, ILogger logger)
        {
            Kernel = kernel;
            Logger = logger;
            // Without an open window the app would otherwise end; it now runs until Shutdown, as
            // the Zamknij item calls.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
            _logWindow = new LogWindow();
            NotifyIcon = new NotifyIcon
            {
                Icon = SystemIcons.Application,
                Text = "telverio.helper",
                Visible = true,
                ContextMenu = new ContextMenu(new[]
                {
                    new MenuItem("Pokaż logi", (s, e) => ShowLogs()),
                    new MenuItem("Zamknij", (s, e) => Shutdown())
                })
            };
            Exit += (s, e) => NotifyIcon.Dispose();
        }

        protected IKernel Kernel { get; }

        protected ILogger Logger { get; }

        protected NotifyIcon NotifyIcon { get; }

        protected abstract void RunListener();

        protected abstract void Error(Exception e);

        public abstract void Dispose();

        protected string MakeResponse(string command, Option<string, Exception> response)
        {
            // Command SIGN with Some("abc") gives "SIGN:0|ok:abc"; a None exception e gives
            // "SIGN:1|error:" plus e.Message, after logging it and calling Error.
            return response.Match(
                value => $"{command}:0|ok:{value}",
                e =>
                {
                    Logger.FatalException($"{command} failed: {e.Message}", e);
                    Error(e);
                    return $"{command}:1|error:{e.Message}";
                });
        }

        private void ShowLogs()
        {
            // helper.Logger names the class, since the Logger property hides that name here; a log
            // file not yet written shows as empty.
            var logFile = helper.Logger.LogFile;
            _logWindow.SetLogs(File.Exists(logFile) ? File.ReadAllText(logFile) : string.Empty);
            _logWindow.Show();
        }
    }
}

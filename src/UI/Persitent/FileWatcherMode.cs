/*
 * Long-running mode that signs the contents of zip archives dropped into a configured input
 * folder. A FileSystemWatcher raises an event for each new *.zip file directly in that folder. The
 * handler chooses a certificate thumbprint, extracts every entry into memory and signs it as
 * XAdES. It then writes the signatures into one archive in the output folder. Unhandled exceptions
 * are logged, and those from the app domain also end the application.
 */
using telverio.helper.FileWatcher;
using telverio.helper.Infrastructure;
using Ionic.Zip;
using Ninject;
using System;
using System.IO;
using System.Windows.Forms;
using Soneta.ClientOperation.Signing;
using NuGet;

namespace telverio.helper.UI.Persitent
{
    public sealed class FileWatcherMode : PersistentAppBase
    {
        private readonly FileSystemWatcher _fileWatcher;
        private readonly string _thumbprint;
        private readonly ILogger _logger;
        private readonly IFileWatcherSettings _fileWatcherSettings;
        private readonly SignManager _signManager;

        public FileWatcherMode(IKernel kernel, ILogger logger, IFileWatcherSettings fileWatcherSettings)
            : base(kernel, logger)
        {
            var options = new ChoosCertificateParams();
            var cManager = new CertificateManager(options);
            // A certificate is chosen here at startup, and the Created handler chooses one again
            // for every file.
            _thumbprint = cManager.ChooseThumbprint();
            _signManager = new SignManager(cManager);

            _logger = logger;
            _fileWatcherSettings = fileWatcherSettings;
            // Only *.zip files in the input folder itself are watched; subfolders are not.
            _fileWatcher = new FileSystemWatcher
            {
                Path = _fileWatcherSettings.InputDirectory,
                Filter = "*.zip",
                IncludeSubdirectories = false
            };
            _fileWatcher.Created += _fileWatcher_Created;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            DispatcherUnhandledException += OnDispatcherUnhandledException;
            RunListener();
        }

        private void OnDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs dispatcherUnhandledExceptionEventArgs)
        {
            // Marking the exception handled keeps the dispatcher running instead of ending the
            // process.
            dispatcherUnhandledExceptionEventArgs.Handled = true;
            Logger.FatalException($"Error during certificate choosing: {dispatcherUnhandledExceptionEventArgs.Exception.Message}", dispatcherUnhandledExceptionEventArgs.Exception);
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Logger.Info($"Error during certificate choosing - unhandled exception: {e.ExceptionObject}");
            MessageBox.Show("Program nieoczekiwanie zakończył działanie. Proszę ponownie uruchomić program telverio.helper.");
            // The app-domain handler cannot stop termination, so it tells the user and closes the
            // application.
            System.Windows.Forms.Application.Exit();
        }

        void _fileWatcher_Created(object sender, FileSystemEventArgs e)
        {
            CertificateManager cManager;
            string thumbprint;
            try
            {
                // Every failure before signing is logged and skips the whole file.
                var options = new ChoosCertificateParams();
                cManager = new CertificateManager(options);            
                thumbprint = cManager.ChooseThumbprint();
            }
            catch (Exception exc)
            {
                Logger.FatalException($"Error during certificate choosing: {exc.Message}", exc);                
                return;
            }
            

            // An empty or whitespace thumbprint means no certificate was chosen.
            if (string.IsNullOrWhiteSpace(thumbprint))
            {
                Logger.Info("Thumbprint was empty!");
                return;
            }
            SignManager signManager;
            try
            {
                signManager = new SignManager(cManager);  
            }
            catch (Exception exc)
            {
                Logger.FatalException($"Failed to initialize SignManager: {exc.Message}", exc);
                return;
            }
            
            ZipFile zip;
            try
            {
                // If the archive cannot be read, for example because the file is still open, the
                // event is dropped, and a later event only comes for a new file.
                zip = ZipFile.Read(e.FullPath);
            }
            catch (Exception exc)
            {
                Logger.FatalException($"Error during reading {e.FullPath}: {exc.Message}", exc);
                return;
            }
            using (zip)
            {
                if (e.FullPath == null)
                {
                    return;
                }
                
                // Every processed archive writes to the same "Podpisane_pliki.zip" file name.
                using (var output = new ZipFile(Path.Combine(_fileWatcherSettings.OutputDirectory, "Podpisane_pliki.zip")))
                {
                    foreach (var entry in zip)
                    {
                        using (var ms = new MemoryStream())
                        {
                            entry.Extract(ms);
                            try
                            {
                                var xades = signManager.SignXades256(ms.ReadAllBytes(), thumbprint);
                                // UpdateEntry adds or replaces an entry, so a later entry with the
                                // same name overwrites the earlier signature. "a.xml" is stored as
                                // "a.xml.xades".
                                output.UpdateEntry(entry.FileName + ".xades", xades);
                            }
                            catch (Exception ex)
                            {
                                // A failed entry is shown and logged, and the loop continues with
                                // the remaining entries.
                                MessageBox.Show("EX: " +ex.Message);
                                _logger.FatalException("Error during signing: " + ex.Message, ex);
                            }
                        }
                    }
                    // The output archive is saved once, after all entries are processed.
                    output.Save();
                }
            }
        }

        protected override void RunListener()
        {            
            // Called from the constructor, so events start as soon as the mode is built.
            _fileWatcher.EnableRaisingEvents = true;
        }

        protected override void Error(Exception e)
        {
        }

        public override void Dispose()
        {
            // Events are turned off before disposal so no handler starts during teardown.
            _fileWatcher.EnableRaisingEvents = false;
            _fileWatcher.Dispose();
        }
    }
}

/*
 * Supplies the queue and file-watcher settings from the appSettings section of the application
 * configuration, read again on each property access with the property's own name as the key. A key
 * that is absent gives null, as ConfigurationManager.AppSettings does.
 */
using System.Configuration;
using telverio.helper.FileWatcher;
using telverio.helper.Queue;

namespace telverio.helper
{
    public class AppSettings : IQueueSettings, IFileWatcherSettings
    {
        public string QueueServerName => ConfigurationManager.AppSettings[nameof(QueueServerName)];
        public string QueueServerPort => ConfigurationManager.AppSettings[nameof(QueueServerPort)];
        public string QueueUserName => ConfigurationManager.AppSettings[nameof(QueueUserName)];
        public string QueueUserPassword => ConfigurationManager.AppSettings[nameof(QueueUserPassword)];
        public string QueueName => ConfigurationManager.AppSettings[nameof(QueueName)];
        public string InputDirectory => ConfigurationManager.AppSettings[nameof(InputDirectory)];
        public string OutputDirectory => ConfigurationManager.AppSettings[nameof(OutputDirectory)];
    }
}

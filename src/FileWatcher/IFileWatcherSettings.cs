/*
 * Exposes read-only input and output directory paths as settings.
 */
namespace telverio.helper.FileWatcher {
    public interface IFileWatcherSettings {
        string InputDirectory { get; }
        string OutputDirectory { get; }
    }
}

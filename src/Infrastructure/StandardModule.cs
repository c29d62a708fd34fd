/*
 * Binds the shared services: one Logger for the whole kernel, a new ServerRequester on each
 * request, and AppSettings for both settings interfaces.
 */
using Ninject.Modules;
using telverio.helper.FileWatcher;
using telverio.helper.Queue;

namespace telverio.helper.Infrastructure
{
    public class StandardModule : NinjectModule
    {
        public override void Load()
        {
            Bind<ILogger>().To<Logger>().InSingletonScope();
            Bind<IServerRequester>().To<ServerRequester>();
            Bind<IQueueSettings, IFileWatcherSettings>().To<AppSettings>();
        }
    }
}

/*
 * Registers SignRdpCommand under the name SIGN for QueueResponse lookups.
 */
using Ninject.Modules;

namespace telverio.helper.UI.Persitent.RdpCommands
{
    public class RdpCommandModule : NinjectModule
    {
        public override void Load()
        {
            Bind<RdpCommand>().To<SignRdpCommand>().Named("SIGN");
        }
    }
}

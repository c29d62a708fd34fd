/*
 * Registers the commands under names, so a named Ninject lookup of RESULT or SIGN resolves to its
 * HelperCommand subclass.
 */
using Ninject.Modules;

namespace telverio.helper.Infrastructure
{
    public class CommandModule : NinjectModule
    {
        public override void Load()
        {
            Bind<HelperCommand>().To<ResultCommand>().Named("RESULT");
            Bind<HelperCommand>().To<SignCommand>().Named("SIGN");
        }
    }
}

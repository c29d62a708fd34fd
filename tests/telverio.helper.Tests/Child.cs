using Ninject;
using telverio.helper.Infrastructure;

namespace telverio.helper.Tests
{
    internal static class Child
    {
        /// <summary>
        /// Runs a telverio:// URL through NormalWorker with the kernel of Program.SetupNInjectForNormalMode;
        /// Program.RunInWorkingMode itself names the WPF modes, which Mono cannot load.
        /// </summary>
        private static void Main(string[] args)
        {
            new StandardKernel(new StandardModule(), new CommandModule()).Get<NormalWorker>().DoAction(args);
        }
    }
}

/*
 * Base of the commands bound by name in CommandModule; DoAction gets the server address, a handle
 * and the command's arguments.
 */
namespace telverio.helper.Infrastructure
{
    public abstract class HelperCommand
    {
        public abstract string DoAction(string address, string handle, string[] args);
    }
}

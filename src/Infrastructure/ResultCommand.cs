using System.Linq;

namespace telverio.helper.Infrastructure
{
    /// <summary>
    /// Args: identifier, status and the info, which may itself hold ':'.
    /// </summary>
    public class ResultCommand : HelperCommand
    {
        private readonly IServerRequester _requester;

        public ResultCommand(IServerRequester requester)
        {
            _requester = requester;
        }

        public override string DoAction(string address, string handle, string[] args)
        {
            _requester.SendDataRequest(args[0], address, handle, args[1], string.Join(":", args.Skip(2)));
            return null;
        }
    }
}

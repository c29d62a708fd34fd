using System;
using Optional;

namespace telverio.helper.UI.Persitent.RdpCommands
{
    /// <summary>
    /// Args: the document in base64; gives it back signed, in base64.
    /// </summary>
    public class SignRdpCommand : RdpCommand
    {
        public override Option<string, Exception> DoAction(string args)
        {
            try
            {
                return Option.Some<string, Exception>(DocumentSigner.Sign(args));
            }
            catch (Exception e)
            {
                return Option.None<string, Exception>(e);
            }
        }
    }
}

using System;

namespace telverio.helper.Infrastructure
{
    /// <summary>
    /// Gets the document in base64 from the server and hands it, signed, to RESULT.
    /// </summary>
    public class SignCommand : HelperCommand
    {
        private readonly IServerRequester _requester;

        public SignCommand(IServerRequester requester)
        {
            _requester = requester;
        }

        public override string DoAction(string address, string handle, string[] args)
        {
            var document = _requester.SendInfoRequest("SIGN", address, handle, "0|ok", string.Join("|", args));
            try
            {
                return "RESULT:SIGN:0|ok:" + DocumentSigner.Sign(document);
            }
            catch (Exception e)
            {
                return "RESULT:SIGN:1|error:" + e.Message;
            }
        }
    }
}

using System;
using System.Text;
using Ninject;
using Optional;
using telverio.helper.UI.Persitent.RdpCommands;

namespace telverio.helper.UI.Persitent
{
    internal class QueueResponse
    {
        private readonly IKernel _kernel;
        private readonly string _command;
        private readonly string _args;

        public QueueResponse(byte[] body, IKernel kernel)
        {
            _kernel = kernel;
            var request = Encoding.UTF8.GetString(body);
            var splittedRequest = request.Split(':');
            _command = splittedRequest[0];
            _args = splittedRequest[1];
        }

        public string Command => _command;
        public Option<string, Exception> GetResponse() {
            return _kernel.Get<RdpCommand>(Command).DoAction(_args);            
        }        
    }
}

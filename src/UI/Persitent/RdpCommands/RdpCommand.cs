/*
 * Base of the RDP-mode commands: DoAction returns the result or the exception as an Option instead
 * of throwing.
 */
using System;
using Optional;

namespace telverio.helper.UI.Persitent.RdpCommands
{
    public abstract class RdpCommand
    {
        public abstract Option<string, Exception> DoAction(string args);
    }
}

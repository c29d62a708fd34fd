/*
 * Read-only queue connection settings: server, port, user credentials and queue name.
 */
namespace telverio.helper.Queue {
    public interface IQueueSettings {
        string QueueServerName {
            get;
        }
        /// <summary>
        /// The port is exposed as a string rather than a number.
        /// </summary>
        string QueueServerPort {
            get;
        }
        string QueueUserName {
            get;
        }
        string QueueUserPassword {
            get;
        }
        string QueueName {
            get;
        }
    }
}

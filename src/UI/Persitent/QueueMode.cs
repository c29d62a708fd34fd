/*
 * Long-running mode that serves request/reply messages from a RabbitMQ queue. The constructor
 * builds the connection factory and starts the listener on a background task. The listener polls
 * one message at a time, resolves a QueueResponse for it and publishes the reply to the sender's
 * reply-to queue with the same correlation id. It then acknowledges the message. The application
 * Exit event cancels the token and closes the consumer queue and the connection.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using telverio.helper.Queue;
using Ninject;
using Ninject.Parameters;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;
using System.Windows;

namespace telverio.helper.UI.Persitent
{
    public sealed class QueueMode:PersistentAppBase
    {
        private readonly ConnectionFactory _factory;
        private readonly string _queueName;
        private IConnection _connection;
        private readonly CancellationTokenSource _cancellationToken;

        private QueueingBasicConsumer _consumer;

        public QueueMode(IQueueSettings queueSettings, IKernel kernel,  ILogger logger) : base(kernel,logger)
        {
            _factory = new ConnectionFactory {
                Uri = new Uri(GetUri(queueSettings))
            };

            _queueName = queueSettings.QueueName;
            _cancellationToken = new CancellationTokenSource();
            // The listener blocks for the life of the connection, so it runs on its own task.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    RunListener();
                }
                catch (Exception e) when (!_cancellationToken.IsCancellationRequested)
                {
                
                    // Connection or listener failures end the process with exit code 3.
                    Logger.FatalException($"Could not connect to queue: {queueSettings.QueueServerName} --- ex: {e.Message}", e);
                    NotifyIcon.ShowBalloonTip(500, "Błąd", e.Message, System.Windows.Forms.ToolTipIcon.Error);
                    Environment.Exit(3);                
                }
            }, _cancellationToken.Token);
            // The token is cancelled before disposal, so exceptions raised while closing the
            // connection fail the exception filter and do not trigger the exit-code-3 path.
            Exit += (s, e) => {
                if (_cancellationToken != null)
                {
                    _cancellationToken.Cancel();
                }
                Dispose();
            };
        }

        private static string GetUri(IQueueSettings settings)
        {
            if (settings.QueueServerName.StartsWith("amqp://"))
            {
                return settings.QueueServerName;
            }
            var uriBuilder = new UriBuilder
            {
                Host = settings.QueueServerName,
                Password = settings.QueueUserPassword,
                Port = Convert.ToInt32(settings.QueueServerPort),
                Scheme = "amqp",
                UserName = settings.QueueUserName
            };
            return uriBuilder.ToString();
        }

        protected override void RunListener()
        {
            _connection = _factory.CreateConnection();
            using (var channel = _connection.CreateModel())
            {
                SetupConsumer(channel);
                NotifyIcon.ShowBalloonTip(500, string.Empty, $"Podłączony do serwera kolejek: {_connection.Endpoint}", System.Windows.Forms.ToolTipIcon.Info);
                Logger.Info("Connected to queue: " + channel);
                // The loop ends when the consumer stops running.
                while (_consumer.IsRunning)
                {
                    BasicDeliverEventArgs rawRequest;
                    // An empty queue makes Dequeue sleep, so the loop polls about every half
                    // second.
                    if (!Dequeue(out rawRequest))
                        continue;

                    var requestProps = rawRequest.BasicProperties;
                    var responseProps = channel.CreateBasicProperties();
                    // The correlation id is copied so the sender can match this reply to its
                    // request.
                    responseProps.CorrelationId = requestProps.CorrelationId;
                    var request = Kernel.Get<QueueResponse>(new ConstructorArgument("body", rawRequest.Body));

                    if (request != null)
                    {
                        var responseMessage = MakeResponse(request.Command, request.GetResponse());                        
                        Logger.Info($"Queue {request.Command} request: {responseMessage}");
                        var message = Encoding.UTF8.GetBytes(responseMessage);
                        // The empty exchange is the default exchange, so the reply is routed
                        // straight to the queue named in ReplyTo.
                        channel.BasicPublish("", requestProps.ReplyTo, responseProps, message);                            
                    }
                    // Every delivered message is acknowledged after processing, even when no reply
                    // was sent.
                    channel.BasicAck(rawRequest.DeliveryTag, false);
                }
            }
        }
        
        private void SetupConsumer(IModel channel)
        {
            // The queue is declared non-durable, non-exclusive and without auto-delete.
            channel.QueueDeclare(_queueName, false, false, false, null);
            // A prefetch of 1 means the broker holds back further messages until the current one
            // is acknowledged.
            channel.BasicQos(0, 1, false);
            _consumer = new QueueingBasicConsumer(channel);
            // Automatic acknowledgement is off, which is why the loop acknowledges each message
            // itself.
            channel.BasicConsume(_queueName, false, _consumer);
        }
        
        private bool Dequeue(out BasicDeliverEventArgs ea)
        {
            ea = _consumer.Queue.DequeueNoWait(null);
            if (ea != null)
                return true;

            Thread.Sleep(500);
            return false;
        }

        protected override void Error(Exception e)
        {
        }

        public override void Dispose()
        {
            if (_consumer != null)
            {
                _consumer.Queue.Close();
            }
            if (_connection != null)
            {
                _connection.Close();
            }
        }
    }
}

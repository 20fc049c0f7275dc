using RabbitMQ.Client;
using RabbitMQ.Client.Events;
using System;
using System.Text;
using System.Threading;

#if TALDAZO
namespace TaldaZo.Util
#else
namespace EasyAgentServ.Util
#endif
{
    /// <summary>
    /// RabbitMQ 队列监听：每条消息以 "队列名|消息体" 交给 MessageHandler，断线后按间隔重连
    /// </summary>
    public class LorroviaRabbitMqClient
    {
        public event Action<string> MessageHandler;

        private readonly string clientName;
        private readonly string url;
        private readonly string queueName;
        private readonly int reconnectSeconds;
        private readonly bool durable;
        private readonly bool exclusive;
        private readonly bool autoDelete;
        private readonly ManualResetEventSlim closed = new ManualResetEventSlim(false);
        private IConnection connection;

        public LorroviaRabbitMqClient(string clientName, string url, string queueName, int reconnectSeconds, bool durable, bool exclusive, bool autoDelete)
        {
            this.clientName = clientName;
            this.url = url;
            this.queueName = queueName;
            this.reconnectSeconds = reconnectSeconds;
            this.durable = durable;
            this.exclusive = exclusive;
            this.autoDelete = autoDelete;
        }

        public void StartService()
        {
            do
            {
                try
                {
                    var factory = new ConnectionFactory { Uri = new Uri(url), AutomaticRecoveryEnabled = false };
                    using (var conn = factory.CreateConnection(clientName))
                    using (var channel = conn.CreateModel())
                    {
                        connection = conn;
                        channel.QueueDeclare(queueName, durable, exclusive, autoDelete, null);
                        var consumer = new EventingBasicConsumer(channel);
                        consumer.Received += (s, ea) =>
                        {
                            MessageHandler?.Invoke(queueName + "|" + Encoding.UTF8.GetString(ea.Body.ToArray()));
                        };
                        channel.BasicConsume(queueName, true, consumer);
                        LogUtil.WriteLog("MQ已连接：队列=" + queueName);
                        while (conn.IsOpen && !closed.Wait(500)) { }
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.WriteLog("MQ连接异常：" + ex.Message);
                }
                connection = null;
            }
            while (!closed.Wait(TimeSpan.FromSeconds(reconnectSeconds)));
        }

        public void CloseService(bool wait)
        {
            closed.Set();
            try { connection?.Close(TimeSpan.FromSeconds(wait ? 5 : 0)); } catch (Exception) { }
        }
    }
}

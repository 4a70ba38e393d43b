// Stand-in for the maker's messaging library: the message broker interface and its event data.
using System;

namespace Braroro.Elvovia.TC.Libs.Messaging
{
    public interface IMessageBroker : IDisposable
    {
        string Name { get; set; }

        // Raised once for each message taken from a subscribed queue.
        event EventHandler<MessageEventArgs> MessageReceived;

        void Connect();

        void Subscribe(string queue);

        // False when the broker did not take the message.
        bool Send(string queue, object message);
    }

    public class MessageEventArgs : EventArgs
    {
        // The raw JSON text of the message.
        public string Message { get; set; }
    }
}

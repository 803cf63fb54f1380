/*
 * Pairs one typed event with its IEventSource. RaiseEvent calls each subscribed handler
 * synchronously and passes the publisher itself, not Sender, as sender, so handlers reach Sender
 * through it.
 */
using System;

namespace PelreLin.FenlaRex.Core.Interface
{
    public class EventPublisherBase
    {
        public EventPublisherBase(IEventSource sender)
        {
            Sender = sender;
        }

        public IEventSource Sender { get; private set; }
    }

    public class EventPublisher<TEventArgs> : EventPublisherBase where TEventArgs : EventArgs
    {
        public event EventHandler<TEventArgs> Event = delegate { };

        public EventPublisher(IEventSource sender)
            : base(sender)
        {

        }

        public void RaiseEvent(TEventArgs e)
        {
            this.Event?.Invoke(this, e);
        }
    }
}

// Stand-in for the Easy.MessageHub package (not served by any registry): an in-process hub that
// delivers each published message synchronously to the subscribers of its type.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Easy.MessageHub
{
    public interface IMessageHub
    {
        Guid Subscribe<T>(Action<T> action);

        void Unsubscribe(Guid token);

        void Publish<T>(T message);
    }

    public sealed class MessageHub : IMessageHub
    {
        private readonly object _lock = new object();
        private readonly List<(Guid Token, Type Type, Action<object> Action)> _subscriptions = new List<(Guid, Type, Action<object>)>();

        public Guid Subscribe<T>(Action<T> action)
        {
            var token = Guid.NewGuid();
            lock (_lock)
            {
                _subscriptions.Add((token, typeof(T), message => action((T)message)));
            }

            return token;
        }

        public void Unsubscribe(Guid token)
        {
            lock (_lock)
            {
                _subscriptions.RemoveAll(s => s.Token == token);
            }
        }

        /// <summary>
        /// Runs on the calling thread; a subscriber of T gets every message that is a T.
        /// </summary>
        public void Publish<T>(T message)
        {
            List<Action<object>> actions;
            lock (_lock)
            {
                actions = _subscriptions.Where(s => s.Type.IsInstanceOfType(message)).Select(s => s.Action).ToList();
            }

            foreach (var action in actions)
            {
                action(message);
            }
        }
    }
}

// Stand-in for the Easy.MessageHub package, which the package registry here does not serve: a small
// thread-safe publish/subscribe hub with the members this project calls. Publish hands the message to
// the global handler and then to every subscriber of its type, on the publishing thread.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Easy.MessageHub
{
    public interface IMessageHub
    {
        /// <summary>
        /// Subscribes to messages of type <typeparamref name="T"/>; returns the subscription's token.
        /// </summary>
        Guid Subscribe<T>(Action<T> action);

        void Publish<T>(T message);
    }

    public sealed class MessageHub : IMessageHub
    {
        private readonly object _lock = new object();
        private readonly List<(Guid Token, Type Type, Action<object> Handler)> _subscriptions = new List<(Guid, Type, Action<object>)>();
        private Action<Type, object> _globalHandler;

        public void RegisterGlobalHandler(Action<Type, object> onMessage)
        {
            lock (_lock)
                _globalHandler = onMessage;
        }

        public Guid Subscribe<T>(Action<T> action)
        {
            var token = Guid.NewGuid();
            lock (_lock)
                _subscriptions.Add((token, typeof(T), message => action((T)message)));
            return token;
        }

        public void Publish<T>(T message)
        {
            Action<Type, object> globalHandler;
            List<Action<object>> handlers;
            lock (_lock)
            {
                globalHandler = _globalHandler;
                handlers = _subscriptions.Where(s => s.Type.IsInstanceOfType(message)).Select(s => s.Handler).ToList();
            }

            globalHandler?.Invoke(typeof(T), message);
            foreach (var handler in handlers)
                handler(message);
        }
    }
}

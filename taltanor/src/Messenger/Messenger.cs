/*
 * Maps string keys to lists of callbacks in one shared instance. Register adds a callback under a
 * key, and Notify runs every callback for that key on the calling thread. Both take a lock on the
 * dictionary.
 */
using System;
using System.Collections.Generic;

namespace taltanor.Messenger
{
    /// <summary>
    /// 按消息名登记与通知的消息中心，可在任意线程调用
    /// </summary>
    public class Messenger
    {
        private static readonly Messenger _messengers = new Messenger();

        private readonly Dictionary<string, List<Action>> _actions = new Dictionary<string, List<Action>>();

        /// <summary>
        /// 共用实例
        /// </summary>
        public static Messenger Messengers
        {
            get { return _messengers; }
        }

        /// <summary>
        /// 登记消息处理
        /// </summary>
        public void Register(string key, Action action)
        {
            lock (_actions)
            {
                if (!_actions.ContainsKey(key))
                    _actions[key] = new List<Action>();
                // Duplicates are kept, so one action registered twice runs twice per Notify.
                _actions[key].Add(action);
            }
        }

        /// <summary>
        /// 通知登记了该消息的所有处理
        /// </summary>
        public void Notify(string key)
        {
            Action[] list;
            lock (_actions)
            {
                // An unknown key is ignored silently.
                if (!_actions.ContainsKey(key)) return;
                // The handlers are copied under the lock and run outside it. This lets a handler
                // call Register without blocking, and a handler added meanwhile first runs on the
                // next Notify.
                list = _actions[key].ToArray();
            }
            foreach (var action in list)
                action();
        }
    }
}

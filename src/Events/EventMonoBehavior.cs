/*
 * Base of components that react to game events. A component registers callbacks for event
 * types after InitializeEventClient; RaiseEvent calls every live component's callbacks for that
 * type, and a destroyed component's callbacks are dropped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fenrivel.Events
{
    public delegate void OnEventWithNoArgument();

    public enum EMTBEventType
    {
        GAME_RESET,
        RETRY_AT_CHECK_POINT,
    }

    public class EventMonoBehavior : MonoBehaviour
    {
        private static readonly List<EventMonoBehavior> _clients = new List<EventMonoBehavior>();

        private Dictionary<EMTBEventType, List<OnEventWithNoArgument>> _callbacks;

        public static void RaiseEvent(EMTBEventType eventType)
        {
            _clients.RemoveAll(client => client == null);
            foreach (EventMonoBehavior client in _clients.ToArray())
            {
                List<OnEventWithNoArgument> callbacks;
                if (client._callbacks.TryGetValue(eventType, out callbacks))
                {
                    foreach (OnEventWithNoArgument callback in callbacks.ToArray())
                        callback();
                }
            }
        }

        protected void InitializeEventClient()
        {
            _callbacks = new Dictionary<EMTBEventType, List<OnEventWithNoArgument>>();
            _clients.Add(this);
        }

        protected void RegisterCallBackForEvent(OnEventWithNoArgument callback, EMTBEventType eventType)
        {
            if (_callbacks.ContainsKey(eventType) == false)
                _callbacks.Add(eventType, new List<OnEventWithNoArgument>());
            _callbacks[eventType].Add(callback);
        }
    }
}

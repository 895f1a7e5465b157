/*
 * Turns a single raising of an event into an awaitable task. Each helper builds an EventExtensions
 * object that subscribes its own handler through the caller's add delegate. It then runs an
 * optional begin action, which may raise the event. The first time the event fires, the handler
 * unsubscribes itself through the remove delegate and completes the task with the event arguments,
 * so later raisings are not observed. The generic form handles any EventHandler<T> and yields the
 * arguments as object, while the routed form keeps RoutedEventArgs typed.
 */
using Avalonia.Interactivity;

namespace MobileSheetsPro
{
    public static class EventAsync
    {
        /// <summary>
        /// Allows you to await an event like this: await EventAsync.FromEvent&lt;MyEventArgs&gt;(x => ev1 += x, x => ev1 -= x)
        /// </summary>
        public static Task<Object> FromEvent<T>(Action<EventHandler<T>> addEventHandler, Action<EventHandler<T>> removeEventHandler,
            Action? beginAction = null)
        {
            // The task is returned at once and completes only when the event fires; nothing here
            // cancels it or gives it a timeout.
            return new EventAsync.EventExtensions<T>(addEventHandler, removeEventHandler, beginAction).Task;
        }

        /// <summary>
        /// Allows you to await a routed event like this: await EventAsync.FromRoutedEvent(x => ev1 += x, x => ev1 -= x)
        /// </summary>
        public static Task<RoutedEventArgs> FromRoutedEvent(Action<EventHandler<RoutedEventArgs>> addEventHandler, Action<EventHandler<RoutedEventArgs>> removeEventHandler,
            Action? beginAction = null)
        {
            return new EventAsync.EventExtensions(addEventHandler, removeEventHandler, beginAction).Task;
        }

        internal class EventExtensions<T>
        {
            readonly TaskCompletionSource<object> tcs;
            /// <summary>
            /// Stored so the handler can detach itself from the same event it was attached to.
            /// </summary>
            readonly Action<EventHandler<T>> removeEvent;

            /// <summary>
            /// The handler is subscribed before beginAction runs, so an event raised synchronously
            /// inside beginAction is still caught. A null add or remove delegate throws before
            /// anything is subscribed.
            /// </summary>
            public EventExtensions(Action<EventHandler<T>> addEvent, Action<EventHandler<T>> removeEvent, Action? beginAction = null)
            {
                // Validate params
                if (addEvent == null)
                {
                    throw new ArgumentNullException("addEvent");
                }
                if (removeEvent == null)
                {
                    throw new ArgumentNullException("removeEvent");
                }

                tcs = new TaskCompletionSource<object>();
                this.removeEvent = removeEvent;

                // Add event
                addEvent(MyEventHandler);

                // Begin action
                if (beginAction != null)
                    beginAction();
            }

            public Task<object> Task
            {
                get { return tcs.Task; }
            }

            // Done
            void MyEventHandler(object? s, T args)
            {
                // Remove event handler
                removeEvent(MyEventHandler);

                // Signal event occurred
                tcs.SetResult(args);
            }
        }

        /// <summary>
        /// Works like the generic form, but is typed to RoutedEventArgs so the awaiting code gets
        /// the arguments without a cast.
        /// </summary>
        internal class EventExtensions
        {
            readonly TaskCompletionSource<RoutedEventArgs> tcs;
            readonly Action<EventHandler<RoutedEventArgs>> removeEvent;

            public EventExtensions(Action<EventHandler<RoutedEventArgs>> addEvent, Action<EventHandler<RoutedEventArgs>> removeEvent, Action? beginAction = null)
            {
                // Validate params
                if (addEvent == null)
                {
                    throw new ArgumentNullException("addEvent");
                }
                if (removeEvent == null)
                {
                    throw new ArgumentNullException("removeEvent");
                }

                tcs = new TaskCompletionSource<RoutedEventArgs>();
                this.removeEvent = removeEvent;

                // Add event
                addEvent(MyEventHandler);

                // Begin action
                if (beginAction != null)
                    beginAction();
            }

            public Task<RoutedEventArgs> Task
            {
                get { return tcs.Task; }
            }

            // Done
            void MyEventHandler(object? s, RoutedEventArgs args)
            {
                // Remove event handler
                removeEvent(MyEventHandler);

                // Signal event occurred
                tcs.SetResult(args);
            }
        }
    }
}

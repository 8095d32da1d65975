/*
 * Runs a delegate on a WPF dispatcher's thread. When the caller is already on that thread, the
 * delegate is called directly; otherwise it is marshalled. The overloads differ in how they wait:
 * the async one returns a task, the Func one blocks until the value comes back, and the Action one
 * queues the work and returns at once. The DispatcherObject overloads use the object's dispatcher,
 * falling back to the application's dispatcher.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace AlbeLix.Helpers
{
    public static class DispatcherHelper
    {
        public static Task InvokeAsyncIfRequired(this Dispatcher dispatcher, Action action)
        {
            if (dispatcher == null) throw new ArgumentNullException(nameof(dispatcher));
            if (action == null) throw new ArgumentNullException(nameof(action));

            // When run inline, an exception from the action is thrown synchronously to the caller
            // instead of being stored in the task.
            if (dispatcher.CheckAccess())
            {
                action();
                return Task.CompletedTask;
            }
            else
            {
                // The task completes after the queued action has run on the dispatcher thread, and
                // it carries any exception the action throws.
                return dispatcher.InvokeAsync(action).Task;
            }
        }

        public static T InvokeIfRequired<T>(this Dispatcher dispatcher, Func<T> func)
        {
            if (dispatcher == null) throw new ArgumentNullException(nameof(dispatcher));
            if (func == null) throw new ArgumentNullException(nameof(func));

            if (dispatcher.CheckAccess())
            {
                return func();
            }
            else
            {
                // Invoke blocks the calling thread until the function has run, then returns its
                // value and rethrows its exceptions.
                return dispatcher.Invoke(func);
            }
        }

        public static void InvokeIfRequired(this Dispatcher dispatcher, Action action,
            DispatcherPriority priority = DispatcherPriority.Normal)
        {
            if (dispatcher == null) throw new ArgumentNullException(nameof(dispatcher));
            if (action == null) throw new ArgumentNullException(nameof(action));

            if (dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                // BeginInvoke returns before the action runs, so exceptions surface on the
                // dispatcher thread, not here. The priority only matters on this path.
                dispatcher.BeginInvoke(action, priority);
            }
        }

        public static T InvokeIfRequired<T>(this DispatcherObject dispatcherObject, Func<T> func)
        {
            // If neither the object nor the current application has a dispatcher, this is null and
            // the call below throws ArgumentNullException.
            var dispatcher = GetUiDispatcher(dispatcherObject);
            return dispatcher.InvokeIfRequired(func);
        }

        public static void InvokeIfRequired(this DispatcherObject dispatcherObject, Action action)
        {
            var dispatcher = GetUiDispatcher(dispatcherObject);
            // This overload always queues at Normal priority when marshalling is needed.
            dispatcher.InvokeIfRequired(action);

        }


        public static Dispatcher GetUiDispatcher(this DispatcherObject dispatcherObject)
        {
            Dispatcher dispatcher = dispatcherObject?.Dispatcher;
            if (dispatcher == null)
            {
                dispatcher = Application.Current?.Dispatcher;
            }

            return dispatcher;
        }
    }
}

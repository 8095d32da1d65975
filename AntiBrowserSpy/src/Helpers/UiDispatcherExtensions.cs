/*
 * Runs an action on the dispatcher's thread and waits for it, directly when already on that thread
 * and otherwise through Invoke, where the priority applies; null arguments throw
 * ArgumentNullException.
 */
#region

using System;
using System.Windows.Threading;

#endregion

namespace AntiBrowserSpy.Helpers;

public static class UiDispatcherExtensions
{
    public static void InvokeIfRequiredSync(this Dispatcher dispatcher, Action action, DispatcherPriority priority = DispatcherPriority.Normal)
    {
        if (dispatcher == null)
            throw new ArgumentNullException(nameof(dispatcher));
        if (action == null)
            throw new ArgumentNullException(nameof(action));

        if (dispatcher.CheckAccess())
        {
            action();
            return;
        }

        dispatcher.Invoke(action, priority);
    }
}

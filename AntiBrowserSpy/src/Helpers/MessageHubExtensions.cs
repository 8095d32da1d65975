#region

using System.Threading.Tasks;
using Easy.MessageHub;
using System.Windows;

#endregion

namespace AntiBrowserSpy.Helpers;

/// <summary>
/// Without an Application, for example during tests or shutdown, messages are published on the
/// calling thread.
/// </summary>
public static class MessageHubExtensions
{
    /// <summary>
    /// Blocking until all subscribers have received the published message
    /// </summary>
    public static void PublishOnUIThread<TMessage>(this IMessageHub messageHub, TMessage message)
    {
        var dispatcher = Application.Current?.Dispatcher;

        // Publishing directly when already on the UI thread avoids a synchronous self-Invoke.
        if (dispatcher == null || dispatcher.CheckAccess())
        {
            messageHub.Publish(message);
        }
        else
        {
            dispatcher.Invoke(() => messageHub.Publish(message));
        }
    }

    /// <summary>
    /// Publish asynchronously, ignoring awaiting/blocking this call
    /// </summary>
    public static void BeginPublishOnUIThread<TMessage>(this IMessageHub messageHub, TMessage message)
    {
        // Always queued when a dispatcher exists, even from the UI thread, so subscribers run
        // after the caller returns.
        var dispatcher = Application.Current?.Dispatcher;
        if (dispatcher == null)
            messageHub.Publish(message);
        else
            dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { messageHub.Publish(message); }));
    }

    /// <summary>
    /// Publish in a background thread, ignoring awaiting/blocking this call
    /// </summary>
    public static void PublishOnBackgroundThread<TMessage>(this IMessageHub messageHub, TMessage message)
    {
        // Exceptions thrown by subscribers stay inside the task and do not reach the caller.
        Task.Run(() => messageHub.Publish(message));
    }
}

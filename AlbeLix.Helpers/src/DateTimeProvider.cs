using System;
using System.Collections;
using System.Threading;

namespace AlbeLix.Helpers
{
    /// <summary>
    /// Provider that allows to mock or overwrite the time that is used e.g. for test scenarios.
    /// The time can be configured per thread using <see cref="DateTimeProviderContext"/>.
    /// </summary>
    public static class DateTimeProvider
    {
        /// <summary>
        /// Gets the UTC now.
        /// </summary>
        public static DateTime UtcNow => DateTimeProviderContext.Current == null ? DateTime.UtcNow : DateTimeProviderContext.Current.UtcNow;

        /// <summary>
        /// Gets the now.
        /// </summary>
        public static DateTime Now => UtcNow.ToLocalTime();

        /// <summary>
        /// Gets today's date.
        /// </summary>
        public static DateTime Today => Now.Date;

        /// <summary>
        /// Gets UTC's today date.
        /// </summary>
        public static DateTime UtcToday => UtcNow.Date;
    }

    /// <summary>
    /// Utility to override default <see href="DateTimeProvider"/> time handling.
    /// This class is designed to be used inside using blocks, which will automatically restore the old context when leaving the block.
    /// So it's not intended to configure the time globally for your application, but better practice to use only in test scenarios.
    /// </summary>
    public sealed class DateTimeProviderContext : IDisposable
    {
        /// <summary>
        /// The static scope stack, stores the context stack for each thread in the thread storage.
        /// </summary>
        private static readonly ThreadLocal<Stack> _threadScopeStack = new ThreadLocal<Stack>(() => new Stack());

        /// <summary>
        /// Returned as-is without UTC conversion, so a local-kind value keeps its kind.
        /// </summary>
        public DateTime UtcNow { get; private set; }

        /// <summary>
        /// The current context for the current thread.
        /// Returns null if there is no context assigned to the calling thread.
        /// </summary>
        public static DateTimeProviderContext Current
        {
            get
            {
                // Only the innermost context on the current thread applies; other threads still
                // see the real time.
                return _threadScopeStack.Value.Count == 0 ? null : _threadScopeStack.Value.Peek() as DateTimeProviderContext;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DateTimeProviderContext"/> class and use the current UTC time.
        /// </summary>
        public DateTimeProviderContext() : this(DateTime.UtcNow) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DateTimeProviderContext"/> class and use the given time.
        /// The context can configured to any kind of time. See <see cref="DateTime.Kind"/>.
        /// </summary>
        /// <param name="utcNow">The UTC time used when calling <see cref="DateTimeProvider.UtcNow"/>.</param>
        public DateTimeProviderContext(DateTime utcNow)
        {
            UtcNow = utcNow;
            // The constructor pushes itself, so every instance must be disposed on the same thread
            // in reverse creation order, or Pop removes the wrong context.
            _threadScopeStack.Value.Push(this);
        }

        /// <summary>
        /// Allows to pass time by the specified <see cref="TimeSpan"/>.
        /// </summary>
        /// <param name="timeSpan">The time span to pass</param>
        public void PassTime(TimeSpan timeSpan)
        {
            // Changes the time only for this context, including when it is not the innermost one.
            UtcNow = UtcNow.Add(timeSpan);
        }

        private bool _disposedValue;

        /// <summary>
        /// Restores the time to the state of the creation of the instance and unregister this current instance.
        /// </summary>
        public void Dispose()
        {
            if (!_disposedValue)
            {
                // Pop removes the top context regardless of which instance is disposed; the flag
                // only stops a second Pop from the same instance.
                _threadScopeStack.Value.Pop();
                _disposedValue = true;
            }

            GC.SuppressFinalize(this);
        }
    }
}

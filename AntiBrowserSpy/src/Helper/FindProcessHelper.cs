using AbLog.Commons.Interfaces;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace AntiBrowserSpy.Helper
{
    /// <summary>
    /// Polls the foreground window to find the executable of the next other process the user brings
    /// to the front.
    /// </summary>
    public static class FindProcessHelper
    {
        [DllImport("user32")]
        private static extern uint GetWindowThreadProcessId(Int32 hWnd, out Int32 lpdwProcessId);

        [DllImport("user32.dll")]
        private static extern Int32 GetForegroundWindow();

        /// <summary>
        /// The returned thread id is ignored; only the owning process id is needed.
        /// </summary>
        private static int GetWindowProcessID(Int32 hwnd)
        {
            GetWindowThreadProcessId(hwnd, out int pid);
            return pid;
        }

        /// <summary>
        /// Asynchronously waits until the foreground window belongs to another process and returns the path of that process' executable.
        /// The foreground window is checked every 300 ms until the timeout is reached.
        /// </summary>  
        /// <param name="log">Instance of a log if you want to log if an exception occurs. (optional)</param>
        /// <param name="timeoutMilliseconds">Time after which the search is aborted (default: 15000 ms).</param>
        /// <returns><see cref="Task{String}"/>
        /// <br />
        /// Result is the path of the found process, or null if no process was found or an error occurred.</returns>
        public static async Task<string> GetNextForegroundWindowProcessPathAsync(IAbLog log = null, int timeoutMilliseconds = 15000)
        {
            // The token ends the polling loop and, passed to Task.Run, also cancels the task if
            // the timeout elapses before it starts. With the default 15000 ms and 300 ms pauses,
            // about 50 checks are made.
            var cts = new CancellationTokenSource(timeoutMilliseconds);
            var ct = cts.Token;

            return await Task.Run(() =>
            {
                // path of this application, used to ignore its own windows
                var ourPath = Process.GetCurrentProcess().MainModule.FileName;
                // The search still runs when the own path is missing; this is only logged.
                if (string.IsNullOrEmpty(ourPath))
                {
                    // log if the path for 'this' application could not be found
                    log?.Error("Could not determine the path of \"this\" application");
                }

                do
                {
                    try
                    {
                        var hwnd = GetForegroundWindow();

                        string path;
                        try
                        {
                            // the process may already have quit, in which case the system returns an error
                            path = Process.GetProcessById(GetWindowProcessID(hwnd)).MainModule.FileName;
                        }
                        catch (Exception e)
                        {
                            log?.Error("Could not determine current/selected window's exename or path", e);
                            // A failure while reading the window's process ends the search with
                            // null instead of retrying.
                            break;
                        }

                        // return the path unless it belongs to this application
                        if (path?.Equals(ourPath, StringComparison.OrdinalIgnoreCase) == false)
                        {
                            return path;
                        }

                    }
                    catch (Exception e)
                    {
                        // ran in an unexpected error -> stop looking for a new process
                        log?.Error("An unexpected error happened when getting path of external process", e);
                        break;
                    }

                    // The timeout is checked after the pause, so the last check can happen up to
                    // 300 ms after the timeout.
                    Thread.Sleep(300);
                } while (!ct.IsCancellationRequested); // try getting the path of a new process every 0.3 seconds
                return null;
            }, ct);

        }
    }
}

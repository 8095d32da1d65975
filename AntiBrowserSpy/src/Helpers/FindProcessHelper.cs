/*
 * Waits for a window of another executable to reach the foreground and returns that executable's
 * path. A thread-pool task polls the foreground window every 300 ms and maps it to a process
 * through user32. It compares that process's module path with this process's own and returns null
 * on timeout or after a lookup failure.
 */
#region

using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using AbLog.Commons.Interfaces;

#endregion

namespace AntiBrowserSpy.Helpers;

public static class FindProcessHelper
{
    [DllImport("user32")]
    private static extern uint GetWindowThreadProcessId(int hWnd, out int lpdwProcessId);

    [DllImport("user32.dll")]
    static extern int GetForegroundWindow();

    private static int GetWindowProcessID(int hwnd)
    {
        GetWindowThreadProcessId(hwnd, out int procId);
        return procId;
    }

    /// <summary>
    /// Get path of next foreground window's process
    /// </summary>
    /// <remarks>Currently there is no way to determine if/when foreground window received or lost focus, its active-state has to be polled continuously</remarks>
    public static async Task<string> GetNextForegroundWindowProcessPathAsync(IAbLog? log = null, int timeoutMilliseconds = 15000)
    {
        // Ends the polling loop; the default 15000 ms allows about 50 polls of 300 ms.
        var cts = new CancellationTokenSource(timeoutMilliseconds);
        var ct = cts.Token;
        return await Task.Run(() =>
        {
            var appCurrentProcessExePath = Process.GetCurrentProcess().MainModule!.FileName;
            // An empty own path is only logged; after that, any readable foreground path differs
            // from it and is returned.
            if (string.IsNullOrEmpty(appCurrentProcessExePath))
            {
                log?.Error("Could not determine the path of \"this\" application");
            }

            do
            {
                try
                {
                    var hwnd = GetForegroundWindow();
                    string? processPath = null;
                    try
                    {
                        processPath = Process.GetProcessById(GetWindowProcessID(hwnd)).MainModule!.FileName;
                    }
                    catch (Exception ex)
                    {
                        log?.Error("Could not determine current/selected window's executable name or path", ex);
                        // Failing to read the owning process's module stops polling at once and
                        // yields null instead of retrying.
                        break;
                    }

                    // A null path gives null rather than false here, so it counts as no match and
                    // polling continues; the comparison ignores case.
                    if (processPath?.Equals(appCurrentProcessExePath, StringComparison.OrdinalIgnoreCase) == false)
                    {
                        return processPath;
                    }
                }
                catch (Exception ex)
                {
                    log?.Error("An unexpected error happened when getting path of external process", ex);
                    break;
                }
                Thread.Sleep(300);
            } while (ct.IsCancellationRequested == false);

            return null;
        }, ct);
    }
}

using Microsoft.Win32;

namespace TorroVia.Brave.Helpers;

/// <summary>
/// Helper class for checking OS-level capabilities for Brave browser features
/// </summary>
public static class BraveOsHelper
{
    /// <summary>
    /// Builds below this are treated as having no Recall.
    /// </summary>
    private const int Windows11MinimumBuild = 22000;
    
    /// <summary>
    /// Checks if Windows Recall (blocking) is supported on the current OS
    /// Requires Windows 11 Build 22000 or higher.
    /// </summary>
    public static bool IsRecallSettingSupported()
    {
        try
        {
            using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
            {
                var buildNumberValue = key?.GetValue("CurrentBuildNumber")?.ToString();
                // A missing key or non-numeric value counts as unsupported.
                if (!int.TryParse(buildNumberValue, out var currentBuildNumber))
                    return false;

                return currentBuildNumber >= Windows11MinimumBuild;
            }
        }
        catch
        {
            return false;
        }
    }
}

// Stand-in for the maker's AlbeLix library (not served by any registry): the small helpers that the
// first-commit helpers (AlbeLix.Helpers) and the programs call.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Principal;
using System.Text;

namespace AlbeLix.Helpers
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// Whether both values are equal when rounded to the given number of decimals.
        /// </summary>
        public static bool Equals(this double value, double other, int decimals)
        {
            return Math.Round(value, decimals) == Math.Round(other, decimals);
        }
    }

    public static class InternetHelper
    {
        /// <summary>
        /// Opens the address in the user's default browser.
        /// </summary>
        public static void OpenUrl(string url)
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
    }

    public static class StringHelper
    {
        public static string Base64Encode(string plainText) => Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));
    }

    public static class MathHelper
    {
        /// <summary>
        /// Linear interpolation: t = 0 gives from, t = 1 gives to.
        /// </summary>
        public static double Lerp(double from, double to, double t) => from + (to - from) * t;

        public static bool IsZero(this double value) => Math.Abs(value) < 1e-10;

        public static double Clamp(this double value, double min, double max) => Math.Min(Math.Max(value, min), max);
    }

    public enum WindowsVersion
    {
        Unknown,
        Win7,
        Win8,
        Win81,
        Win10,
        Win11
    }

    public static class WindowsVersionHelper
    {
        public static WindowsVersion Version
        {
            get
            {
                var version = Environment.OSVersion.Version;
                if (!OperatingSystem.IsWindows()) return WindowsVersion.Unknown;
                if (version.Major >= 10) return version.Build >= 22000 ? WindowsVersion.Win11 : WindowsVersion.Win10;
                if (version.Major == 6 && version.Minor == 3) return WindowsVersion.Win81;
                if (version.Major == 6 && version.Minor == 2) return WindowsVersion.Win8;
                if (version.Major == 6 && version.Minor == 1) return WindowsVersion.Win7;
                return WindowsVersion.Unknown;
            }
        }

        public static string VersionString => Environment.OSVersion.VersionString;

        public static bool Is64bit() => Environment.Is64BitOperatingSystem;
    }

    public enum OsEnum
    {
        windowsvista,
        windows7,
        windows8,
        windows10,
        windows11
    }

    public enum VersionEnum
    {
        fullversion,
        freeversion,
        testversion,
        promoversion
    }

    /// <summary>
    /// What a support request tells about the product and the machine.
    /// </summary>
    public class SupportObject
    {
        public string Email { get; set; }
        public int Product { get; set; }
        public OsEnum Os { get; set; }
        public VersionEnum Version { get; set; }
        public Dictionary<string, string> Extras { get; set; } = new Dictionary<string, string>();
    }
}

namespace AlbeLix.Helper
{
    public static class ApplicationContextHelper
    {
        public static bool IsAdministrator()
        {
            using var identity = WindowsIdentity.GetCurrent();
            return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
        }
    }
}

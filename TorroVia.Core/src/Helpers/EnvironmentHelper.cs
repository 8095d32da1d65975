using System;

namespace TorroVia.Core.Helpers
{
    /// <summary>
    /// The user folders the browsers keep their data in.
    /// </summary>
    public static class EnvironmentHelper
    {
        /// <summary>Roaming application data of the signed-in user.</summary>
        public static string LoggedInAppDataPath => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

        /// <summary>Local application data of the signed-in user.</summary>
        public static string LoggedInLocalAppDataPath => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        /// <summary>Roaming application data of the user this process runs as.</summary>
        public static string CurrentAppDataPath => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
    }
}

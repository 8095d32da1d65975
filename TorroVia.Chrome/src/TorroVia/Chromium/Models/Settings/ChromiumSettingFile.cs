using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chromium.Models.Settings
{
    /// <summary>
    /// Describes a Chrome Preferences file.
    /// </summary>
    public sealed class ChromiumSettingFile : JsonSettingFile
    {
        /// <summary>
        /// Thin wrapper that gives a profile's JSON preferences file a Chrome-specific type.
        /// </summary>
        public ChromiumSettingFile(string fullPath, ICytaLin log) : base(fullPath, log)
        {
        }
    }
}

using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chrome.Models.Settings
{
    /// <summary>
    /// Describes a Chrome Preferences file.
    /// </summary>
    public sealed class ChromeSettingFile : JsonSettingFile
    {
        /// <summary>
        /// Thin wrapper that gives a profile's JSON preferences file a Chrome-specific type.
        /// </summary>
        public ChromeSettingFile(string fullPath, ICytaLin log) : base(fullPath, log)
        {
        }
    }
}

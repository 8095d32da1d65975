using System.Collections.Generic;
using TorroVia.Core.Enums;

namespace TorroVia.Core.Models.Storage
{
    /// <summary>
    /// The executable and profiles paths the user chose per browser.
    /// </summary>
    public class BrowserStorage
    {
        public Dictionary<BrowserType, string> ExecutablePaths { get; set; } = new Dictionary<BrowserType, string>();
        public Dictionary<BrowserType, string> ProfilesPaths { get; set; } = new Dictionary<BrowserType, string>();
    }
}

using TorroVia.Core.Interfaces;

namespace TorroVia.Chromium.Interfaces
{
    /// <summary>
    /// Gives access to the browser-wide Local State file as an ISettingFile.
    /// </summary>
    public interface ILocalStateProvider
    {
        ISettingFile GetLocalStateFile();
    }
}

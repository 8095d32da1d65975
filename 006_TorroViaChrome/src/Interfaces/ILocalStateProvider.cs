using TorroVia.Core.Interfaces;

namespace TorroVia.Chrome.Interfaces
{
    /// <summary>
    /// Gives access to the browser-wide Local State file as an ISettingFile.
    /// </summary>
    internal interface ILocalStateProvider
    {
        ISettingFile GetLocalStateFile();
    }
}

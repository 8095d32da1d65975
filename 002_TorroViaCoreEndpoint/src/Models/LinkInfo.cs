namespace TorroVia.Core.Models
{
    /// <summary>
    /// A browser shortcut handed to the anonymize overloads that the Windows service calls. No
    /// member of it is read yet.
    /// </summary>
    public class LinkInfo
    {
    }
}

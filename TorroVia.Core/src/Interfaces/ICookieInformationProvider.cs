using System.Collections.Generic;

namespace TorroVia.Core.Interfaces
{
    public interface ICookieInformationProvider
    {
        /// <summary>The hosts of the stored cookies.</summary>
        IEnumerable<string> GetCookieHosts();
    }
}

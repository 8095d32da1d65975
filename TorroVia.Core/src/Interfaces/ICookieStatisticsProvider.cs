using System.Collections.Generic;

namespace TorroVia.Core.Interfaces
{
    public interface ICookieStatisticsProvider
    {
        /// <summary>The hosts of the cookies the next cookie clean-up deletes.</summary>
        IEnumerable<string> GetToBeDeletedCookies();
    }
}

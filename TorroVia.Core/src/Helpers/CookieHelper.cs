using System.Collections.Generic;
using System.Linq;
using TorroVia.Core.Interfaces;

namespace TorroVia.Core.Helpers
{
    public static class CookieHelper
    {
        /// <summary>
        /// The condition that spares the cookies of the protected domains and their subdomains,
        /// e.g. for "a.de": not a.de, .a.de or www.a.de. The domains are bound as parameters; null
        /// when no domain is given.
        /// </summary>
        public static string BuildWhereClauseFromExcludedDomains(string[] domains, string columnName)
        {
            var conditions = (domains ?? new string[0])
                .Select(d => d.Trim().TrimStart('.'))
                .Where(d => d.Length > 0)
                .Select(d => (Name: SqlHelper.Parameter(d), Dotted: SqlHelper.Parameter("." + d)))
                .Select(p => $"NOT ({columnName} = {p.Name} OR substr({columnName}, -length({p.Dotted})) = {p.Dotted})")
                .ToList();

            return conditions.Count == 0 ? null : string.Join(" AND ", conditions);
        }

        /// <summary>
        /// The cookie hosts of a browser without leading dots, each once.
        /// </summary>
        public static IEnumerable<string> GetDistinctDomains(ICookieInformationProvider cookieProvider)
        {
            return (cookieProvider?.GetCookieHosts() ?? Enumerable.Empty<string>())
                .Where(host => !string.IsNullOrWhiteSpace(host))
                .Select(host => host.TrimStart('.'))
                .Distinct()
                .ToList();
        }
    }
}

using System.Collections.Generic;
using System.Diagnostics;
using TorroVia.Core.Models;

namespace TorroVia.Core.Interfaces
{
    /// <summary>
    /// A browser whose user agent can be replaced by an anonymized one. The overloads with link
    /// infos and an event log serve the Windows service, which acts for another user (sid).
    /// </summary>
    public interface IAnonymize : IBrowser
    {
        bool IsUserAgentAnonymized();
        bool IsUserAgentAnonymized(List<LinkInfo> linkInfos, EventLog eventLog, ref int eventId);
        bool SetUserAgentAnonymized(bool enabled);
        bool SetUserAgentAnonymized(bool enabled, List<LinkInfo> linkInfos, string sid, EventLog eventLog, ref int eventId);
    }
}

// Stand-in for the maker's AbTelemetry library (not served by any registry): usage events go to the
// local trace only; nothing is recorded or sent outside the machine.
using System;
using System.Diagnostics;

namespace AbTelemetry
{
    public static class AbTelemetryFacade
    {
        public static void AddLocalEventTelemetry(string category, string action, bool send = true)
        {
            Trace.WriteLine($"{DateTime.Now:O} telemetry {category}/{action}");
        }
    }
}

/*
 * Checks whether the Windows Task Scheduler service ("Schedule") is running and, if it is not,
 * sets the service's registry start type to automatic. StartTaskSchedulerService calls
 * IsServiceRunning first, so nothing changes while the service runs. Otherwise it needs
 * administrator rights and writes to the service's key under HKEY_LOCAL_MACHINE.
 */
using System;
using System.Security;
using System.ServiceProcess;
using AlbeLix.Helper;
using Microsoft.Win32;

namespace AbAutostartManager.Helper
{
    public static class TaskSchedulerServiceHelper
    {
        private static readonly String _taskSchedulerServiceName = "Schedule";

        public static void StartTaskSchedulerService()
        {
            if (IsServiceRunning())
                return;

            if (!ApplicationContextHelper.IsAdministrator())
                throw new SecurityException("You need admin rights to start the TaskSchedulerService");

            // The key is opened writable so the Start value can be changed; a missing key gives
            // null, which the next line turns into an exception.
            var tsRegistyKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\Schedule", true);
            if (tsRegistyKey == null) throw new NullReferenceException(@"RegistryKey HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\Schedule could not be opend");

            try
            {
                var status = tsRegistyKey.GetValue("Start", null);
                // A stored 2 already means automatic start, so the method throws instead of
                // writing the same value again.
                if (status != null && (int) status == 2)
                    throw new ApplicationException(
                        "The TaskSchedulerService is set to run in the registry. There seams to be another problem, which causes that it is not running.");

                if (status == null || (int) status != 2)
                    tsRegistyKey.SetValue("Start", 2,
                        RegistryValueKind.DWord); // SERVICE_AUTO_START = 2  SERVICE_DEMAND_START = 3 SERVICE_DISABLED = 4
            }
            finally
            {
                // Closed in finally so the key handle is released even when the exception above is
                // thrown.
                tsRegistyKey.Close();
            }
        }

        public static bool IsServiceRunning()
        {
            var service = new ServiceController(_taskSchedulerServiceName);
            // Refresh reloads the status so the comparison uses the current state.
            service.Refresh();
            return service.Status == ServiceControllerStatus.Running;
        }
    }
}

/*
 * Deletes the application's "Temp" folder under its local app data path and returns whether it is
 * gone, logging failures instead of throwing.
 */
using System.IO;
using AlbeLix.Helpers;
using AbDefault;

namespace AntiBrowserSpy.Helper
{
    public static class TempFileHelper
    {
        #region Public Properties

        /// <summary>
        /// Computed once when the class is first used, so later path changes are not picked up.
        /// </summary>
        public static readonly string TempPath = Path.Combine(ApplicationPathHelper.GetApplicationLocalAppDataPath(AbstractApplication.AppInformation), "Temp");

        #endregion

        #region Public Methods

        public static bool PurgeTempFolder()
        {
            try
            {
                AbstractApplication.Log?.Info($"Attempting to purge temp folder {TempPath} ...");
                // Recursive delete; a missing folder counts as success in the handler below.
                Directory.Delete(TempPath, true);
                return true;
            }
            catch (DirectoryNotFoundException)
            {
                //is already deleted
                return true;
            }
            catch (System.Exception e)
            {
                AbstractApplication.Log?.Warn("Error purging temp folder. Files might still be in use. Will try again another time.", e);
                // Any other error, such as a file in use, returns false so the caller can retry
                // later.
                return false;
            }
        }

        #endregion
    }
}

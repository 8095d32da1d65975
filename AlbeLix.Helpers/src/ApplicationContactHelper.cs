/*
 * Builds a support-contact URL for a dialog from the application's details, the detected Windows
 * version and the user's email. GetContactUrl lowercases the dialog name and the promo tag and
 * places them in the first two slots of the format string. GetContactUrlParameters fills the third
 * slot: it builds a SupportObject, serializes it to JSON, Base64-encodes it and percent-escapes
 * the result so it can travel as a single path segment.
 */
using System;
using System.Text.Json;
using AlbeLix.Models;

namespace AlbeLix.Helpers
{
    public static class ApplicationContactHelper
    {
        public enum Dialog { AboutUs, Registration, Settings }

        /// <summary>
        /// The three placeholders are filled in order: lowercased promo tag, lowercased dialog
        /// name, escaped Base64 payload.
        /// </summary>
        private static readonly string BaseContactUrl = "https://go.vendor.example/needhelp/{0}/{1}/{2}";

        public static string GetContactUrl(Dialog dialog, AppInformation appInfo, string userEmail)
        {
            // For example, Dialog.AboutUs becomes "aboutus" and Dialog.Registration becomes
            // "registration".
            var dialogString = dialog.ToString().ToLower();
            var contactUrlParameters = GetContactUrlParameters(appInfo, userEmail);
            // PromoTag is lowercased here, so a null PromoTag throws NullReferenceException before
            // any URL is built.
            return string.Format(BaseContactUrl, appInfo.PromoTag.ToLower(), dialogString, contactUrlParameters);
        }

        /// <summary>
        /// Encodes the SupportObject as Base64 which is url safe.
        /// </summary>
        /// <returns>Returns the SupportObject serialized, Base64 encoded and url safe escaped.</returns>
        private static string GetContactUrlParameters(AppInformation appInformation, string userEmail)
        {
            var supportObject = new SupportObject
            {
                Email = userEmail,
                Product = appInformation.AppId,
            };

            // Windows 8.1 and 8 both report windows8, and any version not listed falls back to
            // windowsvista.
            switch (WindowsVersionHelper.Version)
            {
                case WindowsVersion.Win11:
                    supportObject.Os = OsEnum.windows11;
                    break;
                case WindowsVersion.Win10:
                    supportObject.Os = OsEnum.windows10;
                    break;
                case WindowsVersion.Win81:
                    supportObject.Os = OsEnum.windows8;
                    break;
                case WindowsVersion.Win8:
                    supportObject.Os = OsEnum.windows8;
                    break;
                case WindowsVersion.Win7:
                    supportObject.Os = OsEnum.windows7;
                    break;
                default:
                    supportObject.Os = OsEnum.windowsvista;
                    break;
            }

            // Website builds report free when the tip screen feature is on and test otherwise;
            // Shop and Default both report full. A Purpose not listed leaves Version at its
            // initial value.
            switch (appInformation.Purpose)
            {
                case Purpose.Website:
                    if (appInformation.Features.TipScreen)
                        supportObject.Version = VersionEnum.freeversion;
                    else
                        supportObject.Version = VersionEnum.testversion;
                    break;
                case Purpose.Free:
                    supportObject.Version = VersionEnum.freeversion;
                    break;
                case Purpose.Promotion:
                    supportObject.Version = VersionEnum.promoversion;
                    break;
                case Purpose.Shop:
                case Purpose.Default:
                    supportObject.Version = VersionEnum.fullversion;
                    break;
            }

            supportObject.Extras.Add("AppName", appInformation.AppName);
            supportObject.Extras.Add("PromoTag", appInformation.PromoTag);
            supportObject.Extras.Add("WindowsVersion", WindowsVersionHelper.VersionString);
            // The bool is sent as its ToString text, so the value is "True" or "False".
            supportObject.Extras.Add("is64bit", WindowsVersionHelper.Is64bit().ToString());

            var jsonString = JsonSerializer.Serialize(supportObject);
            var enc = StringHelper.Base64Encode(jsonString); //No url escaping for '=' because we escape it manually.
            // Base64 output can contain '+', '/' and '=', which become %2B, %2F and %3D here, so
            // the payload cannot split the path or be read as a query.
            string encoded = Uri.EscapeDataString(enc);

            return encoded;
        }
    }
}

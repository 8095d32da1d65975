/*
 * Builds a browser label from its translated enum name, appending the version after a space only
 * when the version is non-empty.
 */
using TorroVia.Core.Enums;
using AbLanguage.Interface;

namespace AntiBrowserSpy.Helpers;

public static class BrowserDisplayTextHelper
{
    public static string GetDisplayText(BrowserType browserType, ILanguage language, string? browserVersion = null)
    {
        var browserName = language.GetTranslation(browserType.ToString());
        return !string.IsNullOrEmpty(browserVersion)
            ? $"{browserName} {browserVersion}"
            : browserName;
    }
}

/*
 * Maps a score to translated rating text in six bands: 9 and below, 10–49, 50–74, 75–89, 90–99,
 * and 100 upward. Each key ends in its band's upper bound, so 74 picks the .74 key and 75 the .89
 * key.
 */
#region

using AbLanguage.Interface;

#endregion

namespace AntiBrowserSpy.Helpers;

public static class ScoreToTextHelper
{
    public static string GetScoreString(int score, ILanguage language)
    {
        if (score <= 9)
        {
            return language.GetTranslation("AntiBrowserSpy.Dashboard.Score.9");
        }

        if (score <= 49)
        {
            return language.GetTranslation("AntiBrowserSpy.Dashboard.Score.49");
        }

        if (score <= 74)
        {
            return language.GetTranslation("AntiBrowserSpy.Dashboard.Score.74");
        }

        if (score <= 89)
        {
            return language.GetTranslation("AntiBrowserSpy.Dashboard.Score.89");
        }

        if (score <= 99)
        {
            return language.GetTranslation("AntiBrowserSpy.Dashboard.Score.99");
        }

        return language.GetTranslation("AntiBrowserSpy.Dashboard.Score.100");
    }
}

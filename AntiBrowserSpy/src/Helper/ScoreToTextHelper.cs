/*
 * Maps a score to a translated dashboard text by testing upper bounds in ascending order, so the
 * first matching band wins. The bands are up to 9, 10–49, 50–74, 75–89, 90–99, and 100 or more,
 * each with its own translation key. Negative scores fall into the lowest band.
 */
using AbDefault;

namespace AntiBrowserSpy.Helper
{
    public static class ScoreToTextHelper
    {
        public static string SetScoreString(int score)
        {
            if (score <= 9)
            {
                return AbstractApplication.Language.GetTranslation("AntiBrowserSpy.Dashboard.Score.9");
            }

            if (score <= 49)
            {
                return AbstractApplication.Language.GetTranslation("AntiBrowserSpy.Dashboard.Score.49");
            }

            if (score <= 74)
            {
                return AbstractApplication.Language.GetTranslation("AntiBrowserSpy.Dashboard.Score.74");
            }

            if (score <= 89)
            {
                return AbstractApplication.Language.GetTranslation("AntiBrowserSpy.Dashboard.Score.89");
            }

            if (score <= 99)
            {
                return AbstractApplication.Language.GetTranslation("AntiBrowserSpy.Dashboard.Score.99");
            }

            return AbstractApplication.Language.GetTranslation("AntiBrowserSpy.Dashboard.Score.100");
        }
    }
}

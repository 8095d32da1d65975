/*
 * Builds wrapping WPF TextBlocks from Runs whose Style and Text are bound to resource keys, so the
 * displayed sentence follows changes to those resources. The caller supplies a map from fixed
 * logical names to resource keys, and the count selects a zero, one or many sentence variant. In
 * the one and many variants, text in the settings style frames a count in the not-recommended
 * style. A logical name absent from the map makes the dictionary indexer throw
 * KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AntiBrowserSpy.Helpers
{
    internal static class TextBlockConverterHelper
    {
        internal static TextBlock CreateRecommendedBrowserTextBlock(int count, Dictionary<string, string> keys)
        {
            TextBlock textBlock = new TextBlock();
            textBlock.TextWrapping = System.Windows.TextWrapping.Wrap;

            // Only exactly 0 and 1 have their own branches; any other value, including a negative
            // one, uses the many variant.
            if (count == 0)
            {
                AddTranslation(textBlock, keys["allOptimized1"], keys["runRecommendedStyle"]);
                AddTranslation(textBlock, keys["allOptimized2"], keys["runSettingsStyle"]);
            }
            else if (count == 1)
            {
                AddTranslation(textBlock, keys["oneNotOptimized1"], keys["runSettingsStyle"]);
                // Here the text right after the count is passed into AddCountTranslation, so it
                // takes the count's not-recommended style rather than the settings style.
                AddCountTranslation(textBlock, count, keys["runNotRecommendedStyle"], keys["oneNotOptimized2"]);
                AddTranslation(textBlock, keys["oneNotOptimized3"], keys["runSettingsStyle"]);
            }
            else
            {
                AddTranslation(textBlock, keys["multipleNotOptimized1"], keys["runSettingsStyle"]);
                AddCountTranslation(textBlock, count, keys["runNotRecommendedStyle"], keys["multipleNotOptimized2"]);
                AddTranslation(textBlock, keys["multipleNotOptimized3"], keys["runSettingsStyle"]);
            }
            return textBlock;
        }

        internal static TextBlock CreateDashboardTextBlock(int count, Dictionary<string, string> keys)
        {
            TextBlock textBlock = new TextBlock();
            textBlock.TextWrapping = System.Windows.TextWrapping.Wrap;

            if (count == 0)
            {
                AddTranslation(textBlock, keys["allOptimized1"], keys["runRecommendedStyle"]);
                AddTranslation(textBlock, keys["allOptimized2"], keys["runSettingsStyle"]);
            }
            else if (count == 1)
            {
                AddTranslation(textBlock, keys["oneNotOptimized1"], keys["runSettingsStyle"]);
                // No trailing key is passed here, so the text following the count comes from the
                // next AddTranslation call in the settings style.
                AddCountTranslation(textBlock, count, keys["runNotRecommendedStyle"]);
                AddTranslation(textBlock, keys["oneNotOptimized2"], keys["runSettingsStyle"]);
            }
            else
            {
                AddTranslation(textBlock, keys["multipleNotOptimized1"], keys["runSettingsStyle"]);
                AddCountTranslation(textBlock, count, keys["runNotRecommendedStyle"]);
                AddTranslation(textBlock, keys["multipleNotOptimized2"], keys["runSettingsStyle"]);
            }
            return textBlock;
        }

        private static void AddTranslation(TextBlock sp, string? translationKey, string runSettingsStyle)
        {
            // A null or blank key adds no Run, so a sentence part can be left empty by mapping its
            // name to an empty value.
            if (String.IsNullOrWhiteSpace(translationKey))
                return;

            Run translationRun = new Run();
            // SetResourceReference acts as a dynamic resource lookup, so the Run updates when the
            // resource under that key is replaced.
            translationRun.SetResourceReference(Run.StyleProperty, runSettingsStyle);
            translationRun.SetResourceReference(Run.TextProperty, translationKey);
            sp.Inlines.Add(translationRun);
        }

        private static void AddCountTranslation(TextBlock sp, int count, string runNotRecommendedStyle, string? key = null)
        {
            // The number is literal text formatted with the invariant culture, so its digits do
            // not depend on the current culture; only its style comes from resources.
            Run countRun = new Run() { Text = count.ToString(System.Globalization.CultureInfo.InvariantCulture) };
            countRun.SetResourceReference(Run.StyleProperty, runNotRecommendedStyle);
            sp.Inlines.Add(countRun);

            // Optional trailing text, added only for a non-blank key, shares the count's style
            // rather than the settings style.
            if (!String.IsNullOrWhiteSpace(key))
            {
                Run afterCountRun = new Run();
                afterCountRun.SetResourceReference(Run.StyleProperty, runNotRecommendedStyle);
                afterCountRun.SetResourceReference(Run.TextProperty, key);
                sp.Inlines.Add(afterCountRun);
            }
        }
    }
}

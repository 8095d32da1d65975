/*
 * Counts browser settings and cleaning items across a list of browser view models, reporting a
 * total, how many are not in their recommended state, and the remainder. Setting counts walk each
 * setting's child tree recursively, while cleaning counts only look at each browser's flat
 * cleaning list. In both cases the third value is derived by subtraction, so it stays meaningful
 * only while the second never exceeds the first.
 */
using AntiBrowserSpy.ViewModel.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace AntiBrowserSpy.Helpers
{
    internal static class CountHelper
    {
        internal static void CalculateSettingCounts(List<BrowserViewModel> browserViewModels,
            out int overallSettingCount, out int notRecommendedSettingCount, out int recommendedSettingCount)
        {
            overallSettingCount = GetOverallSettingCount(browserViewModels);
            notRecommendedSettingCount = GetNotRecommendedSettingCount(browserViewModels);
            // For example, 7 settings in all with 2 not recommended gives 5 recommended.
            recommendedSettingCount = overallSettingCount - notRecommendedSettingCount;
        }

        private static int GetOverallSettingCount(List<BrowserViewModel> browserViewModels)
        {
            int overallSettingCount = 0;
            foreach (var browser in browserViewModels)
                foreach (var setting in browser.BrowserSettingViewModels)
                    overallSettingCount += GetBrowserViewModelCount(setting);
            return overallSettingCount;
        }

        private static int GetBrowserViewModelCount(BrowserSettingViewModel browserSettingViewModel)
        {
            // The node always counts itself, then adds its descendants when IsParent is set; a
            // parent with two leaf children yields 3.
            int count = 1;

            if (browserSettingViewModel.IsParent)
                foreach (var child in browserSettingViewModel.Children)
                    count += GetBrowserViewModelCount(child);

            return count;
        }

        private static int GetNotRecommendedSettingCount(List<BrowserViewModel> browserViewModels)
        {
            int notRecommendedSettingCount = 0;
            foreach (var browser in browserViewModels)
                foreach (var setting in browser.BrowserSettingViewModels)
                    notRecommendedSettingCount += GetNotRecommendedBrowserViewModelCount(setting, true);
            return notRecommendedSettingCount;
        }

        private static int GetNotRecommendedBrowserViewModelCount(BrowserSettingViewModel browserSettingViewModel, bool isSettable)
        {
            int count = 0;

            // The top-level call always passes true and children receive it unchanged, so in
            // practice only IsSetToRecommendation decides here; passing false would count every
            // node in the tree.
            if (!browserSettingViewModel.IsSetToRecommendation || !isSettable)
                count += 1;

            if (browserSettingViewModel.IsParent)
                foreach (var child in browserSettingViewModel.Children)
                    count += GetNotRecommendedBrowserViewModelCount(child, isSettable);

            return count;
        }

        internal static void CalculateCleaningCounts(List<BrowserViewModel> browserViewModels,
            out int overallCount, out int negativeCount, out int positiveCount)
        {
            overallCount = GetOverallCleaningCount(browserViewModels);
            negativeCount = GetOpenCleaningCount(browserViewModels);
            positiveCount = overallCount - negativeCount;
        }

        private static int GetOverallCleaningCount(List<BrowserViewModel> browserViewModels)
        {
            return browserViewModels.Sum(x => x.BrowserCleaningViewModels.Count);
        }

        private static int GetOpenCleaningCount(List<BrowserViewModel> browserViewModels)
        {
            // An item counts as open only when it is neither cleaned nor set to recommendation, so
            // either flag alone removes it from this count.
            return browserViewModels.Sum(x => x.BrowserCleaningViewModels.Count(y => !y.IsCleaned && !y.IsSetToRecommendation));
        }


    }
}

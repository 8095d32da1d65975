// Stand-in for the maker's AbDefault library (not served by any registry): what the trial and
// feature screens show.
using AbLanguage.Interface;
using AlbeLix.Models;

namespace AbDefault.Model
{
    /// <summary>
    /// Up to four features of the full version, as translation keys of a title and a description.
    /// </summary>
    public class FeatureScreenParameter
    {
        public string Feature1Key { get; set; }
        public string Feature1DescriptionKey { get; set; }
        public string Feature2Key { get; set; }
        public string Feature2DescriptionKey { get; set; }
        public string Feature3Key { get; set; }
        public string Feature3DescriptionKey { get; set; }
        public string Feature4Key { get; set; }
        public string Feature4DescriptionKey { get; set; }
    }

    public class TrialScreenParameter
    {
        public TrialScreenParameter(int itemsLeft, int maxItems)
        {
            ItemsLeft = itemsLeft;
            MaxItems = maxItems;
        }

        public int ItemsLeft { get; }

        public int MaxItems { get; }
    }
}

namespace AbDefault.Model.FreeScreen
{
    public class FreeScreenParameter : AbDefault.Model.FeatureScreenParameter
    {
        public AppInformation AppInformation { get; set; }

        public ILanguage Language { get; set; }
    }
}

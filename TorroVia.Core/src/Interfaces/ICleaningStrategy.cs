using System.Collections.Generic;
using TorroVia.Core.Enums;

namespace TorroVia.Core.Interfaces
{
    public interface ICleaningStrategy
    {
        CleaningDataType CleaningDataType { get; }

        /// <summary>Whether nothing is left to clean, as of the last Refresh.</summary>
        bool IsCleaned { get; }

        bool CleanUp();
        void Refresh();
        bool GetRecommendation();

        /// <summary>The values of the given column in the rows a clean-up would delete.</summary>
        IEnumerable<string> GetToBeDeletedEntries(string columnName);
    }
}

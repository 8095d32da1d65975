using System;
using System.Collections.Generic;
using System.Linq;
using CytaLin.Commons.Interfaces;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Service;

namespace TorroVia.Core.Models.Cleaning
{
    /// <summary>
    /// What every cleaning strategy shares: IsCleaned is worked out on first use and again on each
    /// Refresh; a clean-up that throws is logged and reported as failed.
    /// </summary>
    public abstract class CleaningStrategyBase : ICleaningStrategy
    {
        protected readonly IBrowser _browser;
        protected readonly ICytaLin _log;
        private bool? _isCleaned;

        public CleaningDataType CleaningDataType { get; }

        public bool IsCleaned => _isCleaned ??= IsAllCleaned();

        protected CleaningStrategyBase(IBrowser browser, CleaningDataType cleaningDataType, ICytaLin log)
        {
            _browser = browser;
            CleaningDataType = cleaningDataType;
            _log = log;
        }

        public bool CleanUp()
        {
            try
            {
                return DoCleanUp();
            }
            catch (Exception e)
            {
                _log?.Error($"Error while cleaning {CleaningDataType} of {_browser?.BrowserType}", e);
                return false;
            }
            finally
            {
                _isCleaned = null;
            }
        }

        public void Refresh() => _isCleaned = IsAllCleaned();

        public bool GetRecommendation()
        {
            return _browser?.GetRecommendationService()?.GetCleaningRecommendation(CleaningDataType, false) ?? RecommendationDefaults.GetCleaning(CleaningDataType);
        }

        public virtual IEnumerable<string> GetToBeDeletedEntries(string columnName) => Enumerable.Empty<string>();

        protected abstract bool DoCleanUp();

        protected abstract bool IsAllCleaned();
    }
}

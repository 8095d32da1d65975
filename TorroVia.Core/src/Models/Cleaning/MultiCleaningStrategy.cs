using System.Collections.Generic;
using System.Linq;
using CytaLin.Commons.Interfaces;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;

namespace TorroVia.Core.Models.Cleaning
{
    /// <summary>
    /// A cleaning made of several strategies, run in the order InitCleaningStrategies adds them.
    /// </summary>
    public abstract class MultiCleaningStrategy : CleaningStrategyBase
    {
        private List<ICleaningStrategy> _cleaningStrategies;

        protected MultiCleaningStrategy(IBrowser browser, CleaningDataType cleaningDataType, ICytaLin log) : base(browser, cleaningDataType, log)
        {
        }

        protected abstract void InitCleaningStrategies(List<ICleaningStrategy> cleaningStrategies);

        private List<ICleaningStrategy> CleaningStrategies
        {
            get
            {
                if (_cleaningStrategies == null)
                {
                    _cleaningStrategies = new List<ICleaningStrategy>();
                    InitCleaningStrategies(_cleaningStrategies);
                }

                return _cleaningStrategies;
            }
        }

        /// <summary>
        /// Every strategy runs, even after one failed.
        /// </summary>
        protected override bool DoCleanUp()
        {
            var result = true;
            foreach (var strategy in CleaningStrategies)
            {
                result &= strategy.CleanUp();
            }

            return result;
        }

        protected override bool IsAllCleaned()
        {
            return CleaningStrategies.All(strategy =>
            {
                strategy.Refresh();
                return strategy.IsCleaned;
            });
        }
    }
}

/*
 * Builds one localized summary line from a tri-state result and a brush, for either a cleaning
 * data type or an optimization type. Each public constructor chains to the private one for the
 * shared fields, sets its own enum and leaves the other null, then builds ResultString at once.
 * The text comes from ILanguage, using keys made from the summary prefix and the enum name.
 */
using System.Windows.Media;
using TorroVia.Core.Enums;
using AbLanguage.Interface;
using AntiBrowserSpy.Commons.Enums;

namespace AntiBrowserSpy.Model
{
    public sealed class AssistantResult
    {
        private static readonly string _positiveKey = "AntiBrowserSpy.MessageView.Assistant.Summary.Positive";
        private static readonly string _negativeKey = "AntiBrowserSpy.MessageView.Assistant.Summary.Negative";
        private static readonly string _existsKey = "Exists";
        private static readonly string _createdKey = "Created";
        private static readonly string _skippedKey = "Skipped";

        private static readonly string _dataTypePrefix = "AntiBrowserSpy.MessageView.Assistant.Summary.";

        private readonly ILanguage _language;

        public bool? Result { get; }
        public Brush Brush { get; }
        public CleaningDataType? CleaningDataType { get; }
        public OptimizationType? OptimizationType { get; }

        public string ResultString { get; private set; }

        private AssistantResult(ILanguage language, bool? result, Brush brush)
        {
            _language = language;
            Result = result;
            Brush = brush;
        }

        public AssistantResult(ILanguage language, CleaningDataType cleaningDataType, bool? result, Brush brush) : this(language, result, brush)
        {
            CleaningDataType = cleaningDataType;
            CreateResultStringForCleaningDataTypes();
        }

        public AssistantResult(ILanguage language, OptimizationType optimizationType, bool? result, Brush brush) : this(language, result, brush)
        {
            OptimizationType = optimizationType;
            CreateResultStringForOptimizationType();
        }

        private void CreateResultStringForCleaningDataTypes()
        {
            // A null result counts as negative, the same as false; only true picks the positive
            // text.
            var summaryStart = _language.GetTranslation(!Result.HasValue || Result.Value == false ? _negativeKey : _positiveKey);
            var dataType = _language.GetTranslation(_dataTypePrefix + CleaningDataType);

            // The summary text is a format string whose placeholder gets the translated data type
            // name; for data type D that name's key is the prefix followed by D.
            ResultString = $"- {string.Format(summaryStart, dataType)}";
        }

        private void CreateResultStringForOptimizationType()
        {
            // Null maps to Exists, true to Created and false to Skipped, so optimization type T
            // with a false result uses the key prefix + T + ".Skipped".
            var summary = !Result.HasValue ? _existsKey : Result.Value ? _createdKey : _skippedKey;
            var dataType = _language.GetTranslation(_dataTypePrefix + OptimizationType + "." + summary);

            ResultString = $"- {dataType}";
        }

        /// <summary>
        /// Neither factory delegate takes an ILanguage, so whoever creates the delegate supplies
        /// the language.
        /// </summary>
        public delegate AssistantResult CleaningFactory(CleaningDataType cleaningDataType, bool? result, Brush brush);
        public delegate AssistantResult OptimizationFactory(OptimizationType optimizationType, bool? result, Brush brush);
    }

}

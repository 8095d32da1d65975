/*
 * Maps a MessageViewType to the brush for the message view's top panel, looked up by resource key
 * through the injected resource provider. The listed types share the normal, good or advertisement
 * brush, and every value not listed falls through to the bad brush.
 */
using AlbeLix.Interfaces;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace AntiBrowserSpy.View.Converters
{
    /// <summary>
    /// Returns the brush for background of the top panel of the message view
    /// </summary>
    [ValueConversion(typeof(Model.MessageViewType), typeof(Brush))] 
    public sealed class MessageViewTypeColorConverter : IValueConverter
    {
        private readonly IAppResourceProvider _appResourceProvider;

        public MessageViewTypeColorConverter(IAppResourceProvider appResourceProvider)
        {
            _appResourceProvider = appResourceProvider;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-MessageViewType value makes this unboxing cast throw.
            switch ((Model.MessageViewType)value)
            {
                case Model.MessageViewType.PasswordMessage:
                case Model.MessageViewType.DeleteBackupMessage:
                case Model.MessageViewType.Assistant:
                case Model.MessageViewType.ExtensionWizard:
                case Model.MessageViewType.PreferenceSyncMessage:
                case Model.MessageViewType.OptimizeBrowserMessage:
                case Model.MessageViewType.ScoreDetails:
                    // The as cast turns a found resource that is not a Brush into null.
                    return _appResourceProvider.FindResource("MessageView.Normal.TopPanel.Background") as Brush;
                case Model.MessageViewType.WorkInProgressMessage:
                case Model.MessageViewType.DoneMessage:
                    return _appResourceProvider.FindResource("MessageView.Good.TopPanel.Background") as Brush;
                case Model.MessageViewType.Advertisement:
                    return _appResourceProvider.FindResource("MessageView.Advertisement.TopPanel.Background") as Brush;
                default:
                    // Any type not listed above lands here, so a new enum member gets the bad
                    // background unless it is added to a case.
                    return _appResourceProvider.FindResource("MessageView.Bad.TopPanel.Background") as Brush; 
            }            
        }

        /// <summary>
        /// Not implemented
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Write-back leaves the source untouched.
            return Binding.DoNothing;
        }
    }
}

/*
 * Drives the shared message frame: header icon, header text, header height, body width, close
 * button and the content control that hosts one message view model's view. PrepareViewModel first
 * resets the frame, then picks the layout for the given message type. Close reads the content view
 * model's result, raises ButtonClicked with it, and resets again. Each reset disposes the previous
 * content's view model when that model is disposable, so one content is shown at a time.
 */
using AlbeLix.Commands;
using AlbeLix.Interfaces;
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;
using AbLanguage.Interface;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Helpers;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.View;
using AntiBrowserSpy.View.Messages;
using AntiBrowserSpy.ViewModel.ViewModels;
using Easy.MessageHub;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AntiBrowserSpy.ViewModel.Messages
{
    public sealed class MessageViewModel : AntiBrowserSpyBaseViewModel, IAbMessageBoxResultCommand
    {
        private readonly ILanguage _language;
        private readonly IAppResourceProvider _appResourceProvider;
        /// <summary>
        /// Start at the static defaults. Reset restores them before every message, so per-type
        /// sizes never carry over.
        /// </summary>
        private double _headerHeight = DefaultHeaderHeight;
        private double _bodyWidth = DefaultBodyWidth;
        private UserControl _messageContent;
        private MessageViewType _messageViewType;
        private UserControl _headerIcon;
        private DataTemplate _headerGraphic;
        private Style _headerCloseButtonStyle;
        private string _headerText;
        private bool _showHeaderCloseButton;

        public event ButtonClicked ButtonClicked;

        public UserControl HeaderIcon
        {
            get => _headerIcon;
            set => SetProperty(ref _headerIcon, value);
        }

        public DataTemplate HeaderGraphic
        {
            get => _headerGraphic;
            set => SetProperty(ref _headerGraphic, value);
        }

        public double HeaderHeight
        {
            get => _headerHeight;
            set => SetProperty(ref _headerHeight, value);
        }

        public string HeaderText
        {
            get => _headerText;
            set => SetProperty(ref _headerText, value);
        }

        public double BodyWidth
        {
            get => _bodyWidth;
            set => SetProperty(ref _bodyWidth, value);
        }

        public bool ShowHeaderCloseButton
        {
            get => _showHeaderCloseButton;
            set => SetProperty(ref _showHeaderCloseButton, value);
        }

        public Style HeaderCloseButtonStyle
        {
            get => _headerCloseButtonStyle;
            set => SetProperty(ref _headerCloseButtonStyle, value);
        }

        public UserControl MessageContent
        {
            get => _messageContent;
            set => SetProperty(ref _messageContent, value);
        }

        public MessageViewType MessageViewType
        {
            get => _messageViewType;
            set => SetProperty(ref _messageViewType, value);
        }

        public object View { get; private set; }
        public ICommand CloseCommand { get; }
        public ICommand ViewLoadedCommand { get; }

        /// <summary>
        /// 140 by 545 is the standard layout. Several message types shrink the header to 67 or 99
        /// and widen the body to 600, 730 or 900.
        /// </summary>
        public static readonly double DefaultHeaderHeight = 140d;
        public static readonly double DefaultBodyWidth = 545d;

        public MessageViewModel(IAbLog log, ILanguage language, IMessageHub messageHub, IAppResourceProvider appResourceProvider) : base(log, messageHub)
        {
            _language = language;
            _appResourceProvider = appResourceProvider;
            CloseCommand = new RelayCommand(Close);
            // Stores whatever the view passes as the command parameter. Reset clears it, so it
            // only holds the view of the message currently shown.
            ViewLoadedCommand = new RelayCommand(view => View = view);
            // Putting the frame into its neutral state here means properties not set by a message
            // type still hold the same defaults as after a close.
            Reset();
        }

        /// <summary>
        /// Reset runs first, so the previous content's view model is disposed before the new
        /// content is attached. HeaderCloseButtonStyle is set to the normal style before the switch
        /// because only Advertisement replaces it. For example, Assistant ends with header 67, body
        /// 730, a close button and a translated title. DoneMessage keeps 140 by 545 and only gets
        /// an icon.
        /// </summary>
        public void PrepareViewModel(MessageContentViewModelBase content, MessageViewType messageType)
        {
            Reset();
            MessageContent = content.View;
            MessageViewType = messageType;
            HeaderCloseButtonStyle = _appResourceProvider.FindResource("CloseMessageViewButtonStyle") as Style;

            switch (messageType)
            {
                case MessageViewType.WorkInProgressMessage:
                    HeaderIcon = IconHelper.GetWorkInProgressIcon();
                    break;

                case MessageViewType.DoneMessage:
                    HeaderIcon = IconHelper.GetDoneIcon();
                    break;

                case MessageViewType.PasswordMessage:
                    HeaderIcon = IconHelper.GetPasswordIcon();
                    break;

                case MessageViewType.DeleteBackupMessage:
                    HeaderIcon = IconHelper.GetDeleteBackupIcon();
                    break;

                case MessageViewType.CleanupQuestion:
                    HeaderIcon = IconHelper.GetAlertIcon();
                    break;

                case MessageViewType.ActiveBrowserMessage:
                    HeaderIcon = IconHelper.GetWorkInProgressIcon();
                    break;

                case MessageViewType.Assistant:
                    HeaderHeight = 67;
                    BodyWidth = 730;
                    ShowHeaderCloseButton = true;
                    HeaderText = _language.GetTranslation("AntiBrowserSpy.MessageView.Assistant.Title");
                    break;

                // Same sizes as Assistant but no header text, so HeaderText stays null from the
                // reset.
                case MessageViewType.ExtensionWizard:
                    HeaderHeight = 67;
                    BodyWidth = 730;
                    ShowHeaderCloseButton = true;
                    break;

                case MessageViewType.BrowserNotInstalledMessage:
                    HeaderIcon = IconHelper.GetOopsyDaisyIcon();
                    break;

                case MessageViewType.PreferenceSyncMessage:
                    ShowHeaderCloseButton = true;
                    HeaderHeight = 67d;
                    BodyWidth = 730d;
                    break;

                // Uses the white close button style in place of the default one set above,
                // together with the widest body in this switch, 900.
                case MessageViewType.Advertisement:
                    ShowHeaderCloseButton = true;
                    HeaderCloseButtonStyle = _appResourceProvider.FindResource("WhiteCloseMessageViewButtonStyle") as Style;
                    HeaderHeight = 67;
                    BodyWidth = 900;
                    break;

                case MessageViewType.OptimizeBrowserMessage:
                    HeaderIcon = IconHelper.GetBrowserOptimizationIcon();
                    HeaderHeight = 99d;
                    BodyWidth = 545d;
                    break;

                // Both detail types share one icon and a 67 header while keeping the default body
                // width of 545.
                case MessageViewType.ScoreDetails:
                case MessageViewType.CookieDetails:
                    HeaderIcon = IconHelper.GetFormularIconForMessage();
                    HeaderHeight = 67;
                    break;

                // The content must be a BrowserCustomizeViewModel, otherwise the cast throws. Its
                // browser type selects the icon, which is then sized to 65.
                case MessageViewType.BrowserCustomize:
                    var browserCustomizeViewModel = (BrowserCustomizeViewModel)content;
                    HeaderIcon = IconHelper.GetIconForBrowser(browserCustomizeViewModel.BrowserType);
                    HeaderIcon.Height = 65;
                    HeaderHeight = 99d;
                    BodyWidth = 600d;
                    ShowHeaderCloseButton = false;
                    break;

                // Deliberately leaves HeaderIcon null from the reset. Unknown types fall to
                // default and get the OopsyDaisy icon instead.
                case MessageViewType.OopsyDaisyMessage:
                    break;

                default:
                    HeaderIcon = IconHelper.GetOopsyDaisyIcon();
                    break;
            }
        }

        /// <summary>
        /// Public entry that behaves exactly like the close command: it raises ButtonClicked and
        /// then resets.
        /// </summary>
        public void CloseMessageView()
        {
            Close(null);
        }

        private void Reset()
        {
            HeaderIcon = null;
            HeaderText = null;
            HeaderHeight = DefaultHeaderHeight;
            BodyWidth = DefaultBodyWidth;
            ShowHeaderCloseButton = false;
            (MessageContent?.DataContext as IDisposable)?.Dispose();
            MessageContent = null;
            MessageViewType = MessageViewType.OopsyDaisyMessage;
            View = null;
        }

        /// <summary>
        /// Raises the event before resetting, so handlers can still read MessageContent and
        /// MessageViewType while handling the click.
        /// </summary>
        private void Close(object obj)
        {
            // When there is no content, or its DataContext is not a MessageContentViewModelBase,
            // or the result is null, the reported result is OK.
            var messageBoxResult = (MessageBoxResult)((MessageContent?.DataContext as MessageContentViewModelBase)?.Result ?? MessageBoxResult.OK);
            ButtonClicked?.Invoke(this, new MessageBoxResultArgs(messageBoxResult));
            Reset();
        }
    }
}

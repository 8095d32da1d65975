/*
 * Presents one recommendation as a user control: a title, short and long descriptions, toggle
 * state, a value chosen from a list of PossibleValueDto, and a command, all held in dependency
 * properties. Every registration shares ReloadPropertiesCallback, so a change to any one of them
 * makes ReloadProperties raise PropertyChanged for all ten names through the InvokePropertyChanged
 * extension. The command is not bound to a button's Command; instead Button_PreviewMouseDown
 * checks CanExecute and runs it when the button is pressed.
 */
using AntiBrowserSpy.Model;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlbeLix.Extensions.System.ComponentModel;

namespace AntiBrowserSpy.View.Controls
{
    public sealed partial class RecommendationDescriptionControl : UserControl, INotifyPropertyChanged
    {
        [Browsable(true)]
        [Category("Common")]
        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        [Browsable(true)]
        [Category("Common")]
        public string Description
        {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }

        [Browsable(true)]
        [Category("Common")]
        public string LongDescription
        {
            get => (string)GetValue(LongDescriptionProperty);
            set => SetValue(LongDescriptionProperty, value);
        }

        /// <summary>
        /// Nothing here binds this to a button's own Command; Button_PreviewMouseDown reads it,
        /// together with CommandParameter, on each press.
        /// </summary>
        [Browsable(true)]
        [Category("Common")]
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        [Browsable(true)]
        [Category("Common")]
        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        [Browsable(true)]
        [Category("Common")]
        public bool IsSetToRecommendation
        {
            get => (bool)GetValue(IsSetToRecommendationProperty);
            set => SetValue(IsSetToRecommendationProperty, value);
        }

        [Browsable(true)]
        [Category("Common")]
        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        [Browsable(true)]
        [Category("Common")]
        public bool HasToggle
        {
            get => (bool)GetValue(HasToggleProperty);
            set => SetValue(HasToggleProperty, value);
        }

        [Browsable(true)]
        [Category("Common")]
        public int Value
        {
            get => (int)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        [Browsable(true)]
        [Category("Common")]
        public ObservableCollection<PossibleValueDto> PossibleValues
        {
            get => (ObservableCollection<PossibleValueDto>)GetValue(PossibleValuesProperty);
            set => SetValue(PossibleValuesProperty, value);
        }

        /// <summary>
        /// Title, Description and LongDescription default to null and change only when a caller or
        /// binding sets them.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(RecommendationDescriptionControl),
                new FrameworkPropertyMetadata(null, ReloadPropertiesCallback));

        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(string), typeof(RecommendationDescriptionControl),
                new FrameworkPropertyMetadata(null, ReloadPropertiesCallback));

        public static readonly DependencyProperty LongDescriptionProperty =
            DependencyProperty.Register("LongDescription", typeof(string), typeof(RecommendationDescriptionControl),
                new FrameworkPropertyMetadata(null, ReloadPropertiesCallback));

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(RecommendationDescriptionControl),
                new FrameworkPropertyMetadata(null, ReloadPropertiesCallback));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(RecommendationDescriptionControl),
                new FrameworkPropertyMetadata(null, ReloadPropertiesCallback));
        /// <summary>
        /// IsSetToRecommendation, IsChecked and HasToggle use PropertyMetadata and default to true.
        /// Without BindsTwoWayByDefault, a binding on them is one-way unless the binding sets
        /// Mode=TwoWay.
        /// </summary>
        public static readonly DependencyProperty IsSetToRecommendationProperty =
            DependencyProperty.Register("IsSetToRecommendation", typeof(bool), typeof(RecommendationDescriptionControl),
                    new PropertyMetadata(defaultValue: true, ReloadPropertiesCallback));
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool), typeof(RecommendationDescriptionControl),
                new PropertyMetadata(defaultValue: true, ReloadPropertiesCallback));

        public static readonly DependencyProperty HasToggleProperty =
            DependencyProperty.Register("HasToggle", typeof(bool), typeof(RecommendationDescriptionControl),
                new PropertyMetadata(defaultValue: true, ReloadPropertiesCallback));

        /// <summary>
        /// Value and PossibleValues bind two-way by default, so a value chosen inside the control
        /// is written back to the bound source.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(int), typeof(RecommendationDescriptionControl),
                new FrameworkPropertyMetadata(0, ReloadPropertiesCallback) { BindsTwoWayByDefault = true });
        /// <summary>
        /// The callback fires only when the collection reference itself is replaced; adding or
        /// removing items in the same ObservableCollection does not reach ReloadProperties.
        /// </summary>
        public static readonly DependencyProperty PossibleValuesProperty =
            DependencyProperty.Register("PossibleValues", typeof(ObservableCollection<PossibleValueDto>), typeof(RecommendationDescriptionControl),
                new FrameworkPropertyMetadata(null, ReloadPropertiesCallback) { BindsTwoWayByDefault = true });

        public RecommendationDescriptionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// PreviewMouseDown tunnels before the button handles the press, so the command runs on
        /// press rather than on the usual release click. Any mouse button triggers it because
        /// e.ChangedButton is not checked, and e is left unhandled so the button still processes
        /// the press. A null Command or a false CanExecute means nothing runs.
        /// </summary>
        private void Button_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Command != null && Command.CanExecute(CommandParameter))
            {
                Command.Execute(CommandParameter);
            }
        }

        /// <summary>
        /// Raises all ten names no matter which property changed. For example, setting Value from 0
        /// to 3 also notifies Title, Description and the other eight, so a listener cannot tell
        /// from the event which value moved.
        /// </summary>
        private void ReloadProperties()
        {
            OnPropertyChanged(nameof(Title));
            OnPropertyChanged(nameof(Description));
            OnPropertyChanged(nameof(LongDescription));
            OnPropertyChanged(nameof(IsSetToRecommendation));
            OnPropertyChanged(nameof(IsChecked));
            OnPropertyChanged(nameof(Command));
            OnPropertyChanged(nameof(CommandParameter));
            OnPropertyChanged(nameof(HasToggle));
            OnPropertyChanged(nameof(Value));
            OnPropertyChanged(nameof(PossibleValues));
        }

        /// <summary>
        /// Static because property metadata callbacks are shared across instances; d is the control
        /// whose value changed, and the call sends that instance's notifications.
        /// </summary>
        private static void ReloadPropertiesCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RecommendationDescriptionControl userControl = d as RecommendationDescriptionControl;
            userControl.ReloadProperties();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Hands the event delegate and the property name to the InvokePropertyChanged extension.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            this.InvokePropertyChanged(PropertyChanged, propertyName);
        }
    }
}

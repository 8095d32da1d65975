/*
 * Implements a spinner for an int Value that is kept between MinValue and MaxValue and moved by
 * Steps on each up or down click. Value, Steps, MaxValue and MinValue bind two-way by default.
 * Behaviour decides whether a step past a bound stops at that bound or jumps to the opposite one,
 * and StringFormat is only stored for the view. The range is applied only in the constructor and
 * the two click handlers, since no property has a coerce or change callback.
 */
using System.Windows;
using System.Windows.Controls;

namespace AntiBrowserSpy.View.Controls
{
    public sealed partial class NumericUpDownControl : UserControl
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(int), typeof(NumericUpDownControl),
                new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public int Value
        {
            get => (int)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public static readonly DependencyProperty StepsProperty =
            DependencyProperty.Register("Steps", typeof(int), typeof(NumericUpDownControl),
                new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public int Steps
        {
            get => (int)GetValue(StepsProperty);
            set => SetValue(StepsProperty, value);
        }

        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof(int), typeof(NumericUpDownControl),
                new FrameworkPropertyMetadata(10, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public int MaxValue
        {
            get => (int)GetValue(MaxValueProperty);
            set => SetValue(MaxValueProperty, value);
        }

        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register("MinValue", typeof(int), typeof(NumericUpDownControl),
                new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public int MinValue
        {
            get => (int)GetValue(MinValueProperty);
            set => SetValue(MinValueProperty, value);
        }

        /// <summary>
        /// Defaults to Flow, which takes the wrapping branch in both click handlers.
        /// </summary>
        public static readonly DependencyProperty BehaviourProperty =
            DependencyProperty.Register("Behaviour", typeof(NumericUpDownBehaviour), typeof(NumericUpDownControl),
                new FrameworkPropertyMetadata(NumericUpDownBehaviour.Flow));

        public NumericUpDownBehaviour Behaviour
        {
            get => (NumericUpDownBehaviour)GetValue(BehaviourProperty);
            set => SetValue(BehaviourProperty, value);
        }

        public static readonly DependencyProperty StringFormatProperty =
            DependencyProperty.Register("StringFormat", typeof(string), typeof(NumericUpDownControl),
                new FrameworkPropertyMetadata());

        public string StringFormat
        {
            get => (string)GetValue(StringFormatProperty);
            set => SetValue(StringFormatProperty, value);
        }

        public NumericUpDownControl()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so values set in the control's own XAML are clamped.
            // With the defaults of 1, 1 and 10 nothing changes, and values a parent sets or binds
            // later are not checked here.
            if (Value < MinValue)
            {
                Value = MinValue;
            }
            else if (Value > MaxValue)
            {
                Value = MaxValue;
            }
        }

        private void UpButtonClick(object sender, RoutedEventArgs e)
        {
            // Worked example with MinValue 1, MaxValue 10 and Steps 3: Value 7 becomes 10. Value 9
            // would give 12, so Limit sets 10, and any other behaviour, Flow included, wraps to 1
            // rather than to a remainder.
            if (Value + Steps > MaxValue)
            {
                if (Behaviour == NumericUpDownBehaviour.Limit)
                {
                    Value = MaxValue;
                }
                else
                {
                    Value = MinValue;
                }
            }
            else
            {
                Value += Steps;
            }
        }

        private void DownButtonClick(object sender, RoutedEventArgs e)
        {
            // Mirrors the up case: with the same bounds and Value 2, 2 - 3 = -1 is below 1, so
            // Limit sets 1 and any other behaviour jumps to 10.
            if (Value - Steps < MinValue)
            {
                if (Behaviour == NumericUpDownBehaviour.Limit)
                {
                    Value = MinValue;
                }
                else
                {
                    Value = MaxValue;
                }
            }
            else
            {
                Value -= Steps;
            }
        }
    }
}

/*
 * Extends RadioButton with extra dependency properties: two icon slots, a corner radius, flags for
 * needing interaction, being the default browser, hiding a score ring and showing the score as a
 * badge, plus an integer score, a secondary text line and a customize command. The class only
 * stores these values and holds no handlers, so their effect comes from whatever style or template
 * binds to them. Because they are dependency properties, bindings see changes without any
 * INotifyPropertyChanged code.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AntiBrowserSpy.View.Controls
{
    public class IconRadioButton : RadioButton
    {
        [Browsable(true)]
        [Category("Common")]
        public UserControl Icon
        {
            get => (UserControl)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        [Browsable(true)]
        [Category("Common")]
        public UserControl IconUnchecked
        {
            get => (UserControl)GetValue(IconUncheckedProperty);
            set => SetValue(IconUncheckedProperty, value);
        }

        [Browsable(true)]
        [Category("Common")]
        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        [Browsable(true)]
        [Category("Common")]
        public bool InteractionNeeded
        {
            get => (bool)GetValue(InteractionNeededProperty);
            set => SetValue(InteractionNeededProperty, value);
        }
        [Browsable(true)]
        [Category("Common")]
        public bool IsDefaultBrowser
        {
            get => (bool)GetValue(IsDefaultBrowserProperty);
            set => SetValue(IsDefaultBrowserProperty, value);
        }

        [Browsable(true)]
        [Category("Common")]
        public int Score
        {
            get => (int)GetValue(ScoreProperty);
            set => SetValue(ScoreProperty, value);
        }

        /// <summary>
        /// IsScoreRingHidden and ShowScoreAsBadge are independent flags; nothing in this class
        /// keeps them consistent with each other or with Score.
        /// </summary>
        [Browsable(true)]
        [Category("Common")]
        public bool IsScoreRingHidden
        {
            get => (bool)GetValue(IsScoreRingHiddenProperty);
            set => SetValue(IsScoreRingHiddenProperty, value);
        }

        [Browsable(true)]
        [Category("Common")]
        public bool ShowScoreAsBadge
        {
            get => (bool)GetValue(ShowScoreAsBadgeProperty);
            set => SetValue(ShowScoreAsBadgeProperty, value);
        }

        [Browsable(true)]
        [Category("Common")]
        public string SecondaryText
        {
            get => (string)GetValue(SecondaryTextProperty);
            set => SetValue(SecondaryTextProperty, value);
        }

        /// <summary>
        /// Stored only: the class never executes it, and it is separate from the inherited
        /// ButtonBase.Command, so a click does not run it unless a template wires it to an inner
        /// element.
        /// </summary>
        [Browsable(true)]
        [Category("Common")]
        public ICommand CustomizeCommand
        {
            get => (ICommand)GetValue(CustomizeCommandProperty);
            set => SetValue(CustomizeCommandProperty, value);
        }

        /// <summary>
        /// The reference-typed properties below default to null, so a template binding to them gets
        /// null until a value is set, and none of the registrations has a change callback.
        /// </summary>
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(UserControl), typeof(IconRadioButton), new PropertyMetadata(null));
        public static readonly DependencyProperty IconUncheckedProperty =
            DependencyProperty.Register("IconUnchecked", typeof(UserControl), typeof(IconRadioButton), new PropertyMetadata(null));
        /// <summary>
        /// RadioButton has no corner radius of its own; this one defaults to 0, giving square
        /// corners.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(IconRadioButton), new PropertyMetadata(new CornerRadius(0)));

        public static readonly DependencyProperty InteractionNeededProperty =
            DependencyProperty.Register("InteractionNeeded", typeof(bool), typeof(IconRadioButton), new PropertyMetadata(defaultValue: false));
        public static readonly DependencyProperty IsDefaultBrowserProperty =
            DependencyProperty.Register("IsDefaultBrowser", typeof(bool), typeof(IconRadioButton), new PropertyMetadata(defaultValue: false));
        /// <summary>
        /// Score defaults to -1 rather than 0, so an unset score stays distinguishable from a real
        /// score of zero; nothing here limits the range.
        /// </summary>
        public static readonly DependencyProperty ScoreProperty =
            DependencyProperty.Register("Score", typeof(int), typeof(IconRadioButton), new PropertyMetadata(defaultValue: -1));
        public static readonly DependencyProperty IsScoreRingHiddenProperty =
            DependencyProperty.Register("IsScoreRingHidden", typeof(bool), typeof(IconRadioButton), new PropertyMetadata(defaultValue: false));
        public static readonly DependencyProperty ShowScoreAsBadgeProperty =
            DependencyProperty.Register("ShowScoreAsBadge", typeof(bool), typeof(IconRadioButton), new PropertyMetadata(defaultValue: false));
        public static readonly DependencyProperty SecondaryTextProperty =
            DependencyProperty.Register("SecondaryText", typeof(string), typeof(IconRadioButton), new PropertyMetadata(null));
        public static readonly DependencyProperty CustomizeCommandProperty =
            DependencyProperty.Register("CustomizeCommand", typeof(ICommand), typeof(IconRadioButton), new PropertyMetadata(null));
    }
}

/*
 * Extends Expander with two icon slots, Icon and IconUnchecked, and an InteractionNeeded flag, all
 * as plain dependency properties with no logic here. A style or template has to read them for them
 * to have any visible effect.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace AntiBrowserSpy.View.Controls
{
    public class IconExpander : Expander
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
        public bool InteractionNeeded
        {
            get => (bool)GetValue(InteractionNeededProperty);
            set => SetValue(InteractionNeededProperty, value);
        }

        /// <summary>
        /// Both icon slots default to null, so a template reading them sees null until an icon is
        /// set.
        /// </summary>
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(UserControl), typeof(IconExpander), new PropertyMetadata(null));
        public static readonly DependencyProperty IconUncheckedProperty =
           DependencyProperty.Register("IconUnchecked", typeof(UserControl), typeof(IconExpander), new PropertyMetadata(null));

        /// <summary>
        /// InteractionNeeded defaults to false, so it stays off unless set explicitly.
        /// </summary>
        public static readonly DependencyProperty InteractionNeededProperty =
            DependencyProperty.Register("InteractionNeeded", typeof(bool), typeof(IconExpander), new PropertyMetadata(defaultValue: false));
    }
}

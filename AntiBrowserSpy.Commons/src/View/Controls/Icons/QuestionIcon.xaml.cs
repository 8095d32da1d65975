/*
 * WPF user control whose constructor only loads the visuals declared in XAML.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons
{
    /// <summary>
    /// Interaktionslogik für QuestionIcon.xaml
    /// </summary>
    public partial class QuestionIcon : UserControl
    {
        public QuestionIcon()
        {
            // Without this call the markup is never loaded and the control stays empty.
            InitializeComponent();
        }
    }
}

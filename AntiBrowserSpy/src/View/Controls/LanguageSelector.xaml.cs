/*
 * A UserControl whose constructor only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.View.Controls
{
    public partial class LanguageSelector : UserControl
    {
        public LanguageSelector()
        {
            InitializeComponent();
        }
    }
}

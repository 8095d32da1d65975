/*
 * Code-behind for the password message view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.View.Messages;

public partial class PasswordView
{
    public PasswordView()
    {
        InitializeComponent();
    }
}

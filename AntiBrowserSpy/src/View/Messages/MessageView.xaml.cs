using System.Windows;
using System.Windows.Controls;
using AntiBrowserSpy.ViewModel.Messages;

namespace AntiBrowserSpy.View.Messages;

/// <summary>
/// Frame around every dialog. Its DataContext is the shared MessageViewModel, and
/// MessageContentControl holds the dialog's own view.
/// </summary>
public partial class MessageView
{
    public MessageView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Hands this frame to the content's view model and to the frame's, which reach the content's
    /// controls through MessageContentControl (to focus a button, for example).
    /// </summary>
    private void MessageView_Loaded(object sender, RoutedEventArgs e)
    {
        ((MessageContentControl.Content as FrameworkElement)?.DataContext as MessageContentViewModelBase)?.ViewLoadedCommand.Execute(this);
        (DataContext as MessageViewModel)?.ViewLoadedCommand.Execute(this);
    }

    /// <summary>
    /// Every frame shares the one MessageViewModel, so a closed frame lets go of it; otherwise it
    /// would take the next dialog's content, which can have only one parent.
    /// </summary>
    private void MessageView_Unloaded(object sender, RoutedEventArgs e)
    {
        DataContext = null;
    }
}

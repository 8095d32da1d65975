/*
 * A toggle control whose checked state, command and recommendation marker come from dependency
 * properties. Outside design mode, a preview mouse-down on the element named Button runs Command
 * with CommandParameter when CanExecute allows it. Changes to most properties call
 * ReloadProperties, which raises PropertyChanged for a fixed list of names. That lets listeners
 * using INotifyPropertyChanged refresh, including for the computed RecommendedIconVisibility.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlbeLix.Extensions;

namespace AntiBrowserSpy.View.Controls
{
  public partial class ToggleButtonUserControl : INotifyPropertyChanged
  {
    /// <summary>
    /// Defaults to false and triggers a re-render and ReloadProperties. The reload does not raise
    /// PropertyChanged for IsChecked itself.
    /// </summary>
    public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register(
      nameof(IsChecked), typeof(bool), typeof(ToggleButtonUserControl),
      new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, ReloadPropertiesCallback));

    /// <summary>
    /// The new keyword hides UIElement.IsEnabled with a separate property that defaults to true.
    /// Setting it does not change the base IsEnabled, and because it has no callback it raises no
    /// PropertyChanged.
    /// </summary>
    public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register(
      nameof(IsEnabled), typeof(bool), typeof(ToggleButtonUserControl),
      new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

    public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
      nameof(Command), typeof(ICommand), typeof(ToggleButtonUserControl),
      new PropertyMetadata(null, ReloadPropertiesCallback));

    public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
      nameof(CommandParameter), typeof(object), typeof(ToggleButtonUserControl),
      new PropertyMetadata(null, ReloadPropertiesCallback));

    public static readonly DependencyProperty IsSetToRecommendationProperty = DependencyProperty.Register(
      nameof(IsSetToRecommendation), typeof(bool), typeof(ToggleButtonUserControl),
      new PropertyMetadata(true, ReloadPropertiesCallback));

    /// <summary>
    /// No wrapper reads this property. The RecommendedIconVisibility getter below derives its value
    /// from IsSetToRecommendation instead.
    /// </summary>
    public static readonly DependencyProperty RecommendatedIconVisibilityProperty = DependencyProperty.Register(
      "RecommendatedIconVisibility", typeof(Visibility), typeof(ToggleButtonUserControl),
      new PropertyMetadata(Visibility.Visible, ReloadPropertiesCallback));

    public static readonly DependencyProperty ManualButtonTemplateProperty = DependencyProperty.Register(
      nameof(ManualButtonTemplate), typeof(ControlTemplate), typeof(ToggleButtonUserControl),
      new PropertyMetadata(null, ReloadPropertiesCallback));

    [Browsable(true), Category("Common")]
    public bool IsChecked
    {
      get => (bool)GetValue(IsCheckedProperty);
      set => SetValue(IsCheckedProperty, value);
    }

    [Browsable(true), Category("Common")]
    public new bool IsEnabled
    {
      get => (bool)GetValue(IsEnabledProperty);
      set => SetValue(IsEnabledProperty, value);
    }

    [Browsable(true), Category("Common")]
    public ICommand Command
    {
      get => (ICommand)GetValue(CommandProperty);
      set => SetValue(CommandProperty, value);
    }

    [Browsable(true), Category("Common")]
    public object CommandParameter
    {
      get => GetValue(CommandParameterProperty);
      set => SetValue(CommandParameterProperty, value);
    }

    [Browsable(true), Category(nameof(ToggleButtonUserControl))]
    public bool IsSetToRecommendation
    {
      get => (bool)GetValue(IsSetToRecommendationProperty);
      set => SetValue(IsSetToRecommendationProperty, value);
    }

    [Browsable(true), Category(nameof(ToggleButtonUserControl))]
    public Visibility RecommendedIconVisibility => IsSetToRecommendation ? Visibility.Visible : Visibility.Collapsed;

    [Browsable(true), Category(nameof(ToggleButtonUserControl))]
    public ControlTemplate ManualButtonTemplate
    {
      get => (ControlTemplate)GetValue(ManualButtonTemplateProperty);
      set => SetValue(ManualButtonTemplateProperty, value);
    }

    public ToggleButtonUserControl()
    {
      InitializeComponent();
      // In the designer no mouse handler is attached, so Command never runs there.
      if (DesignerProperties.GetIsInDesignMode(this)) return;
      Button.PreviewMouseDown += Button_PreviewMouseDown;
    }

    /// <summary>
    /// PreviewMouseDown tunnels for any mouse button and fires before the element handles the
    /// press. Handled is not set, so the element still processes the press afterwards.
    /// </summary>
    private void Button_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
      // CanExecute is checked with the same parameter that Execute receives, so the command is
      // skipped silently when it refuses.
      if (Command != null && Command.CanExecute(CommandParameter))
      {
        Command.Execute(CommandParameter);
      }
    }

    /// <summary>
    /// Goes through the IsChecked property, so its change callback and re-render run as for any
    /// other set.
    /// </summary>
    public void Toggle(bool toggle)
    {
      IsChecked = toggle;
    }

    /// <summary>
    /// One callback is shared by every property registered with it; it ignores which property
    /// changed.
    /// </summary>
    private static void ReloadPropertiesCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      (d as ToggleButtonUserControl).ReloadProperties();
    }

    /// <summary>
    /// Raises all five names on every change, whichever property actually changed.
    /// RecommendedIconVisibility is included because it has no dependency property of its own to
    /// notify.
    /// </summary>
    private void ReloadProperties()
    {
      OnPropertyChanged(nameof(Command));
      OnPropertyChanged(nameof(CommandParameter));
      OnPropertyChanged(nameof(IsSetToRecommendation));
      OnPropertyChanged(nameof(RecommendedIconVisibility));
      OnPropertyChanged(nameof(ManualButtonTemplate));
    }
    #region INotifyPropertyChanged implementation
    public event PropertyChangedEventHandler PropertyChanged;

    private void OnPropertyChanged(string value)
    {
      var handler = PropertyChanged;
      handler?.Invoke(this, new PropertyChangedEventArgs(value));
    }
    #endregion
  }
}

/*
 * Keeps the two expandable sections of a setting description mutually exclusive. Both
 * IsChildExpanded and IsInfoExpanded send their changes through one callback, which raises
 * PropertyChanged for the changed name and, when both are true, closes the one that did not just
 * change.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using AlbeLix.Extensions;
using Expander = System.Windows.Controls.Expander;

namespace AntiBrowserSpy.View.Controls
{
  public partial class SettingDescriptionControl : INotifyPropertyChanged
  {
    public static readonly DependencyProperty IsChildExpandedProperty = DependencyProperty.Register(
      nameof(IsChildExpanded), typeof(bool), typeof(SettingDescriptionControl),
      new PropertyMetadata(false, PropertyChangedCallback));

    public static readonly DependencyProperty IsInfoExpandedProperty = DependencyProperty.Register(
      nameof(IsInfoExpanded), typeof(bool), typeof(SettingDescriptionControl),
      new PropertyMetadata(false, PropertyChangedCallback));

    public bool IsChildExpanded
    {
      get => (bool)GetValue(IsChildExpandedProperty);
      set => SetValue(IsChildExpandedProperty, value);
    }

    public bool IsInfoExpanded
    {
      get => (bool)GetValue(IsInfoExpandedProperty);
      set => SetValue(IsInfoExpandedProperty, value);
    }

    public SettingDescriptionControl()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Passes the registered property name, which matches nameof of the wrappers because both
    /// properties are registered with nameof.
    /// </summary>
    private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      (d as SettingDescriptionControl).UpdateExpanders(e.Property.Name);
    }
    private void UpdateExpanders(string changedPropertyName)
    {
      OnPropertyChanged(changedPropertyName);

      // Acts only when both sections are open. Closing the other one re-enters this method, which
      // then stops here because one value is now false.
      if (!IsChildExpanded || !IsInfoExpanded)
        return;
      // For example, with Info open, opening Child sets IsInfoExpanded to false.
      if (changedPropertyName.Equals(nameof(IsChildExpanded)))
      {
        IsInfoExpanded = false;
        return;
      }
      if (changedPropertyName.Equals(nameof(IsInfoExpanded)))
      {
        IsChildExpanded = false;
      }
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

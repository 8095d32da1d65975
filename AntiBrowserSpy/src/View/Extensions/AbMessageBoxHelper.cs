/*
 * Attached properties let an element report whether any AbMessageBoxPanel inside its visual tree
 * currently shows dialogs. Setting Attached to true hooks the element's Loaded event. On load, the
 * tree is searched for panels, and each panel's MainPanel ChildrenChanged event copies that
 * panel's HasChildren into HasDialogs on the element, so styles or bindings can react to it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using AbGui.Controls.Dialogs.AbMessageBox.View;

namespace AntiBrowserSpy.View.Extensions;

public static class AbMessageBoxHelper
{
    /// <summary>
    /// Written by the ChildrenChanged handlers and defaults to false until a panel's children
    /// change.
    /// </summary>
    public static readonly DependencyProperty HasDialogsProperty =
        DependencyProperty.RegisterAttached("HasDialogs", typeof(bool), typeof(AbMessageBoxHelper), new PropertyMetadata(false));

    /// <summary>
    /// Only switching this to true has an effect, through OnAttachedChanged.
    /// </summary>
    public static readonly DependencyProperty AttachedProperty =
        DependencyProperty.RegisterAttached("Attached", typeof(bool), typeof(AbMessageBoxHelper), new PropertyMetadata(false, OnAttachedChanged));


    public static bool GetHasDialogs(DependencyObject obj)
    {
        return (bool)obj.GetValue(HasDialogsProperty);
    }

    public static void SetHasDialogs(DependencyObject obj, bool value)
    {
        obj.SetValue(HasDialogsProperty, value);
    }

    public static bool GetAttached(DependencyObject obj)
    {
        return (bool)obj.GetValue(AttachedProperty);
    }

    public static void SetAttached(DependencyObject obj, bool value)
    {
        obj.SetValue(AttachedProperty, value);
    }

    private static void OnAttachedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Non-FrameworkElements and a false value are ignored; panels are looked up only once the
        // element has loaded, since its visual tree may not exist before that.
        if (d is FrameworkElement fe)
            if ((bool)e.NewValue)
                fe.Loaded += OnLoaded;
    }


    private static void OnLoaded(object sender, RoutedEventArgs e)
    {
        if (sender is DependencyObject { } associatedObject)
            foreach (var panel in FindVisualChildren<AbMessageBoxPanel>(associatedObject))
                panel.MainPanel.ChildrenChanged += (_, _) => SetHasDialogs(associatedObject, panel.HasChildren);
    }

    private static IEnumerable<T> FindVisualChildren<T>(DependencyObject obj, uint depth = uint.MaxValue)
        where T : DependencyObject
    {
        ICollection<T> matches = new List<T>();
        return FindVisualChildren(obj, matches, depth);
    }

    private static ICollection<T> FindVisualChildren<T>(DependencyObject obj, ICollection<T> matches, uint depth)
        where T : DependencyObject
    {
        // The depth is lowered before scanning, so depth 1 collects direct children without
        // recursing, and the default uint.MaxValue searches the whole subtree.
        depth--;
        for (var i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
        {
            var child = VisualTreeHelper.GetChild(obj, i);

            if (child is T element)
                matches.Add(element);

            // Matching elements are still descended into, so nested panels are found too.
            if (depth > 0)
                FindVisualChildren(child, matches, depth);
        }

        return matches;
    }
}

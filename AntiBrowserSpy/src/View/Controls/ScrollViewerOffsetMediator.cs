/*
 * The offsets of a ScrollViewer cannot be set or animated directly, so this element animates it
 * one item at a time through its own dependency properties. The change callbacks of the offset and
 * multiplier properties push each new value into the attached ScrollViewer through
 * ScrollToVerticalOffset or ScrollToHorizontalOffset. The four scroll commands call
 * ToggleScrolling. It measures the first item container of ItemsControl and builds a
 * DoubleAnimation over the matching multiplier property, which is a fraction of the scrollable
 * extent. On each frame the multiplier callback turns that fraction back into pixels. ScrollViewer
 * and ItemsControl must both be set before a command runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using ICommand = System.Windows.Input.ICommand;

namespace AntiBrowserSpy.View.Controls
{
  public class ScrollViewerOffsetMediator : FrameworkElement
  {
    /// <summary>
    /// Easing mode handed to the QuarticEase that ToggleScrolling puts on every animation; defaults
    /// to EaseOut.
    /// </summary>
    public static readonly DependencyProperty EasingModeProperty = DependencyProperty.Register(nameof(EasingMode), typeof(EasingMode), typeof(ScrollViewerOffsetMediator), new PropertyMetadata(EasingMode.EaseOut));

    /// <summary>
    /// Item height used by ToggleScrolling when the first item has no generated container; the
    /// empty metadata leaves the default at 0.
    /// </summary>
    public static readonly DependencyProperty FallBackContainerHeightProperty = DependencyProperty.Register(nameof(FallBackContainerHeight), typeof(double), typeof(ScrollViewerOffsetMediator), new PropertyMetadata());

    public static readonly DependencyProperty FallBackContainerWidthProperty = DependencyProperty.Register(nameof(FallBackContainerWidth), typeof(double), typeof(ScrollViewerOffsetMediator), new PropertyMetadata());

    /// <summary>
    /// Changing this scrolls the attached viewer horizontally to the same pixel value through
    /// OnHorizontalOffsetChanged.
    /// </summary>
    public static readonly DependencyProperty HorizontalOffsetProperty = DependencyProperty.Register(nameof(HorizontalOffset), typeof(double), typeof(ScrollViewerOffsetMediator), new PropertyMetadata(OnHorizontalOffsetChanged));

    public static readonly DependencyProperty ItemsControlProperty = DependencyProperty.Register(nameof(ItemsControl), typeof(ItemsControl), typeof(ScrollViewerOffsetMediator), null);

    /// <summary>
    /// Vertical position as a fraction of ScrollableHeight, where 0 is the top and 1 is the bottom;
    /// vertical scroll animations target this property.
    /// </summary>
    public static readonly DependencyProperty ScrollableHeightMultiplierProperty = DependencyProperty.Register(nameof(ScrollableHeightMultiplier), typeof(double), typeof(ScrollViewerOffsetMediator), new PropertyMetadata(OnScrollableHeightMultiplierChanged));

    public static readonly DependencyProperty ScrollableWidthMultiplierProperty = DependencyProperty.Register(nameof(ScrollableWidthMultiplier), typeof(double), typeof(ScrollViewerOffsetMediator), new PropertyMetadata(OnScrollableWidthMultiplierChanged));

    /// <summary>
    /// Assigning a viewer makes it jump to the offsets this element already holds, so offsets bound
    /// before the viewer arrived still take effect.
    /// </summary>
    public static readonly DependencyProperty ScrollViewerProperty = DependencyProperty.Register(nameof(ScrollViewer), typeof(ScrollViewer), typeof(ScrollViewerOffsetMediator), new PropertyMetadata(OnScrollViewerChanged));

    public static readonly DependencyProperty VerticalOffsetProperty = DependencyProperty.Register(nameof(VerticalOffset), typeof(double), typeof(ScrollViewerOffsetMediator), new PropertyMetadata(OnVerticalOffsetChanged));

    public ScrollViewerOffsetMediator()
    {
      ScrollLeftButton = new AlbeLix.Commands.RelayCommand(ScrollLeft, CanScrollLeft);
      ScrollRightButton = new AlbeLix.Commands.RelayCommand(ScrollRight, CanScrollRight);
      ScrollUpButton = new AlbeLix.Commands.RelayCommand(ScrollUp, CanScrollUp);
      ScrollDownButton = new AlbeLix.Commands.RelayCommand(ScrollDown, CanScrollDown);
      // ItemIndex starts at 0 and is written again only by horizontal scrolls.
      ItemIndex = 0;
    }

    private enum ScrollDirection
    {
      Up,
      Down,
      Left,
      Right
    }

    public ICommand ScrollLeftButton { get; set; }

    public ICommand ScrollRightButton { get; set; }

    public ICommand ScrollUpButton { get; set; }

    public ICommand ScrollDownButton { get; set; }

    public int ItemIndex { get; set; }
    public EasingMode EasingMode
    {
      get => (EasingMode)GetValue(EasingModeProperty);
      set => SetValue(EasingModeProperty, value);
    }

    public double FallBackContainerHeight
    {
      get => (double)GetValue(FallBackContainerHeightProperty);
      set => SetValue(FallBackContainerHeightProperty, value);
    }

    public double FallBackContainerWidth
    {
      get => (double)GetValue(FallBackContainerWidthProperty);
      set => SetValue(FallBackContainerWidthProperty, value);
    }

    public double HorizontalOffset
    {
      get => (double)GetValue(HorizontalOffsetProperty);
      set => SetValue(HorizontalOffsetProperty, value);
    }

    public ItemsControl ItemsControl
    {
      get => (ItemsControl)GetValue(ItemsControlProperty);
      set => SetValue(ItemsControlProperty, value);
    }

    public double ScrollableHeightMultiplier
    {
      get => (double)GetValue(ScrollableHeightMultiplierProperty);
      set => SetValue(ScrollableHeightMultiplierProperty, value);
    }

    public double ScrollableWidthMultiplier
    {
      get => (double)GetValue(ScrollableWidthMultiplierProperty);
      set => SetValue(ScrollableWidthMultiplierProperty, value);
    }

    public ScrollViewer ScrollViewer
    {
      get => (ScrollViewer)GetValue(ScrollViewerProperty);
      set => SetValue(ScrollViewerProperty, value);
    }

    public double VerticalOffset
    {
      get => (double)GetValue(VerticalOffsetProperty);
      set => SetValue(VerticalOffsetProperty, value);
    }

    /// <summary>
    /// Only a newly attached viewer is scrolled; setting the property to null leaves the old viewer
    /// where it is.
    /// </summary>
    private static void OnScrollViewerChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      var mediator = (ScrollViewerOffsetMediator)o;
      var new_scroll_viewer = (ScrollViewer)e.NewValue;
      if (new_scroll_viewer != null)
      {
        new_scroll_viewer.ScrollToVerticalOffset(mediator.VerticalOffset);
        new_scroll_viewer.ScrollToHorizontalOffset(mediator.HorizontalOffset);
      }
    }

    /// <summary>
    /// With no viewer attached the new value is only stored, and OnScrollViewerChanged applies it
    /// once a viewer is set.
    /// </summary>
    private static void OnVerticalOffsetChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      var mediator = (ScrollViewerOffsetMediator)o;
      if (mediator.ScrollViewer != null)
      {
        mediator.ScrollViewer.ScrollToVerticalOffset((double)e.NewValue);
      }
    }

    private static void OnHorizontalOffsetChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      var mediator = (ScrollViewerOffsetMediator)o;
      if (mediator.ScrollViewer != null)
      {
        mediator.ScrollViewer.ScrollToHorizontalOffset((double)e.NewValue);
      }
    }

    /// <summary>
    /// Turns the fraction into pixels on every animation frame: for example 0.5 with a
    /// ScrollableHeight of 800 scrolls to 400.
    /// </summary>
    private static void OnScrollableHeightMultiplierChanged(DependencyObject o,
                                                            DependencyPropertyChangedEventArgs e)
    {
      var scroll_viewer = ((ScrollViewerOffsetMediator)o).ScrollViewer;
      if (scroll_viewer != null)
      {
        scroll_viewer.ScrollToVerticalOffset((double)e.NewValue * scroll_viewer.ScrollableHeight);
      }
    }

    /// <summary>
    /// Horizontal counterpart of the height multiplier: 0.25 with a ScrollableWidth of 600 scrolls
    /// to 150.
    /// </summary>
    private static void OnScrollableWidthMultiplierChanged(DependencyObject o,
                                                           DependencyPropertyChangedEventArgs e)
    {
      var scroll_viewer = ((ScrollViewerOffsetMediator)o).ScrollViewer;
      if (scroll_viewer != null)
      {
        scroll_viewer.ScrollToHorizontalOffset((double)e.NewValue * scroll_viewer.ScrollableWidth);
      }
    }

    /// <summary>
    /// The 0.1 pixel tolerance treats an offset such as 0.05 as already at the start, which
    /// disables Left.
    /// </summary>
    private bool CanScrollLeft(object obj)
    {
      return ScrollViewer != null && Math.Abs(ScrollViewer.HorizontalOffset) > 0.1;
    }

    private bool CanScrollUp(object obj)
    {
      return ScrollViewer != null && Math.Abs(ScrollViewer.VerticalOffset) > 0.1;
    }

    /// <summary>
    /// Right stays enabled while more than 0.1 pixel remains before the end: with ScrollableWidth
    /// 600, an offset of 599.95 disables it.
    /// </summary>
    private bool CanScrollRight(object obj)
    {
      return ScrollViewer != null && Math.Abs(ScrollViewer.ScrollableWidth - ScrollViewer.HorizontalOffset) > 0.1;
    }

    private bool CanScrollDown(object obj)
    {
      return ScrollViewer != null && Math.Abs(ScrollViewer.ScrollableHeight - ScrollViewer.VerticalOffset) > 0.1;
    }

    private void ScrollLeft(object obj)
    {
      ToggleScrolling(ScrollDirection.Left);
    }

    private void ScrollRight(object obj)
    {
      ToggleScrolling(ScrollDirection.Right);
    }

    private void ScrollUp(object obj)
    {
      ToggleScrolling(ScrollDirection.Up);
    }

    private void ScrollDown(object obj)
    {
      ToggleScrolling(ScrollDirection.Down);
    }

    /// <summary>
    /// Works out one item step from the first container's size plus its margins, which assumes all
    /// items share that size. ItemsControl must have at least one item, otherwise Items[0] throws.
    /// ContainerFromItem gives null when no container exists for that item, and then the fallback
    /// sizes and a zero margin are used.
    /// </summary>
    private void ToggleScrolling(ScrollDirection direction)
    {
      var animation = new DoubleAnimation();
      var container = ItemsControl.ItemContainerGenerator.ContainerFromItem(ItemsControl.Items[0]) as FrameworkElement;
      var item_width = container != null ? container.ActualWidth : FallBackContainerWidth;
      var item_height = container != null ? container.ActualHeight : FallBackContainerHeight;
      var margin = container != null ? container.Margin : new Thickness(0);
      // The horizontal step between two items: for example a width of 90 plus margins of 5 and 5
      // gives 100.
      var horizontal_distance_between_items = item_width + margin.Left + margin.Right;
      switch (direction)
      {
        case ScrollDirection.Up:
          // From and To are fractions of ScrollableHeight, not pixels, because the animation
          // drives ScrollableHeightMultiplier.
          animation.From = ScrollViewer.VerticalOffset / ScrollViewer.ScrollableHeight;
          animation.To = (ScrollViewer.VerticalOffset - item_height - margin.Top - margin.Bottom) / ScrollViewer.ScrollableHeight;
          break;
        case ScrollDirection.Down:
          animation.From = ScrollViewer.VerticalOffset / ScrollViewer.ScrollableHeight;
          animation.To = (ScrollViewer.VerticalOffset + item_height + margin.Top + margin.Bottom) / ScrollViewer.ScrollableHeight;
          break;
        case ScrollDirection.Left:
          animation.From = ScrollViewer.HorizontalOffset / ScrollViewer.ScrollableWidth;
          animation.To = (ScrollViewer.HorizontalOffset - item_width - margin.Left - margin.Right) / ScrollViewer.ScrollableWidth;
          // When the current offset is not a whole number of steps, the target is recomputed from
          // the step grid. With a step of 100 and an offset of 250, Floor(2.5) is 2, so the target
          // becomes (2 - 1) * 100 = 100.
          if (ScrollViewer.HorizontalOffset % horizontal_distance_between_items != 0)
          {
            var offset_to = (Math.Floor(ScrollViewer.HorizontalOffset / horizontal_distance_between_items) - 1) * horizontal_distance_between_items;
            animation.To = offset_to / ScrollViewer.ScrollableWidth;
          }

          // ItemIndex is computed from the offset before the animation runs. With ScrollableWidth
          // 600, offset 200 and step 100 it is 600 / 300 = 2. It is 0 only when the offset plus
          // the step truncates to 0.
          if ((int)(ScrollViewer.HorizontalOffset + horizontal_distance_between_items) == 0)
          {
            ItemIndex = 0;
          }
          else
          {
            ItemIndex = ((int)ScrollViewer.ScrollableWidth) / (int)(ScrollViewer.HorizontalOffset + horizontal_distance_between_items);
          }
          break;
        case ScrollDirection.Right:
          animation.From = ScrollViewer.HorizontalOffset / ScrollViewer.ScrollableWidth;
          animation.To = (ScrollViewer.HorizontalOffset + item_width + margin.Left + margin.Right) / ScrollViewer.ScrollableWidth;
          // Mirror of the left snap. With a step of 100 and an offset of 250, Ceiling(2.5) is 3,
          // so the target becomes (3 + 1) * 100 = 400.
          if (ScrollViewer.HorizontalOffset % horizontal_distance_between_items != 0)
          {
            var offset_to = (Math.Ceiling(ScrollViewer.HorizontalOffset / horizontal_distance_between_items) + 1) * horizontal_distance_between_items;
            animation.To = offset_to / ScrollViewer.ScrollableWidth;
          }
          if ((int)(ScrollViewer.HorizontalOffset + horizontal_distance_between_items) == 0)
          {
            ItemIndex = 0;
          }
          else
          {
            ItemIndex = ((int)ScrollViewer.ScrollableWidth) / (int)(ScrollViewer.HorizontalOffset + horizontal_distance_between_items);
          }
          break;
        default:
          throw new ArgumentOutOfRangeException(nameof(direction), direction, null);
      }
      // No Duration is set, so the animation uses the default Automatic duration, which resolves
      // to one second for a DoubleAnimation.
      animation.EasingFunction = new QuarticEase { EasingMode = EasingMode };
      // Up and Down animate the height multiplier, and Left and Right the width multiplier.
      // BeginAnimation replaces any animation already running on that property. By default the
      // final value is held after the animation ends, so a later local value set on that
      // multiplier is masked.
      var animated_property = direction == ScrollDirection.Up || direction == ScrollDirection.Down
        ? ScrollableHeightMultiplierProperty
        : ScrollableWidthMultiplierProperty;
      BeginAnimation(animated_property, animation);
    }
  }
}
